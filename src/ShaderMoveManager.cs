/*
 * Each frame, scrolls the main texture of every listed material by writing one shared offset value
 * to the axes whose sign in _offset is non-zero.
 */
using UnityEngine;

public class ShaderMoveManager : MonoBehaviour {

    public Vector2 _offset = new Vector2(0f, 1f);

    public Material[] mats;

    private float offsetValue = 0.0f;

    public float speed = 1f;

    void LateUpdate()
    {
        if (mats == null || mats.Length == 0)
        {
            return;
        }

        for (int i = 0; i < mats.Length; i++)
        {
            Vector2 _temp = mats[i].mainTextureOffset;

            // Only the sign of each _offset axis matters, not its size. An axis set to zero keeps
            // the material's current offset.
            if (_offset.x > 0f)
            {
                _temp.x = offsetValue;
            }

            if (_offset.x < 0)
            {
                _temp.x = -offsetValue;
            }

            if (_offset.y > 0) {
                _temp.y = offsetValue;
            }

            if (_offset.y < 0)
            {
                _temp.y = -offsetValue;
            }

            mats[i].mainTextureOffset = _temp;
        }

        // The step is clamped to 0 to 1 before it is added. With speed 1 at 60 frames a second,
        // the value gains about 0.017 per frame and wraps to 0 after about one second.
        offsetValue += Mathf.Clamp01(Time.deltaTime * speed);

        if (offsetValue >= 1f)
        {
            offsetValue = 0;
        }
    }










}

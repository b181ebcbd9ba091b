/*
 * On every enable, once a language is set, loads the localized sprite for key and resizes the rect
 * to fit it.
 */
using UnityEngine;

/// <summary>
/// LocalizeImage
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class LocalizeImage : MonoBehaviour {

    [SerializeField]
    private string key;
    private UnityEngine.UI.Image image;

    private void OnEnable()
    {
        if (image == null)
        {
            image = GetComponent<UnityEngine.UI.Image>();
        }

        if (Localize.Instance != null && !string.IsNullOrEmpty(Localize.Instance.Language))
        {
            image.sprite = Resources.Load<Sprite>(Localize.Instance.GetSpriteFilePath(key));
            float width = image.sprite.bounds.size.x;
            float height = image.sprite.bounds.size.y;

            // Sprite bounds are in world units, and the factor 100 turns them into rect size, so a
            // sprite 2.56 units wide gives a width of 256.
            Vector2 size = new Vector2(width * 100, height * 100);
            GetComponent<RectTransform>().sizeDelta = size;
        }
    }
}

using UnityEngine;

/// <summary> 球体表示用ギズモ </summary>
public class MyGizmoSphere : MonoBehaviour
{
    /// <summary> 表示フラグ </summary>
    public bool visible = true;
    /// <summary> 中心 </summary>
    public Vector3 center = Vector3.zero;
    /// <summary> 半径 </summary>
    public float radius = 1;
    /// <summary> カラー </summary>
    public Color color = Color.yellow;
    

	void Awake () {
		
	}

    void OnDrawGizmos()
    {
        if (!visible) return;
        
            Gizmos.color = color;
            // Position, rotation and scale all apply, so center and radius are in local units and
            // a non-uniform scale draws an ellipsoid.
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.DrawSphere(center, radius);
        
    }
}

/*
 * Builds a flat two-triangle mesh from the serialized vertex, UV and triangle arrays and assigns
 * it to this object's MeshFilter every frame.
 */
using UnityEngine;

public class st1_boss01_wave : MonoBehaviour {

    [SerializeField] private Vector3[] newVertices = new Vector3[] {
        new Vector3(2, 0, 5),
        new Vector3(-2, 0, 5),
        new Vector3(-5, 0, -5),
        new Vector3(5, 0, -5)
    };

    [SerializeField] private Vector2[] newUV = new Vector2[] {
        new Vector2(1, 0),
        new Vector2(0, 0),
        new Vector2(0, 1),
        new Vector2(1, 1)
    };

    /// <summary>
    /// Each three indexes form one triangle over newVertices; the defaults split the trapezoid
    /// along the edge from vertex 1 to vertex 3.
    /// </summary>
    [SerializeField] private int[] newTriangles = new int[] {
        2, 1, 3,
        1, 0, 3
    };

    private Mesh mesh;

    private void Start() {
    }
    
    private void Update() {
        // A new mesh is created every frame, so edits to the arrays show up live; the one before
        // is destroyed.
        if (mesh != null) {
            Destroy(mesh);
        }
        mesh = new Mesh();
        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;

        // Normals and bounds are recomputed after the triangles are set, since both come from the
        // current vertices and indexes.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        GetComponent<MeshFilter>().sharedMesh = mesh;
        GetComponent<MeshFilter>().sharedMesh.name = "myMesh";
    }
}

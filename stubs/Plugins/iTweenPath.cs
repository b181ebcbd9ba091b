// Stand-in for iTween's iTweenPath: a path's nodes, in local or world space, set up in the scene.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
	public bool isLocal;
}

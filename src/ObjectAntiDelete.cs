/*
 * Marker component: DeleteEx deactivates, rather than destroys, unpooled objects that carry it.
 */
using UnityEngine;

public class ObjectAntiDelete : MonoBehaviour {
}

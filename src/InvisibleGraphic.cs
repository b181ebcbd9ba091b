/*
 * A UI Graphic whose mesh is cleared after the base fills it, so nothing is drawn.
 */
using UnityEngine.UI;

public class InvisibleGraphic : Graphic
{
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);
		vh.Clear();
	}
}

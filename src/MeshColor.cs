using UnityEngine;

/// <summary>
/// Sets the colour of this object's renderer material (its own instance).
/// </summary>
public class MeshColor : MonoBehaviour
{
	private Renderer render;

	public void SetColor(Color color)
	{
		if (render == null)
		{
			render = GetComponent<Renderer>();
			if (render == null)
			{
				return;
			}
		}
		render.material.color = color;
	}
}

/*
 * Bullet variant that recolors every MeshColor under it, finding them on first use and searching
 * again while none are found.
 */
using UnityEngine;

public class ObjectShot_ColorSet : ObjectShot
{
	private MeshColor[] meshColor;

	//! 色変更
	public void SetColor( Color color )
	{
		if( meshColor == null || meshColor.Length == 0 )
		{
			meshColor = GetComponentsInChildren<MeshColor>();
			if( meshColor == null || meshColor.Length == 0 ){ return; }
		}
		for( int i = 0; i < meshColor.Length; i++ )
		{
			meshColor[i].SetColor( color );
		}
	}
}

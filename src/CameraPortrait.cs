using UnityEngine;

/// <summary>
/// Portrait screen state: isUpsideDown is true while the screen is turned to upside-down portrait
/// (set by the debugger's rotate buttons).
/// </summary>
public class CameraPortrait : MonoBehaviour
{
	public static bool isUpsideDown;
}

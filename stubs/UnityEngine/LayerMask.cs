// Stand-in for Unity's LayerMask: layer names looked up in the project's layer table (Unity's built-in layers, plus those the host names).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

		// For the host: names a user layer (8..31) as the project's Tags and Layers settings would.
		public static void SetLayerName(int layer, string name)
		{
			names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}
}

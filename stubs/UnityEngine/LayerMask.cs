// Stand-in of Unity's LayerMask: layer names to numbers, from the project's layer table.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layer names by number (0..31); Unity's built-in ones until the host names the rest.
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water",
			null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

		/// <summary>Host: names a layer, as the project's layer table (Unity's tag manager) does.</summary>
		public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }

		// -1 when no layer has that name, as Unity.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}
}

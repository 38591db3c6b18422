// Stand-in of Unity's LayerMask: layer names to numbers, from the project's layer table.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layer names by number (0..31); Unity's built-in ones until the host names the rest.
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water",
			null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

		// -1 when no layer has that name, as Unity.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}
}

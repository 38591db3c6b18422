// Stand-in of Unity's Bounds: an axis-aligned box by centre and size.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }

		public bool Intersects(Bounds b)
		{
			Vector3 d = center - b.center;
			return Mathf.Abs(d.x) <= extents.x + b.extents.x && Mathf.Abs(d.y) <= extents.y + b.extents.y && Mathf.Abs(d.z) <= extents.z + b.extents.z;
		}
	}
}

// Stand-in of Unity's standard-asset water (WaterBase, PlanarReflection): plain components; with no renderer nothing is drawn.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}

public class PlanarReflection : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}

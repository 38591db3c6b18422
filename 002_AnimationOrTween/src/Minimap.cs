using UnityEngine;

/// <summary>
/// Sits on the MinimapCamera and keeps it above its target, at the camera's own height.
/// </summary>
public class Minimap : MonoBehaviour
{
	private Transform mTarget;

	public void SetTarget(Transform target)
	{
		mTarget = target;
	}

	void LateUpdate()
	{
		if (null == mTarget)
			return;
		Vector3 p = mTarget.position;
		p.y = transform.position.y;
		transform.position = p;
	}
}

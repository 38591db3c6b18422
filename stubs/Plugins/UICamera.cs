// Stand-in of NGUI's UICamera: currentCamera is the camera the UI sits on.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Set by the host, or by a UICamera when it wakes.
	public static Camera currentCamera;

	void Awake()
	{
		currentCamera = GetComponent<Camera>();
	}
}

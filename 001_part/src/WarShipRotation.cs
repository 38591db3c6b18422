using UnityEngine;

public class WarShipRotation : MonoBehaviour {

    public float angles;
    public float speed = 10f;
    public float rate = 0.1f;

	// Use this for initialization
	void Start () {
        // Overrides any inspector value.
        angles = 360;
	}
	
	// Update is called once per frame
	void Update () {
        // Defaults give 360 * 10 * 0.1 = 360 degrees per second.
        Quaternion q = Quaternion.Euler(Vector3.up * angles * speed * rate* Time.deltaTime);
        transform.rotation *= q;
	}
}

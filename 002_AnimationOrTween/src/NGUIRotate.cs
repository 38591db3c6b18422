/*
 * Spins this object each frame at spd degrees per second on each axis.
 */
using UnityEngine;

public class NGUIRotate : MonoBehaviour {
	public Vector3 spd;
	void Update () {
		this.transform.rotation *= Quaternion.Euler(spd * Time.deltaTime);
	}
}

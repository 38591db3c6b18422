/*
 * Holds inspector-set reachable transforms and has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/RoadPoint")]
public class RoadPoint : MonoBehaviour 
{
	public Transform[] reachables;
	
	void Start ()
    {
	
	}
	
	void Update ()
	{
	
	}
}

/*
 * Holds a scene-wide table of transforms keyed by int, reached through the static i that Awake
 * sets.
 */
using UnityEngine;

using System.Collections;

public class BloodMgr : MonoBehaviour
{	
	Hashtable bloodHash;
	
	public static BloodMgr i ;
	
	void Awake()
	{	
		i = this;

        bloodHash = new Hashtable();
			
	}
	
	public void Add(int key,Transform vlu)
	{
		bloodHash.Add (key, vlu);	
	}
	
	public void Remove(int key)
	{
		bloodHash.Remove (key);
	}
	
	public void Clear()
	{
		bloodHash.Clear();
	}
}

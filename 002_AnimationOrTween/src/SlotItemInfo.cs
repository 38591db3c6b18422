/*
 * Component that only holds a SlotItem reference on its object.
 */
using UnityEngine;

public class SlotItemInfo : MonoBehaviour {
	
	public SlotItem si;
}

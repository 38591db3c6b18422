/*
 * Per-ship component pairing a PlayerTmpl with a money value defaulting to 1000.
 */
using UnityEngine;

public class WarShipInfo : MonoBehaviour {
	public PlayerTmpl mPlayerTmpl;

    public int money = 1000;

}

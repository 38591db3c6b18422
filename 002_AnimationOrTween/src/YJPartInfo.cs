/*
 * Attaches a TankGoods reference to a game object.
 */
using UnityEngine;

public class YJPartInfo : MonoBehaviour
{
	public TankGoods tg;
}

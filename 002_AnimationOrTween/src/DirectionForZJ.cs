/*
 * Three movement directions numbered from zero, with None as the default value.
 */
using UnityEngine;
[AddComponentMenu("TankLogic/BotAI")]
public enum DirectionForZJ
{
	None,
	Forward,
	Back
}

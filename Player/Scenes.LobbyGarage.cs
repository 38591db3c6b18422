// The start's scenes: the lobby's garage screen (status, items, ships, chat, battle button).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The garage screen: status, my items, ships by country, chat and the battle button's panel.</summary>
	static void LobbyGarage(GameObject cam, DataManager dm)
	{
	}
}

// The start's scenes: the lobby's info screens (ranks, records, army group).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>InfoUIManage's screens: ranks, battle records and the army group.</summary>
	static void LobbyInfo(GameObject cam, InfoUIManage info)
	{
	}
}

// The start's scenes: the lobby's account screens (login, register, message box, settings, notices).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The main menu, login and register forms, the message box, the settings screen and the notices.</summary>
	static void LobbyAccount(GameObject cam, DataManager dm)
	{
	}
}

using UnityEngine;
using Xunit;

public class EngineScriptTests
{
	[Fact]
	public void GarageShipTurnsAFullTurnPerSecond()
	{
		World.Fresh();
		WarShipRotation ship = new GameObject("ship").AddComponent<WarShipRotation>();
		Host.Frames(10, 0.025f);
		Assert.Equal(90f, ship.transform.eulerAngles.y, 2);
		Host.Frames(30, 0.025f);
		Assert.True(Quaternion.Angle(Quaternion.identity, ship.transform.rotation) < 0.5f);
	}

	[Fact]
	public void SettingsWrittenAreReadBackByAFreshParser()
	{
		World.Fresh();
		ConfigParser cfg = new GameObject("cfg").AddComponent<ConfigParser>();
		cfg.read();
		cfg.userName = "ann"; cfg.userPass = "pw"; cfg.teamName = false; cfg.musicVolume = 0.25f;
		cfg.bOpenMusic = false; cfg.sensitity = 0.75f;
		cfg.write(); cfg.writeSetting();
		Host.Reset();
		ConfigParser again = new GameObject("cfg").AddComponent<ConfigParser>();
		again.read();
		Assert.Equal("ann", again.userName);
		Assert.Equal("pw", again.userPass);
		Assert.False(again.teamName);
		Assert.Equal(0.25f, again.musicVolume);
		Assert.False(again.bOpenMusic);
		Assert.Equal(0.75f, again.sensitity);
	}
}

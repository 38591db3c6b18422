using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

	static Camera MainCamera() { return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>(); }
	static Vector2 Offset(Renderer r)
	{
		var offsets = (Dictionary<string, Vector2>)typeof(Material).GetField("offsets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r.materials[0]);
		return offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero;
	}

	[Fact]
	public void TextureScrollsWithTimeWrapsAndPausesOutOfRange()
	{
		World.Fresh();
		Camera cam = MainCamera();
		GameObject water = new GameObject("water", typeof(MeshRenderer));
		water.transform.position = new Vector3(0, 0, 10);
		water.AddComponent<TexAnimation>().uvAnimationRate = new Vector2(0.25f, 0f);
		Host.Frames(10, 0.2f);
		Assert.Equal(0.5f, Offset(water.renderer).x, 3);
		Host.Frames(10, 0.2f);
		Assert.Equal(0f, Offset(water.renderer).x, 3);
		Host.Frames(4, 0.2f);
		cam.transform.position = new Vector3(0, 0, -100);
		Host.Frames(4, 0.2f);
		Assert.Equal(0.2f, Offset(water.renderer).x, 3);
	}

	[Fact]
	public void LodHidesTheRendererPastItsDistance()
	{
		World.Fresh();
		MainCamera();
		LodChecker.factor = 1f;
		GameObject go = new GameObject("tree", typeof(MeshRenderer));
		LodChecker lod = go.AddComponent<LodChecker>();
		lod.auto = false; lod.level = 1;
		go.transform.position = new Vector3(0, 0, 29);
		Host.Frames(2, 0.02f);
		Assert.True(go.renderer.enabled);
		go.transform.position = new Vector3(0, 0, 31);
		Host.Step(0.02f);
		Assert.False(go.renderer.enabled);
	}

	[Fact]
	public void BattleMusicPlaysTheNextTrackWhenOneEnds()
	{
		World.Fresh();
		GameServer gs = null;
		Host.Build(() => { GameObject g = new GameObject("GameServer", typeof(GameServer), typeof(ConfigParser)); gs = g.GetComponent<GameServer>(); gs.cfg = g.GetComponent<ConfigParser>(); });
		Host.Step(0.02f);
		gs.cfg.musicVolume = 0.6f;
		GameObject gmo = new GameObject("GameMaster");
		gmo.SetActive(false);
		GameMaster.Instance = gmo.AddComponent<GameMaster>();
		GameMaster.Instance.gameServer = gs;
		AudioClip a = new AudioClip { name = "a", length = 10f }, b = new AudioClip { name = "b", length = 10f };
		PlayMusic music = new GameObject("music").AddComponent<PlayMusic>();
		music.source = music.gameObject.AddComponent<AudioSource>();
		music.source.clip = a;
		music.battleClip = new[] { a, b };
		music.enablePlayMusic(true);
		Assert.Equal(0.6f, music.source.volume);
		Host.Frames(20, 0.1f);
		Assert.True(music.source.isPlaying);
		Host.Frames(100, 0.1f);
		Assert.False(music.source.isPlaying);
		Host.Frames(60, 0.1f);
		Assert.Same(b, music.source.clip);
		Assert.True(music.source.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LoadingSplashLoadsItsScene()
	{
		World.Fresh();
		List<string> built = new List<string>();
		Host.SceneBuilder = built.Add;
		LoadingSplash splash = null;
		Host.Build(() =>
		{
			splash = new GameObject("Loading").AddComponent<LoadingSplash>();
			splash.progress_bg = new GameObject("bg").AddComponent<UISprite>();
			splash.progress_fg = new GameObject("fg").AddComponent<UISprite>();
			splash.tarScene = "Garage-SingleGame";
		});
		Host.Frames(2, 0.02f);
		Assert.Equal(new[] { "Garage-SingleGame" }, built);
		Assert.True(splash == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DebugerPrintsOnlyWhenEnabled()
	{
		World.Fresh();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		try
		{
			Console.SetOut(log);
			foreach (bool on in new[] { false, true })
			{
				Host.Build(() => new GameObject("Debuger").AddComponent<Debuger>().bEnable = on);
				Debuger.Log("shown-" + on);
			}
		}
		finally { Console.SetOut(console); }
		Assert.DoesNotContain("shown-False", log.ToString());
		Assert.Contains("shown-True", log.ToString());
	}
}

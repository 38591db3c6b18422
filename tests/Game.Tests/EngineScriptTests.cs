/*
 * Drives single engine scripts through the Host frame loop on a fresh World. Each test builds the
 * few GameObjects a script needs, steps frames of a fixed delta and checks transforms, materials,
 * audio or flags. Helpers make a tagged main camera at the origin and read a material's texture
 * offset by reflection. Times below are frames times delta, so 10 frames of 0.2 s are 2 s.
 */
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
		// 10 frames of 0.025 s are 0.25 s, a quarter turn of 90°; 30 more frames make a full
		// second and bring the ship back to identity within half a degree.
		Host.Frames(10, 0.025f);
		Assert.Equal(90f, ship.transform.eulerAngles.y, 2);
		Host.Frames(30, 0.025f);
		Assert.True(Quaternion.Angle(Quaternion.identity, ship.transform.rotation) < 0.5f);
	}

	[Fact]
	public void SettingsWrittenAreReadBackByAFreshParser()
	{
		World.Fresh();
		// read comes first, then the changed fields are stored by both write and writeSetting.
		ConfigParser cfg = new GameObject("cfg").AddComponent<ConfigParser>();
		cfg.read();
		cfg.userName = "ann"; cfg.userPass = "pw"; cfg.teamName = false; cfg.musicVolume = 0.25f;
		cfg.bOpenMusic = false; cfg.sensitity = 0.75f;
		cfg.write(); cfg.writeSetting();
		// After Host.Reset the second parser can only find these values in what was written.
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
		// Material keeps its offsets in a private dictionary keyed by texture property name; a
		// name never set reads as zero.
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
		// 0.25 per second along x: 10 frames of 0.2 s give 0.5, and 10 more reach 1.0, which wraps
		// to 0.
		water.AddComponent<TexAnimation>().uvAnimationRate = new Vector2(0.25f, 0f);
		Host.Frames(10, 0.2f);
		Assert.Equal(0.5f, Offset(water.renderer).x, 3);
		Host.Frames(10, 0.2f);
		Assert.Equal(0f, Offset(water.renderer).x, 3);
		Host.Frames(4, 0.2f);
		// The 4 frames before this leave the offset at 0.2; the camera then moves 110 units away,
		// and 4 more frames leave it at 0.2.
		cam.transform.position = new Vector3(0, 0, -100);
		Host.Frames(4, 0.2f);
		Assert.Equal(0.2f, Offset(water.renderer).x, 3);
	}

	[Fact]
	public void LodHidesTheRendererPastItsDistance()
	{
		World.Fresh();
		MainCamera();
		// With factor 1 and level 1 the cut-off lies between 29 and 31 units from the camera at
		// the origin.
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
		// The server objects are made inside Host.Build, and one Step lets their start-up run
		// before the music volume is set.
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
		// At 2 s clip a plays; at 12 s the 10 s clip has ended and nothing plays; at 18 s clip b
		// plays.
		Host.Frames(20, 0.1f);
		Assert.True(music.source.isPlaying);
		Host.Frames(100, 0.1f);
		Assert.False(music.source.isPlaying);
		Host.Frames(60, 0.1f);
		Assert.Same(b, music.source.clip);
		Assert.True(music.source.isPlaying);

		// Off while b plays and on again: the one rotation goes on from b's end (b from 16 s to 26 s, then a at 34 s).
		music.enablePlayMusic(false);
		music.enablePlayMusic(true);
		// 14.5 s later, at 32.5 s, b has ended and nothing plays; 3 s later, at 35.5 s, a plays
		// again.
		Host.Frames(145, 0.1f);
		Assert.False(music.source.isPlaying);
		Host.Frames(30, 0.1f);
		Assert.Same(a, music.source.clip);
		Assert.True(music.source.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SubSceneLoadsTheLobbyKeepingItsGameServer()
	{
		World.Fresh();
		Scenes.Setup(Application.dataPath);
		SubScene sub = null;
		Host.Build(() =>
		{
			// The GameServer prefab hangs under an inactive Prefabs object, so its components wait
			// instead of starting like a scene object.
			GameObject prefab = Scenes.At(new GameObject("Prefabs"), "GameServer");
			prefab.transform.parent.gameObject.SetActive(false);
			prefab.AddComponent<GameServer>().cfg = prefab.AddComponent<ConfigParser>();
			sub = new GameObject("SubScene").AddComponent<SubScene>();
			Scenes.At(sub.gameObject, "Anchor/Panel/MainUI");
			Scenes.At(sub.gameObject, "Anchor/Panel/Splash/Level/_OFFSET/LabelSINGLE");
			sub.progress_fg = Scenes.Add<UISprite>(sub.gameObject, "fg");
			sub.gameServerObj = prefab;
		});
		Host.Step(0.02f);
		// After one step SubScene has made the GameServer from its prefab; this object must
		// survive the level load below.
		GameObject made = GameObject.Find("GameServer");
		Host.Frames(2, 0.02f);
		Assert.Equal("Garage-MutiGame", Host.LoadedLevel);
		// Unity's == is true for a destroyed object, so the SubScene went away with the old scene.
		Assert.True(sub == null);
		Assert.Same(made, GameObject.Find("GameServer"));
		Assert.Empty(Host.Exceptions);                 // the lobby did not load the data tables again
	}

	[Fact]
	public void OutlineShowsWhileATreeHidesTheShip()
	{
		World.Fresh();
		MainCamera();
		GameObject gm = new GameObject("GameMaster");
		gm.SetActive(false);
		GameMaster.Instance = gm.AddComponent<GameMaster>();
		GameObject ship = new GameObject("Player", typeof(BoxCollider));
		ship.transform.position = new Vector3(0, 0, 10);
		Renderer turret = Scenes.Add<MeshRenderer>(ship, "body/Turret");
		Scenes.Add<MeshRenderer>(ship, "body/Body"); Scenes.Add<MeshRenderer>(ship, "body/Turret/GunMain");
		MainPlayerOutline outline = ship.AddComponent<MainPlayerOutline>();
		GameObject tree = new GameObject("Tree", typeof(BoxCollider));
		// The tree stands in the line from the camera at the origin to the ship at z 10.
		tree.transform.position = new Vector3(0, 0, 5);
		Host.Frames(2, 0.02f);                         // before the main player is made
		Assert.Empty(Host.Exceptions);
		// mMainPlayer is private, so reflection sets the ship as the main player after the first
		// frames ran without one.
		typeof(GameMaster).GetField("mMainPlayer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameMaster.Instance, ship.transform);
		Host.Frames(2, 0.02f);
		// While the tree hides the ship the turret wears outline_Mat; disabling the tree's
		// collider clears the line and mainplayer_Mat comes back.
		Assert.Same(outline.outline_Mat, turret.material);
		tree.collider.enabled = false;
		Host.Step(0.02f);
		Assert.Same(outline.mainplayer_Mat, turret.material);
	}

	[Fact]
	public void BonusBoxSpinsWhileInView()
	{
		World.Fresh();
		Camera cam = MainCamera();
		BonusBox box = new GameObject("Box", typeof(MeshRenderer)).AddComponent<BonusBox>();
		box.transform.position = new Vector3(0, 0, 10);
		// One second in view turns the box more than 45°; once the camera faces away, the rotation
		// stops changing.
		Host.Frames(10, 0.1f);
		Assert.True(Quaternion.Angle(Quaternion.identity, box.transform.rotation) > 45f);
		cam.transform.rotation = Quaternion.Euler(0, 180, 0);
		Host.Step(0.1f);
		Quaternion turned = box.transform.rotation;
		Host.Frames(5, 0.1f);
		Assert.Equal(0f, Quaternion.Angle(turned, box.transform.rotation));
	}

	[Fact]
	public void HitFlashEndsAfterTwoSeconds()
	{
		World.Fresh();
		PlayEffect flash = new GameObject("Flash").AddComponent<PlayEffect>();
		// One step lets PlayEffect start before eft is set; at 1.5 s the flash holds, and by 2.5 s
		// it is back to DEFAULT.
		Host.Step(0.1f);
		flash.eft = Effect.SPLASH_SHOOTED;
		Host.Frames(15, 0.1f);
		Assert.Equal(Effect.SPLASH_SHOOTED, flash.eft);
		Host.Frames(10, 0.1f);
		Assert.Equal(Effect.DEFAULT, flash.eft);
	}

	[Fact]
	public void BattleVoicesStaySilentWithSoundOff()
	{
		World.Fresh();
		MainCamera();
		PlayChineseSound voice = new GameObject("Voice").AddComponent<PlayChineseSound>();
		// All six voice fields share one AudioSource, so audio1 reports whatever PlayBattleSound
		// started.
		voice.audio1 = voice.audio2 = voice.audio3 = voice.audio4 = voice.audio5 = voice.audio6 = voice.gameObject.AddComponent<AudioSource>();
		voice.soundClip = new[] { new AudioClip { length = 5f } };
		foreach (bool on in new[] { false, true })
		{
			voice.enablePlaySound(on);
			voice.PlayBattleSound(0);
			Assert.Equal(on, voice.audio1.isPlaying);
		}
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
				// Each pass builds a new Debuger with bEnable set; the static Log writes to the
				// redirected console only while it is enabled.
				Host.Build(() => new GameObject("Debuger").AddComponent<Debuger>().bEnable = on);
				Debuger.Log("shown-" + on);
			}
		}
		finally { Console.SetOut(console); }
		Assert.DoesNotContain("shown-False", log.ToString());
		Assert.Contains("shown-True", log.ToString());
	}
}

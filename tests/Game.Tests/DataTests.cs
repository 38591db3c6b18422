/*
 * Checks that DataMgr.loadAllData, run on a fresh World, fills the prop, language, tank and level
 * lookups from the shipped files, and that the system language set before loading picks the text
 * column and the UI skin.
 */
using garvoTia.PreDefine;
using UnityEngine;
using Xunit;

/// <summary>Start-up's data part: DataMgr.loadAllData over the shipped assets/ files and the lookups it fills.</summary>
public class DataTests
{
	[Fact]
	public void LoadAllData_FillsLookupsFromShippedFiles()
	{
		World.Fresh();
		Assert.True(DataMgr.loadAllData());

		PropData power = DataMgr.prop(2);
		Assert.Equal("Power Up", power.localName);
		Assert.Equal("aura", power.type);
		// An unknown prop id falls back to the very object stored for id 0, and an unknown text
		// key comes back unchanged.
		Assert.Same(DataMgr.prop(0), DataMgr.prop(987654));
		Assert.Equal("NoSuchKey", DataMgr.lan.str("NoSuchKey"));
		Assert.Equal("FontEn", DataMgr.lan.skin().label.font.name);
		Assert.Equal("skin2002", DataMgr.tank(1400, 2002).skin.name);
		Assert.Equal("level0", DataMgr.lan.rankIcon("level5").name);

		Level level = DataMgr.getLevelInfo("Stage2", 6);
		Assert.Equal("Sink every enemy ship", DataMgr.lan.str(level.task));
		Assert.Equal(level.enemyKinds, level.mEnemys.Count);
		Assert.Equal("P2", level.mEnemys[1].pos);
	}

	[Fact]
	public void ChineseSystemLanguage_PicksThirdColumnAndSkin()
	{
		World.Fresh();
		// Set before loadAllData runs, so the load sees the Chinese system language.
		Application.systemLanguage = SystemLanguage.Chinese;
		DataMgr.loadAllData();

		Assert.Equal("强力", DataMgr.prop(2).localName);
		Assert.Equal("返回", DataMgr.lan.str("Back"));
		Assert.Equal("FontCn", DataMgr.lan.skin().label.font.name);
	}
}

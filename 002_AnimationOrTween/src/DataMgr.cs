/*
 * Static hub that scales the UI for small screens and loads and caches the game's XML data.
 * preConfig should run before loadAllData, because loadAllData reads useSmallFont. loadAllData
 * picks the language, loads the readers in a fixed order and then builds lookup caches in preload.
 * The lookup methods serve props, tank skins and levels from those caches.
 */
using UnityEngine;
using garvoTia.PreDefine;
using System.Collections.Generic;
public class DataMgr 
{ 
	protected static GUISkin mSkins = null;
	
	public static Languager lan = new Languager();
	public static SkinFonts sfs = new SkinFonts();
	public static PropsData ppd = new PropsData();
	public static TankData tkd = new TankData();
	public static LevelsData lsd = new LevelsData();
	
	
	protected static Dictionary<int, PropData> mPropDatas = new Dictionary<int, PropData>();
	protected static Dictionary<KeyValuePair<int, int>, TankSkin> mTankDatas = new Dictionary<KeyValuePair<int, int>, TankSkin>();
	
	public static float uiSclX = 1.0f;
	public static float uiSclY = 1.0f;
	public static bool useSmallFont = false;
	
	public static void preConfig()
	{
		// Scales only shrink. A 480-wide screen gives 480 / 960 = 0.5, so x(100) returns 50, while
		// any width of 960 or more keeps 1.0.
		if(Screen.width < 960)
			uiSclX = (float)Screen.width / 960.0f;
		
		if(Screen.height < 640)
			uiSclY = (float)Screen.height / 640.0f;
		
		if(Screen.width < 800 || Screen.height < 480)
			useSmallFont = true;
        Debuger.Log("PlatForm test begin begin  ---------------------------------------------------- ");
        //Android 测试
        Debuger.Log("UNITY_ANDROID");
        Debuger.Log("PlatForm test begin end  ---------------------------------------------------- ");
	}
	
	public static float x(float v)
	{
		return v * uiSclX;
	}
	
	public static float y(float v)
	{
		return v * uiSclY;
	}
	
	public static bool loadAllData()
	{
		if(Application.systemLanguage == SystemLanguage.Chinese)
		{
			lan.lanIndex = 2;
		}
		else
		{
			lan.lanIndex = 0;
		}

        Debuger.Log("useSmallFont: "+useSmallFont + "\t----------------------------------------------------\t" + "lan.lanIndex: " + lan.lanIndex);
		
		if (useSmallFont)
		{
            sfs.load("SkinFonts.xml");
		}
		else
        {
            sfs.load("SkinFonts.xml");
		}
		
		// sfs must load before lan, because Languager.load builds its skin array from DataMgr.sfs.
		// lan and ppd must load before preload, which uses both of them.
		lan.load("Language.xml");
		ppd.load("Props.xml");
		tkd.load("TankData.xml");
		lsd.load("Levels.xml");
		
		preload();
		
		return true;
	}
	
	private static void preload()
	 {
		// Clearing first lets preload run again without Add throwing on keys left over from an
		// earlier run.
		mPropDatas.Clear();
		
		foreach (KeyValuePair<int, Prop> pair in ppd.props)
        {
            PropData pd = new PropData();
            pd.icon = pair.Value.icon;
            pd.icon1 = Resources.Load("ui/" + pd.icon) as Texture2D;
            // The keys, such as "propname7", are built by PropsData. A key that has no entry comes
            // back unchanged.
            pd.localName = lan.str(pair.Value.name);
            pd.localDesc = lan.str(pair.Value.desc);
            Debuger.LogError(pd.localDesc + "\t\t\t" + pd.localName);
            pd.type = pair.Value.type;
            pd.tmpl = pair.Value.tmpl;

            mPropDatas.Add(pair.Key, pd);
        }
		
		mTankDatas.Clear();
		
		foreach (KeyValuePair<KeyValuePair<int, int>, Tank> pair in tkd.tanks)
		{
			TankSkin ts = new TankSkin();
			ts.skin = Resources.Load("warship/" + pair.Value.skin) as Texture2D;
			ts.mesh = Resources.Load("warship/" + pair.Value.mesh) as GameObject;
			mTankDatas.Add(pair.Key, ts);
		}
	}
	
	public static Level getLevelInfo(string mapName, int level)
	{
		Level l = null;
		
		// Each matching level overwrites l, so the last match wins. The result is null when no map
		// and level match.
		foreach (MapDes md in lsd.maps.Values)
		{
			if (md.map != mapName) continue;
			
			foreach (Level lv in md.mLevel)
			{
				if (lv.level != level) continue;
				l = lv;
			}
		}
		
		return l;
	}
	
	public static PropData prop(int tmpl)
	{
		// Template 0 must exist, because it is read before the lookup and is also the fallback for
		// any unknown template.
		PropData pd = mPropDatas[0];
		if (!mPropDatas.TryGetValue(tmpl, out pd))
		{
			return mPropDatas[0];
		}
		
		return pd;
	}
	
	public static TankSkin tank(int meshTmpl, int skinTmpl)
	{
		foreach (KeyValuePair<KeyValuePair<int, int>, TankSkin> pair in mTankDatas)
		{
			if (pair.Key.Key != meshTmpl) continue;
			if (pair.Key.Value != skinTmpl) continue;
			
			return pair.Value;
		}
		
		return null;
	}
	
	public static TankSkin tank(int meshTmpl)
	{
		// Returns the first skin for this mesh in the dictionary's enumeration order, or null if
		// there is none.
		foreach (KeyValuePair<KeyValuePair<int, int>, TankSkin> pair in mTankDatas)
		{
			if (pair.Key.Key != meshTmpl) continue;
			
			return pair.Value;
		}
		
		return null;
	}
}

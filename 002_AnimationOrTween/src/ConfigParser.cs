/*
 * Holds player settings as public fields and moves them to and from PlayerPrefs in two groups.
 * read loads the account, volume, team-name, ad and level-of-detail values, creating any missing
 * key with a default first. It ends by calling readSetting, which loads the on/off switches,
 * sensitivity and picture quality. write and writeSetting save the two groups separately, and each
 * one flushes with PlayerPrefs.Save, so a caller that changed fields in both groups must call
 * both. The field initializers only hold until read runs.
 */
using UnityEngine;
using System.Text;

//这个类完成对config的读写过程
[AddComponentMenu("TankXml/ConfigParser")]
public class ConfigParser : MonoBehaviour 
{
	public bool bOpenSound = false;			//游戏音效是否开启
	public bool bOpenMusic = false;		//背景音乐是否开启
	public bool bOpenShadaw = false;	//游戏阴影是否开启
    public bool bOpenGarageMusic;//车库背景音乐是否开启
	public float sensitity; 			//游戏凯车灵敏度
	public int pictureQuality; 			//是否为高画质
	
	
	public string userName = string.Empty;	//登陆网络游戏时的用户名
	public string userPass = string.Empty;	//登陆网络游戏时的用户密码
	public float soundVolume = 1.0f;        //游戏声音音量
    public float musicVolume = 1.0f;        //游戏背景音量
    public float musicVolumeOfGarage = 1.0f;//车库背景音量
	public bool teamName = true;			//游戏中是否显示队名
	public float lodfactor = 1.0f;			//是否开启多级现实
    public bool adShow = true;              //是否显示广告

	void Awake () {
	}
    /// <summary>
    /// Each missing key is written before any Get, so the Gets below always find a value. On a
    /// first run every volume comes back as 1.0 and both string flags come back as "True".
    /// </summary>
    public void read()
    {
        //判断软件是否正确安装与读取
        if (!PlayerPrefs.HasKey("username")) { PlayerPrefs.SetString("username", string.Empty); }
        if (!PlayerPrefs.HasKey("userpass")) { PlayerPrefs.SetString("userpass", string.Empty); }
        if (!PlayerPrefs.HasKey("showteamname")) { PlayerPrefs.SetString("showteamname", "True"); }
        if (!PlayerPrefs.HasKey("adShow")) { PlayerPrefs.SetString("adShow", "True"); }
        //对音频值的读取
        if (!PlayerPrefs.HasKey("sound")) { PlayerPrefs.SetFloat("sound", 1.0f); }
        if (!PlayerPrefs.HasKey("music")) { PlayerPrefs.SetFloat("music", 1.0f); }
        if (!PlayerPrefs.HasKey("lodfactor")) { PlayerPrefs.SetFloat("lodfactor", 1.0f); }
        //对车库音频值的读取
        if (!PlayerPrefs.HasKey("musicOfGarage")) { PlayerPrefs.SetFloat("musicOfGarage", 1.0f); }
		userName = PlayerPrefs.GetString("username");
        userPass = PlayerPrefs.GetString("userpass");
        // bool.Parse accepts the "True"/"False" text that write produces through ToString,
        // ignoring case, and throws FormatException on any other stored string.
        teamName = bool.Parse(PlayerPrefs.GetString("showteamname"));
        adShow = bool.Parse(PlayerPrefs.GetString("adShow"));
        soundVolume = PlayerPrefs.GetFloat("sound");
        musicVolume = PlayerPrefs.GetFloat("music");
        lodfactor = PlayerPrefs.GetFloat("lodfactor");
        //车库音频
        musicVolumeOfGarage = PlayerPrefs.GetFloat("musicOfGarage");
        readSetting();
    }
	/// <summary>
	/// 写用户配置
	/// </summary>
	public void write()
	{
		// Nothing from the readSetting group is written here; those fields are saved only by
		// writeSetting.
		PlayerPrefs.SetString("username", userName);
        PlayerPrefs.SetString("userpass", userPass);
        PlayerPrefs.SetString("showteamname", teamName.ToString());
        PlayerPrefs.SetFloat("sound", soundVolume);
        PlayerPrefs.SetFloat("music", musicVolume);
        //车库音量
        PlayerPrefs.SetFloat("musicOfGarage", musicVolumeOfGarage);
        PlayerPrefs.SetFloat("lodfactor", lodfactor);
        PlayerPrefs.SetString("adShow", adShow.ToString());

        PlayerPrefs.Save();
	}
	
	/// <summary>
	/// 读国际化游戏过程中的变量
	/// </summary>
	public void readSetting()
	{
        //没有这一项便创建这一项
        if (!PlayerPrefs.HasKey("OpenSound")) { PlayerPrefs.SetInt("OpenSound", 1); }
        if (!PlayerPrefs.HasKey("OpenMusic")) { PlayerPrefs.SetInt("OpenMusic", 1); }
        if (!PlayerPrefs.HasKey("OpenGarageMusic")) { PlayerPrefs.SetInt("OpenGarageMusic", 1); }
        if (!PlayerPrefs.HasKey("OpenShadaw")) { PlayerPrefs.SetInt("OpenShadaw", 1); }
        // A first run turns every switch on (1), sets sensitivity to 0.25 and sets picture quality
        // to 1.
        if (!PlayerPrefs.HasKey("Sensitity")) { PlayerPrefs.SetFloat("Sensitity", 0.25f); }
        if (!PlayerPrefs.HasKey("PictureQuality")) { PlayerPrefs.SetInt("PictureQuality", 1); }
        //读取创建的值
        bOpenSound = PlayerPrefs.GetInt("OpenSound") == 1 ? true : false;
        bOpenMusic = PlayerPrefs.GetInt("OpenMusic") == 1 ? true : false;
        bOpenGarageMusic = PlayerPrefs.GetInt("OpenGarageMusic") == 1 ? true : false;
        Debuger.LogError("readSetting\t\t\t\t" + bOpenGarageMusic);
        bOpenShadaw = PlayerPrefs.GetInt("OpenShadaw") == 1 ? true : false;
        sensitity = PlayerPrefs.GetFloat("Sensitity");
        pictureQuality = PlayerPrefs.GetInt("PictureQuality");

        Debuger.LogError("readSetting\t\t\t\t" + bOpenMusic);
	}
	/// <summary>
	/// 写国际化游戏过程中的变量
	/// </summary>
	public void writeSetting()
	{
        // Booleans are stored here as 1/0 ints, while write stores them as strings, so the two
        // groups use different encodings.
        PlayerPrefs.SetInt("OpenSound", bOpenSound == true ? 1 : 0);
        PlayerPrefs.SetInt("OpenMusic", bOpenMusic == true ? 1 : 0);
        //车库音乐
        PlayerPrefs.SetInt("OpenGarageMusic", bOpenGarageMusic == true ? 1 : 0);
        PlayerPrefs.SetInt("OpenShadaw", bOpenShadaw == true ? 1 : 0);
        PlayerPrefs.SetFloat("Sensitity", sensitity);
        PlayerPrefs.SetInt("PictureQuality", pictureQuality);

        Debuger.LogError("writeSetting\t\t\t\t" + bOpenMusic);
        PlayerPrefs.Save();
	}
}

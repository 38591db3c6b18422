/*
 * Runs an in-game HUD panel. setLayout computes the panel's screen rectangles, and UpdateData
 * refreshes the kill and time labels or switches result views according to the numeric mode field,
 * reading the public fields kills1, kills2, maxkill and timeLeft. Every UpdateData call also fades
 * the title. addSysMsg shows a message on an NGUI label with tweens, while drawSysMsg fades the
 * same text in immediate-mode GUI through its own alpha.
 */
using System;
using garvoTia;
using UnityEngine;

public class GameInfoPanel : UIElement
{
	public delegate void OnBtnClicked(string btnName);

	public UILabel Label_Kill;

	public UILabel Label_Time;

	public UILabel label_SYSMSG;

	public GameObject AliveUIGO;

	public GameObject DeadUIGO;

	public GameObject CenterUI;

	public Languager lan;

	public GUIText title;

	protected Rect plyRect;

	protected Rect rect_r;

	protected Rect rect_l;

	protected Rect rect_m;

	protected Rect rect4;

	protected Rect startRect;

	protected Rect btnRect;

	protected Rect btn2Rect;

	protected Rect btn3Rect;

	protected Rect sysMsgRect;

	public int kills1;

	public int kills2;

	public int maxkill;

	public float timeLeft;

	/// <summary>
	/// Alpha of the title color, which starts at 1 and drops 0.005 per drawGameStart call, so the
	/// title clears after about 200 UpdateData calls.
	/// </summary>
	protected Color startColor = Color.white;

	protected string sysMsg = string.Empty;

	protected Color sysColor = Color.red;

	/// <summary>
	/// Selects the UpdateData branch; 100 matches a case that does nothing, so only the title fade
	/// runs.
	/// </summary>
	public int mode = 100;

	public GameInfoPanel()
	{
	}

	public event OnBtnClicked onBtnClicked;

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		// rect_m takes 40% of plyRect's width and rect_r and rect_l take 30% each, adding up to
		// the whole width: at scale 1 that is 96 + 72 + 72 = 240.
		plyRect = rector(0f, 5f, 240f * DataMgr.uiSclX, 72f * DataMgr.uiSclY, GUIAlign.Top, this);
		rect_m = rector(0f, 0f, plyRect.width * 0.4f, plyRect.height, GUIAlign.Center, plyRect);
		rect_r = rector(-1f, 0f, plyRect.width * 0.3f, plyRect.height, rect_m, GUIAlign.Right, GUIAlign.Left);
		rect_l = rector(1f, 0f, plyRect.width * 0.3f, plyRect.height, rect_m, GUIAlign.Left, GUIAlign.Right);
		rect4 = rector(0f, 0f, plyRect.width, plyRect.height, GUIAlign.Top, plyRect);
		startRect = rector(0f, rect.height * -0.3f, 240f, 72f, GUIAlign.Center, this);
		// Each button is offset from the rect before it by half of startRect's height (36 for the
		// 72 set here), chaining btnRect, btn2Rect and btn3Rect.
		btnRect = rector(0f, startRect.height * 0.5f, startRect.width * 0.8f, startRect.height, startRect, GUIAlign.Top, GUIAlign.Bottom);
		btn2Rect = rector(0f, startRect.height * 0.5f, btnRect.width, btnRect.height, btnRect, GUIAlign.Top, GUIAlign.Bottom);
		btn3Rect = rector(0f, startRect.height * 0.5f, btnRect.width, btnRect.height, btn2Rect, GUIAlign.Top, GUIAlign.Bottom);
		sysMsgRect = rector(0f, -40f, Screen.width, 30f, GUIAlign.Center);
		// Relayout drops any pending immediate-mode system message.
		sysMsg = string.Empty;
	}

	public void UpdateData()
	{
		switch (mode)
		{
			case 100:
			{
				break;
			}
			case 0:
			{
				// In mode 0 the time label shows the kill target maxkill instead of a clock.
				Label_Time.text = maxkill.ToString();
				if (GameMaster.Instance.singleGame)
				{
					Label_Kill.text = string.Concat("[FF0000]", kills1.ToString(), " / ", SingleGameInfoMaster.i.curLevel.enemys.ToString(), "[-]");
					if (kills1 >= SingleGameInfoMaster.i.curLevel.enemys)
					{
						GameMaster.Instance.onGameOver();
					}
				}
				else
				{
					Label_Kill.text = string.Concat(new string[] { "[00FF00]", kills1.ToString(), "[-] / [FF0000]", kills2.ToString(), "[-]" });
				}
				break;
			}
			case 1:
			{
				// The seconds become DateTime ticks so "mm:ss" formatting applies, e.g. 125 s
				// gives "02:05"; hours are not shown, so 3725 s also reads "02:05".
				DateTime dateTime = new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);
				Label_Time.text = dateTime.ToString("mm:ss");
				if (GameMaster.Instance.singleGame)
				{
					Label_Kill.text = string.Concat("[FF0000]", kills1.ToString(), " / ", SingleGameInfoMaster.i.curLevel.enemys.ToString(), "[-]");
					if (kills1 >= SingleGameInfoMaster.i.curLevel.enemys)
					{
						GameMaster.Instance.onGameOver();
					}
				}
				else
				{
					Label_Kill.text = string.Concat(new string[] { "[00FF00]", kills1.ToString(), "[-] / [FF0000]", kills2.ToString(), "[-]" });
				}
				break;
			}
			case 2:
			{
				DateTime dateTime = new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);
				Label_Time.text = dateTime.ToString("mm:ss");
				break;
			}
			case 3:
			{
				// Modes 3 and 4 hide both the alive and dead UI and leave exactly one of MODE_3
				// and MODE_4 active under CenterUI.
				AliveUIGO.SetActive(false);
				DeadUIGO.SetActive(false);
				CenterUI.SetActive(true);
				CenterUI.transform.Find("MODE_3").gameObject.SetActive(true);
				CenterUI.transform.Find("MODE_4").gameObject.SetActive(false);
				CenterUI.transform.Find("MODE_6").gameObject.SetActive(false);
				break;
			}
			case 4:
			{
				AliveUIGO.SetActive(false);
				DeadUIGO.SetActive(false);
				CenterUI.SetActive(true);
				CenterUI.transform.Find("MODE_3").gameObject.SetActive(false);
				CenterUI.transform.Find("MODE_4").gameObject.SetActive(true);
				CenterUI.transform.Find("MODE_6").gameObject.SetActive(false);
				break;
			}
			case 5:
			{
				DateTime dateTime = new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);
				Label_Time.text = dateTime.ToString("mm:ss");
				if (GameMaster.Instance.singleGame)
				{
					Label_Kill.text = string.Concat("[FF0000]", kills1.ToString(), " / ", SingleGameInfoMaster.i.curLevel.enemys.ToString(), "[-]");
					if (kills1 >= SingleGameInfoMaster.i.curLevel.enemys)
					{
						GameMaster.Instance.onGameOver();
					}
				}
				else
				{
					Label_Kill.text = string.Concat(new string[] { "[00FF00]", kills1.ToString(), "[-] / [FF0000]", kills2.ToString(), "[-]" });
				}
				break;
			}
			case 6:
			{
				CenterUI.transform.Find("BackGround").gameObject.SetActive(true);
				if (GameMaster.Instance.singleGame)
				{
					Transform item = CenterUI.transform.Find("MODE_SINGLE");
					item.Find("Label_KillNum").GetComponent<UILabel>().text = kills1.ToString();
					garvoTia.PreDefine.Level curLevel = SingleGameInfoMaster.i.curLevel;
					// Example: 5 kills, coinAdd 100, level 3 gives 5*600 + 100*3 = 3300.
					int score = kills1 * 600 + curLevel.coinAdd * curLevel.level;
					item.Find("Label_ScoreNum").GetComponent<UILabel>().text = score.ToString("0");
					// Win or loss depends on kills1 reaching the level's enemy count; both
					// branches send the same ShowResult message with the MODE_SINGLE transform.
					if (kills1 >= curLevel.enemys)
					{
						item.Find("RESULT/Label_Result").GetComponent<UILabel>().text = string.Concat(DataMgr.lan.str("Task"), DataMgr.lan.str("Win"), "!");
						Camera.main.SendMessage("ShowResult", item);
					}
					else
					{
						item.Find("RESULT/Label_Result").GetComponent<UILabel>().text = string.Concat(DataMgr.lan.str("Task"), DataMgr.lan.str("Lost"), "!");
						Camera.main.SendMessage("ShowResult", item);
					}
				}
				else
				{
					// DontRequireReceiver prevents a Unity error when nothing on the main camera
					// handles ShowRankList.
					Camera.main.SendMessage("ShowRankList", SendMessageOptions.DontRequireReceiver);
				}
				break;
			}
		}
		drawGameStart();
	}

	private void drawGameStart()
	{
		// Once alpha reaches zero the title text is cleared and alpha is clamped at 0.
		if (startColor.a <= 0f)
		{
			title.text = string.Empty;
			startColor.a = 0f;
			return;
		}
		startColor.a -= 0.005f;
		title.material.color = startColor;
	}

	private void drawSysMsg(GUISkin skin)
	{
		if (sysMsg.Length <= 0)
		{
			return;
		}
		if (sysColor.a <= 0f)
		{
			sysMsg = string.Empty;
			sysColor.a = 0f;
			return;
		}
		sysColor.a -= 0.003f;
		// The shared skin style is changed only for this draw and then restored, so other labels
		// using customStyles[1] keep their color and alignment.
		Color textColor = skin.customStyles[1].normal.textColor;
		TextAnchor alignment = skin.customStyles[1].alignment;
		skin.customStyles[1].alignment = TextAnchor.MiddleCenter;
		skin.customStyles[1].normal.textColor = sysColor;
		GUI.Label(sysMsgRect, sysMsg, skin.customStyles[1]);
		skin.customStyles[1].normal.textColor = textColor;
		skin.customStyles[1].alignment = alignment;
	}

	public void addSysMsg(string str)
	{
		// Empty strings are ignored; a null string throws here.
		if (str.Length <= 0)
		{
			return;
		}
		sysMsg = str;
		sysColor = Color.red;
		label_SYSMSG.text = str;
		// Restarts the parent's TweenTransform over 3 seconds, using its own configured from and
		// to values.
		TweenTransform parentTween = label_SYSMSG.transform.parent.GetComponent<TweenTransform>();
		TweenTransform.Begin(parentTween.gameObject, 3f, parentTween.from, parentTween.to);
		TweenAlpha.Begin(label_SYSMSG.gameObject, 3f, 0f);
		// Setting from to 1 after Begin makes each message fade from fully opaque, even if an
		// earlier fade left the label transparent.
		TweenAlpha tweenAlpha = label_SYSMSG.GetComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
	}

	/// <summary>
	/// Sets only the immediate-mode message and color used by drawSysMsg; it neither touches the
	/// NGUI label nor skips empty strings.
	/// </summary>
	public void addSysMsg(string str, Color col)
	{
		sysMsg = str;
		sysColor = col;
	}
}

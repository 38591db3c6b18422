/*
 * Shows the daily sign-in prize board. setLayout loads textures, scales the sizes by the UI scale,
 * and derives the frame, box, button, coin and prize rects from one another. ongui then draws a
 * grid of row by oneLine day cells, starting one day before today. A claim, made by the prize
 * button or by a mouse press on the second cell's prize image, calls UserSignUp, sets mark to 0,
 * stamps BeginTime and hides the board.
 */
using System;
using System.Linq;

using UnityEngine;

/// <summary>
/// 签到
/// day sign in mark = 0
/// </summary>
 
public class UserSignIn : UIElement
{
    public float fBoxWidth = 120f;
    public float fBoxHeight = 140f;
    public float fBtnWidth = 90f;
    public float fBtnHeight = 30f;
    public float fGirlWidth = 128f;
    public float fGirlHeight = 128f;
    public float fWelcomeLabelWidth = 150f;
    public float fWelcomeLabelHeight = 30f;
    public float fDayPrizeLabelWidth = 400f;
    public float fDayPrizeLabelHeight = 30f;
    public float fPrizeWidth;
    public float fPrizeHeight;

    public int iNumPrize = 7;
    public int curPlayerID = -1;

    public float fMarginTop = 50f;
    public float fMarginLeft = 30f;
    public float fMarginRight = 40f;
    public float fMarginButtom = 35f;
    public float fpaddingX = 30f;
    public float fpaddingY = 20f;


    public float fPosX;
    public float fPosY;
    
    public int row = 2;
    public int oneLine = 5;

    public int mark = -1;
    public Rect rPrizeFrame;
    public Rect rBox;
    public Rect rGetBtn;
    public Rect rMoney;
    public Rect rCoin;
    public Rect rWelcome;
    public Rect rDayPrize;
    public Rect rGirl;

    public Rect mPrizeRect;
    public Rect backRect;
    public Languager lan;
    public GameServer gs;
    public Texture2D texCoin;
    public Texture2D bgTex;
    public Texture2D sign14;
    public Texture2D signSucceff;
    public Texture2D girl;

    public event Action<string> onBtnClicked;

    public float BeginTime;

    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);

        texCoin = Resources.Load("ui/coin") as Texture2D;
        bgTex = Resources.Load("ui/CoinSign") as Texture2D;
        sign14 = Resources.Load("ui/Sign14") as Texture2D;
        signSucceff = Resources.Load("ui/SignSucceff") as Texture2D;
        girl = Resources.Load("ui/girl") as Texture2D;

        fBoxWidth *= DataMgr.uiSclX;
        fBoxHeight *= DataMgr.uiSclY;
        fBtnWidth *= DataMgr.uiSclX;
        fBtnHeight *= DataMgr.uiSclY;

        // The prize image is 10 scaled units wider than the button and fills the box height left
        // after the button and 10 more units.
        fPrizeWidth = fBtnWidth + DataMgr.x(10);
        fPrizeHeight = fBoxHeight - fBtnHeight - DataMgr.y(10);

        fGirlWidth *= DataMgr.uiSclX;
        fGirlHeight *= DataMgr.uiSclY;

        fWelcomeLabelWidth *= DataMgr.uiSclX;
        fWelcomeLabelHeight *= DataMgr.uiSclY;

        fMarginTop *= DataMgr.uiSclY;
        fMarginButtom *= DataMgr.uiSclY;
        fMarginLeft *= DataMgr.uiSclX;
        fMarginRight *= DataMgr.uiSclX;

        fpaddingX *= DataMgr.uiSclX;
        fpaddingY *= DataMgr.uiSclY;

        fPosX = fMarginLeft;
        fPosY = fMarginTop;

        // The frame width fits oneLine boxes, the paddings between them and both side margins. Its
        // height allows two box heights, two button heights, the row paddings and the top and
        // bottom margins.
        rPrizeFrame = rector(GUIAlign.Center, new Rect(0, 0, fBoxWidth * oneLine + fpaddingX * (oneLine - 1) + fMarginLeft + fMarginRight, fBoxHeight * 2f + fpaddingY * (row - 1) + fMarginTop + fMarginButtom + fBtnHeight * 2f), rect);

        rWelcome = rector(GUIAlign.RightTop, new Rect(-DataMgr.x(30), DataMgr.y(-50), fWelcomeLabelWidth, fWelcomeLabelWidth), rPrizeFrame);
        rDayPrize = rector(GUIAlign.Bottom, new Rect(0, 0, fDayPrizeLabelWidth, fDayPrizeLabelHeight), rPrizeFrame);

        // rBox is the first grid cell, box plus button height, at the top-left margins; DrawPrize
        // offsets every other cell from it.
        rBox = rector(GUIAlign.LeftTop, new Rect(fPosX, fPosY, fBoxWidth, fBoxHeight + fBtnHeight), rPrizeFrame);
        rGirl = rector(GUIAlign.Top, new Rect(fBoxWidth + fpaddingX, -fGirlHeight, fGirlWidth, fGirlHeight), rBox);
        rGetBtn = rector(GUIAlign.Bottom, new Rect(0, -DataMgr.y(5), fBtnWidth, fBtnHeight), rBox);
        rCoin = rector(GUIAlign.Center, new Rect(-DataMgr.x(20), DataMgr.x(20), DataMgr.x(32), DataMgr.y(32)), rBox);

        // mPrizeRect is the image area, 5 units above the get button; rMoney takes the box size
        // aligned to its bottom, where the money label goes.
        mPrizeRect = rector(GUIAlign.Top, new Rect(0, -fPrizeHeight - 5 * DataMgr.uiSclY, fPrizeWidth, fPrizeHeight), rGetBtn);
        rMoney = rector(GUIAlign.Bottom, new Rect(0, 0, rBox.width, rBox.height), mPrizeRect);
    }

    public void ongui(GUISkin skin)
    {
        // GameServer and its language table are fetched lazily, even while the board is hidden, so
        // drawing needs GameServer.i to be set.
        if (gs == null)
        {
            gs = GameServer.i;
        }

        if (lan == null)
        {
            lan = gs.lan;
        }

        if (visible == false) { return; }

        // backRect is not set in setLayout and must be assigned elsewhere; onBtnClicked needs a
        // subscriber, or invoking it throws.
        if (GUI.Button(backRect, DataMgr.lan.str("Back"), skin.button))
        {
            onBtnClicked("UserSignIn_Back");
            visible = false;
        }
        DrawPrize(skin);
        // Any mouse press in this GUI pass also tests the prize image hit area.
        if (Event.current.type == EventType.MouseDown)
            FireSignUpAction();

    }

    private void FireSignUpAction()
    {
        // Input.mousePosition counts y from the bottom and GUI rects from the top, so y is
        // flipped; on a 720-high screen, mouse y 700 becomes 20.
        Vector3 curPos = Input.mousePosition;
        curPos.y = Screen.height - curPos.y;
        curPos.z = 0;
        Rect rect = this.mPrizeRect;
        // The hit area is the prize image moved one cell step right, the second cell of the first
        // row, which DrawPrize uses for today.
        rect.x = rBox.x + 10 + fBoxWidth + fpaddingX;

        Debuger.Log(rect + "\t\t" + curPos + "\t\t" + rect.Contains(curPos));
        // Once today is signed, the prize image takes no second claim, as its button is disabled.
        if (rect.Contains(curPos) && GameServer.i.myPlyData.iSigned != 1)
        {
            GameServer.i.UserSignUp();
            mark = 0;

            BeginTime = Time.time;

            visible = false;
        }
    }

    private void DrawPrize(GUISkin skin)
    {
        if (gs.mDaySignedItems.Count <= 0)
            return;
        GUI.Box(rPrizeFrame, lan.str("SignedIn") + gs.myPlyData.nays + lan.str("daystring"), skin.box);
        Color oldColor = GUI.skin.label.normal.textColor;
        int oldSize = GUI.skin.label.fontSize;
        TextAnchor oldAnchor = GUI.skin.label.alignment;
		
        GUI.skin.label.fontSize = skin.label.fontSize;        
        GUI.skin.label.normal.textColor = Color.green;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(rWelcome, lan.str("Welcome"));

        GUI.skin.label.fontSize = oldSize;
        GUI.skin.label.normal.textColor = oldColor;
        GUI.skin.label.alignment = oldAnchor;

        GUI.Label(rDayPrize, lan.str("DayPrize"), skin.label);

        Rect tmpBox = this.rBox;
        Rect tmpBtn = this.mPrizeRect;
        Rect tmpMoney = this.rMoney;
        Rect tmpCoin = this.rCoin;
        Rect tmpGetBtn = this.rGetBtn;

        string money = string.Empty;
        Texture2D tmpTexture = null;
        int signCount = gs.myPlyData.nays;
        bool hasTodaySigned = ((gs.myPlyData.iSigned == 1) ? true : false);
        // Today's index is the signed-day count, less one if today is already signed; nays 3 with
        // today signed gives index 2.
        int iTodayIndex = hasTodaySigned ? signCount - 1 : signCount;

        for (int i = 0; i < row; i++)
        {
            tmpBox.x = rBox.x;
            tmpBtn.x = rBox.x + 10;
            tmpGetBtn.x = rGetBtn.x;
            tmpMoney.x = rMoney.x;
            tmpCoin.x = rCoin.x;
            for (int j = 0; j < oneLine; j++)
            {
                int today = iTodayIndex - 1;
                // Cell (i, j) shows day index iTodayIndex - 1 + i * oneLine + j, so the first cell
                // is yesterday and the second is today. Index -1 shows money 0 and reads no entry.
                // Other indexes read the list directly, so with the default 2 by 5 grid it needs
                // more than iTodayIndex + 8 entries.
                int index = today + (i * oneLine) + (j);

                string dayText = lan.str("Order") + (index + 1) + lan.str("daystring");
                int mesh = 0;
                // Day numbers are 1-based; today, yesterday and tomorrow get their own words
                // instead.
                if (iTodayIndex == index)
                {
                    dayText = lan.str("Today");
                }
                else if (iTodayIndex - 1 == index)
                {
                    dayText = lan.str("Yesterday");
                }
                else if (iTodayIndex + 1 == index)
                {
                    dayText = lan.str("Tomorrow");
                }


                if (index == -1)
                {
                    money = "0";
                }
                else
                {
                    money = gs.mDaySignedItems[index].iMoney.ToString();
                    // mesh is parsed from text, so a non-numeric value throws; 0 means no item and
                    // falls back to the background texture.
                    mesh = int.Parse(gs.mDaySignedItems[index].mesh);
                }
                if (mesh != 0)
                {
                    tmpTexture = DataMgr.prop(mesh).icon1;
                }
                else
                {
                    tmpTexture = bgTex;
                }

                // Texture priority runs from the item icon or background, to the index-14 texture,
                // to the success image for yesterday, which also drops its money text.
                if (index == 14)
                {
                    tmpTexture = sign14;
                }

                if (iTodayIndex - 1 == index)
                {
                    tmpTexture = signSucceff;
                    money = string.Empty;
                }

                GUI.Box(tmpBox, dayText, skin.box);
                GUI.DrawTexture(tmpBtn, tmpTexture);
                GUI.skin.box.fontSize = 10;

                // Index 6 shows no money text.
                if (index == 6)
                {
                    money = string.Empty;
                }
                TextAnchor oldAchor = skin.label.alignment;
                skin.label.alignment = TextAnchor.LowerCenter;
                GUI.Label(tmpMoney, money, skin.label);
                skin.label.alignment = oldAchor;
                // Only today's cell gets a claim button. Once today is signed it is disabled, so
                // the UserSignUp inside cannot fire; otherwise a click claims, sets mark and
                // BeginTime and hides the board.
                if (hasTodaySigned)
                {
                    if (index == iTodayIndex)
                    {
                        GUI.enabled = false;
                        if (GUI.Button(tmpGetBtn, lan.str("GetPrize"), skin.button))
                        {
                            GameServer.i.UserSignUp();
                        }
                        GUI.enabled = true;
                    }
                }
                else
                {
                    if (index == iTodayIndex)
                    {
                        if (GUI.Button(tmpGetBtn, lan.str("GetPrize"), skin.button))
                        {
                            GameServer.i.UserSignUp();
                            mark = 0;

                            BeginTime = Time.time;
                            visible = false;
                        }
                    }
                }


                // Each step right is a box width plus padding; each row step down adds box height,
                // padding and button height.
                tmpBox.x += (fBoxWidth + fpaddingX);
                tmpBtn.x += (fBoxWidth + fpaddingX);
                tmpGetBtn.x += (fBoxWidth + fpaddingX);
                tmpMoney.x += (fBoxWidth + fpaddingX);
                tmpCoin.x += (fBoxWidth + fpaddingX);
            }
            tmpBox.y += (fBoxHeight + fpaddingY + fBtnHeight);
            tmpBtn.y += (fBoxHeight + fpaddingY + fBtnHeight);
            tmpGetBtn.y += (fBoxHeight + fpaddingY + fBtnHeight);
            tmpMoney.y += (fBoxHeight + fpaddingY + fBtnHeight);
            tmpCoin.y += (fBoxHeight + fpaddingY + fBtnHeight);

            // The girl image uses a fixed rect and is drawn once per row.
            GUI.DrawTexture(rGirl, girl);
        }
    }
}

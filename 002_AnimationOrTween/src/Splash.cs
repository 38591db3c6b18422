/*
 * Draws a two-piece screen transition. BeginJoint slides two full-screen textures in from opposite
 * corners until they cover the screen, and BJoin turns true when done. BeginSeparate is allowed
 * only after that; it slides them back out until BSeparate turns true. setLayout must run first to
 * set the screen size and textures, then ongui each GUI pass.
 */
using UnityEngine;

public class Splash : UIElement
{

    private Texture2D LeftDownTex;
    private Texture2D RightUpTex;
    private Rect rLfetDown;
    private Rect rRightUp;

    private float screenWidth;
    private float screenHeight;

    private bool bJoinMode;
    private float deltaTime;

    public string MSG
    {
        set { msg = value; }
        get { return msg; }
    }

    public float NeedTime
    {
        get { return needTime; }
    }

    private bool _bSeparateEnd = false;
    private bool _bJoin;

    private string msg = string.Empty;
    private float timeCount;
    private float needTime = 2f;

    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // The starting corners put one piece a screen left and below and the other a screen right
        // and above, fully off screen.
        rLfetDown = new Rect(-screenWidth, screenHeight, screenWidth, screenHeight);
        rRightUp = new Rect(screenWidth, -screenHeight, screenWidth, screenHeight);
        LeftDownTex = Resources.Load("ui/ELeftDown") as Texture2D;
        RightUpTex = Resources.Load("ui/ERightUp") as Texture2D;
    }

    public void BeginJoint()
    {
        ResetBeginJoint();

        deltaTime = 0;
        bJoinMode = true;
        _bJoin = false;
        visible = true;
        timeCount = 0;
    }

    public void BeginSeparate()
    {
        if (_bJoin == false)
            return;

        ResetBeginSeparate();

        deltaTime = 0;
        bJoinMode = false;
        _bSeparateEnd = false ;
        visible = true;
        timeCount = 0;

        
    }

    public  bool BJoin
    {
        get { return _bJoin; }
    }

    public bool BSeparate
    {
        get
        {
            return _bSeparateEnd;
        }
    }

    private void ResetBeginJoint()
    {
        rLfetDown = new Rect(-screenWidth, screenHeight, screenWidth, screenHeight);
        rRightUp = new Rect(screenWidth, -screenHeight, screenWidth, screenHeight);
    }

    public void ResetBeginSeparate()
    {
        // Separating starts with both pieces at the origin, covering the screen.
        rLfetDown = new Rect(0, 0, screenWidth, screenHeight);
        rRightUp = new Rect(0, 0, screenWidth, screenHeight);
    }

    public void ongui(GUISkin skin)
    {
        if (visible == false)
            return;

        // After more than 10 seconds of closing it switches to separating by itself, but only if
        // it has joined by then.
        if (timeCount > 10 && bJoinMode)
        {
            
               BeginSeparate();
        }

        if (bJoinMode)
        {
            timeCount += Time.deltaTime;
            // deltaTime is both the running fraction and the Lerp weight, so each frame moves the
            // rects that share of the remaining way to zero. At the default needTime of 2 the
            // weight reaches 1 after 2 s, but _bJoin sets only once it exceeds 2, after 4 s.
            deltaTime += Time.deltaTime / needTime;
            rLfetDown.y = Mathf.Lerp(rLfetDown.y, 0.00f, deltaTime);
            rLfetDown.x = Mathf.Lerp(rLfetDown.x, 0.00f, deltaTime);
            rRightUp.y = Mathf.Lerp(rRightUp.y, 0.00f, deltaTime);
            rRightUp.x = Mathf.Lerp(rRightUp.x, 0.00f, deltaTime);

            if (deltaTime > needTime)
            { _bJoin = true; }
        }
        else
        {
            timeCount += Time.deltaTime;
            // Separating accumulates ten times slower: with needTime 2 the weight reaches 1 after
            // 20 s, and _bSeparateEnd sets after 40 s.
            deltaTime += Time.deltaTime / (needTime * 10);
            rLfetDown.x = Mathf.Lerp(rLfetDown.x, -screenWidth, deltaTime);
            rLfetDown.y = Mathf.Lerp(rLfetDown.y, screenHeight, deltaTime);
            rRightUp.x = Mathf.Lerp(rRightUp.x, screenWidth, deltaTime);
            rRightUp.y = Mathf.Lerp(rRightUp.y, -screenHeight, deltaTime);
            if (deltaTime > needTime)
            { _bSeparateEnd = true; }
        }
        GUI.DrawTexture(rLfetDown, LeftDownTex);
        GUI.DrawTexture(rRightUp, RightUpTex);
    }
}

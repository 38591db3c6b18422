using System;
using UnityEngine;

/// <summary>
/// The old about frame: a picture, version text and a message.
/// </summary>
public class AboutFrame : UIElement
{
    public int mode;
    public Texture imgTex;
    public Languager lan;
    public string ver = string.Empty;
    public string msg = string.Empty;

    public event Action<string> onBtnClicked;
}

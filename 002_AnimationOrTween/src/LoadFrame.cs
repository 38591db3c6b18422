using System;
using UnityEngine;

/// <summary>
/// The old loading frame: one of the loading pictures, chosen at random, and a message.
/// </summary>
public class LoadFrame : UIElement
{
    public Texture[] loadTexs;
    public Texture loadTex;
    public string msg = string.Empty;
    public Languager lan;
    public GameServer gs;

    public event Action<string> onBtnClicked;

    /// <summary>
    /// Picks the loading picture to show next; an empty list leaves the current one.
    /// </summary>
    public void randomText()
    {
        if (loadTexs.Length > 0)
        {
            loadTex = loadTexs[UnityEngine.Random.Range(0, loadTexs.Length)];
        }
    }
}

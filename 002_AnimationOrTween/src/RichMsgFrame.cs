using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle message feed (kills, joins, chat): each line is a row of text and flag parts in one
/// colour. It shows from the start; GameUI drops messages while it is hidden.
/// </summary>
public class RichMsgFrame : UIElement
{
    public class Line
    {
        public GUIContent[] parts;
        public Color color;
    }

    public Languager lan;
    public bool chatShow;
    public ChatTarget chatTarget;
    public List<Line> lines = new List<Line>();

    public RichMsgFrame()
    {
        visible = true;
        // Chat goes to everyone (id 0, no name) until a target is picked.
        chatTarget.name = string.Empty;
    }

    public void addMessage(string t)
    {
        addMessage(t, Color.white);
    }

    public void addMessage(string t, Color col)
    {
        addLine(col, new GUIContent(t));
    }

    public void addMessage(string t1, string t2, Color col)
    {
        addLine(col, new GUIContent(t1), new GUIContent(t2));
    }

    public void addMessage(string t1, string t2, string t3, Color col)
    {
        addLine(col, new GUIContent(t1), new GUIContent(t2), new GUIContent(t3));
    }

    public void addMessage(string t1, string t2, string t3, string t4, Color col)
    {
        addLine(col, new GUIContent(t1), new GUIContent(t2), new GUIContent(t3), new GUIContent(t4));
    }

    public void addMessage(string t1, string t2, string t3, string t4, string t5, Color col)
    {
        addLine(col, new GUIContent(t1), new GUIContent(t2), new GUIContent(t3), new GUIContent(t4), new GUIContent(t5));
    }

    public void addFormatedStr(string s)
    {
        addFormatedStr(s, Color.white);
    }

    /// <summary>
    /// Parts are split by '|': "1:" is followed by a country whose flag is shown, "0:" by text;
    /// e.g. "1:us|0:[|0:Bob|0:] Joined Game." is the US flag then "[", "Bob", "] Joined Game.".
    /// </summary>
    public void addFormatedStr(string s, Color col)
    {
        string[] segs = s.Split('|');
        GUIContent[] parts = new GUIContent[segs.Length];
        for (int i = 0; i < segs.Length; i++)
        {
            if (segs[i].StartsWith("1:"))
            {
                parts[i] = new GUIContent(string.Empty, lan.ctryFlag(segs[i].Substring(2)));
            }
            else
            {
                parts[i] = new GUIContent(segs[i].StartsWith("0:") ? segs[i].Substring(2) : segs[i]);
            }
        }
        addLine(col, parts);
    }

    private void addLine(Color col, params GUIContent[] parts)
    {
        Line line = new Line();
        line.parts = parts;
        line.color = col;
        lines.Add(line);
    }
}

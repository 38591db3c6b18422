using System;
using System.Collections.Generic;

/// <summary>
/// The battle score board: a title and one row per player with kills and deaths.
/// </summary>
public class ScoreFrame : UIElement
{
    public class ScoreItem
    {
        public string name;
        public int kills;
        public int deaths;
        public int team;
        public string ctry;
    }

    public string text = string.Empty;
    public Languager lan;
    protected Dictionary<int, ScoreItem> items = new Dictionary<int, ScoreItem>();

    public event Action<string> onBtnClicked;

    /// <summary>
    /// A new player gets a row with the given counts; for a player already listed the counts are
    /// added, so a kill event passes 1 and 0 for the killer and 0 and 1 for the victim.
    /// </summary>
    public void addScoreItem(int id, string name, int kills, int deaths, int team, string ctry)
    {
        ScoreItem item;
        if (!items.TryGetValue(id, out item))
        {
            item = new ScoreItem();
            items[id] = item;
        }
        item.name = name;
        item.kills += kills;
        item.deaths += deaths;
        item.team = team;
        item.ctry = ctry;
    }

    public void removeScoreItem(int id)
    {
        items.Remove(id);
    }

    /// <summary>
    /// The kills of the row with that name, 0 when no row has it.
    /// </summary>
    public int getkillnum(string name)
    {
        foreach (ScoreItem item in items.Values)
        {
            if (item.name == name)
            {
                return item.kills;
            }
        }
        return 0;
    }
}

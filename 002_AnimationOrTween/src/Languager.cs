/*
 * Loads localized strings from XML, along with the GUI skins, fonts, country flags and rank icons,
 * and looks them up by lanIndex. load fills the resource tables first, then calls the base XML
 * load, which ends in readDataImpl filling strs. lanIndex selects both a string column and a skin,
 * so it must be set and in range before str or skin is called.
 */
using UnityEngine;
using garvoTia.PreDefine;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;

public class Languager : XmlDataReader
{
    public int lanIndex;

    protected GUISkin[] skins;
    protected ArrayList fonts;

    protected OrderedDictionary ctryFlags = new OrderedDictionary();
    protected OrderedDictionary rankIcons = new OrderedDictionary();

    /// <summary>
    /// Maps each string key to its texts, one per language, in the order they appear in the file.
    /// </summary>
    protected Dictionary<string, ArrayList> strs = new Dictionary<string, ArrayList>();
    protected Dictionary<int, string> lanNames = new Dictionary<int, string>();

    public override bool load(string name)
    {
        _loadSkinsAndFonts();
        _loadFlags();
        _loadRansIcons();

        return base.load(name);
    }

    private void _loadRansIcons()
    {
        rankIcons.Clear();
        Object[] icons = Resources.LoadAll("ranks");
        for (int i = 0; i < icons.Length; i++)
        {
            Texture tex = icons[i] as Texture;
            rankIcons.Add(tex.name, tex);
        }
    }

    public Texture tankFlag(int meshID)
    {
        // The hundreds digit of the mesh ID picks the flag. For example, 1234 / 100 = 12 and 12 %
        // 10 = 2, which gives "ru".
        int ctryIdx = (meshID / 100) % 10;
        string name = string.Empty;
        switch (ctryIdx)
        {
            case 0:
                name = "gm";
                break;
            case 1:
                name = "us";
                break;
            case 2:
                name = "ru";
                break;
            case 3:
                name = "cn";
                break;
            case 4:
                name = "gb";
                break;
            case 5:
                name = "fr";
                break;
        }
        return (Resources.Load("ui/" + name) as Texture2D);
    }

    private void _loadFlags()
    {
        ctryFlags.Clear();

        Object[] flags = Resources.LoadAll("flags1");
        for (int i = 0; i < flags.Length; i++)
        {
            Texture tex = flags[i] as Texture;
            ctryFlags.Add(tex.name, tex);
        }
    }

    private void _loadSkinsAndFonts()
    {
        // The array is sized by the entry count and indexed by template number, so template
        // numbers must run from 0 to Count-1 or the store throws IndexOutOfRangeException.
        skins = new GUISkin[DataMgr.sfs.skinFonts.Count];
        fonts = new ArrayList();

        foreach (KeyValuePair<int, SkinFont> skinFont in DataMgr.sfs.skinFonts)
        {
            Font font = Resources.Load("fonts/" + skinFont.Value.font) as Font;
            GUISkin skin = Resources.Load("skins/" + skinFont.Value.skin) as GUISkin;
            skin.font = font;
            skin.textField.font = font;
            skin.box.font = font;
            skin.label.font = font;
            skin.button.font = font;
            skins[skinFont.Key] = skin;
            if (!fonts.Contains(font))
            {
                fonts.Add(font);
            }
        }
    }

    protected override void readDataImpl()
    {
        base.readDataImpl();

        foreach (XmlNode strsNode in mXmlParser.root.childs)
        {
            ArrayList names = new ArrayList();
            foreach (XmlNode strNode in strsNode.childs)
            {
                names.Add(strNode.value);
            }
            // The group's first attribute is its key. Add throws on a repeated key, including a
            // key left over from an earlier load.
            strs.Add(strsNode.attrValues[0], names);
        }
    }

    public GUISkin skin()
    {
        return skins[lanIndex];
    }

    public string str(string key)
    {
        ArrayList values;
        if (strs.TryGetValue(key, out values))
        {
            // lanIndex 2, which is set for Chinese, needs at least three texts per key, or this
            // throws.
            return values[lanIndex] as string;
        }

        return key;
    }

    /// <summary>
    /// Returns the first font, in load order, that has every character of str. It returns null for
    /// an empty string or when no single font covers all the characters.
    /// </summary>
    public Font strFont(string str)
    {
        if (str.Length <= 0) return null;

        Font r = null;
        foreach (Font f in fonts)
        {
            int hasCount = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (f.HasCharacter(str[i]))
                {
                    hasCount++;
                }
                else
                {
                    break;
                }
            }
            if (hasCount == str.Length)
            {
                r = f;
                break;
            }
        }

        return r;
    }

    public Texture ctryFlag(string ctry)
    {
        ctry = ctry.ToLower();
        Texture t = null;
        if (!ctryFlags.Contains(ctry))
        {
            // An unknown country gets a flag chosen by position. The int form of Random.Range
            // excludes its upper bound, so the index stays below Count.
            t = ctryFlags[Random.Range(0, ctryFlags.Count)] as Texture;
        }
        else
        {
            t = ctryFlags[ctry] as Texture;
        }

        return t;
    }

    public Texture rankIcon(string rank)
    {
        rank = rank.ToLower();
        Texture t = null;

        if (!rankIcons.Contains(rank))
        {
            // An unknown rank falls back to the first icon that was loaded.
            t = rankIcons[0] as Texture;
        }
        else
        {
            t = rankIcons[rank] as Texture;
        }

        return t;
    }
}

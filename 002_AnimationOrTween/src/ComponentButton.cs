/*
 * Draws textures as immediate-mode GUI buttons, tests whether a point lies inside one, and holds
 * data for tank components and goods. ComponentItem's overloads paint the texture through
 * ComponentButton, store the rect for GetRect, then write a name label and, unless bought, a price
 * label with a coin icon. Those labels change the shared GUI.skin.label alignment, font size and
 * colour, and restore them before every return. Callers set bBuy, buyLevel and level before
 * drawing, since these choose the texture and whether the price shows.
 */
using UnityEngine;

public class ComponentButton : UIElement
{
    /// <summary>
    /// Set to the last texture drawn by any of the texture overloads.
    /// </summary>
    public Texture2D icon;

    public virtual void draw(Rect rect, GUISkin skin)
    {

    }

    public virtual void draw(Rect rect, Texture2D tex)
    {
        icon = tex;
        UnityEngine.GUI.DrawTexture(rect, tex);
    }

    public virtual void draw(Rect rect, Texture2D tex, ref Languager lan)
    {
        icon = tex;
        UnityEngine.GUI.DrawTexture(rect, tex);
    }

    public virtual void draw(Rect rect, Texture2D tex, ref Languager lan, GUISkin skin)
    {
        icon = tex;
        UnityEngine.GUI.DrawTexture(rect, tex);
    }
    public virtual void draw(Rect rect, Texture2D tex, Texture2D tex_b, ref Languager lan, GUISkin skin)
    {
        icon = tex;
        UnityEngine.GUI.DrawTexture(rect, tex);
    }


    /// <summary>
    /// The point is a Vector3; Rect.Contains with a Vector3 ignores its z.
    /// </summary>
    public virtual bool mouseClickedIn(Rect rc, Vector3 p)
    {
        return rc.Contains(p);
    }

    
}

public class ComponentItem : ComponentButton
{
    public int type = -1;
    public int level = -1;
    public int price = -1;
    public int id = -1;

    public TankGoods tankgoods = null;  //使用对象中的变量

    public int buyLevel = 0;  //玩家自己的装备等级
    public bool bBuy = false;
    public bool bCoin = false;

    /// <summary>
    /// Loaded once when the type initializes; the as cast leaves it null if the resource is missing
    /// or not a Texture2D.
    /// </summary>
    public static Texture2D coin_tex = Resources.Load("ui/coin") as Texture2D;

    public ComponentItem()
    {
        tankgoods = new TankGoods();
    }

    public override void draw(Rect rect, GUISkin skin)
    {

    }

    public override void draw(Rect rect, Texture2D tex)
    {
        base.draw(rect, tex);
        // Stores the drawn rect so GetRect and the label layout below use where the item was last
        // drawn.
        this.rect = rect;
    }

    public override void draw(Rect rect, Texture2D tex, ref Languager lan, GUISkin skin)
    {
        base.draw(rect, tex, ref lan);
        this.rect = rect;
        Rect rect1 = rector(0, 0, DataMgr.x(200), DataMgr.y(30), this.rect, GUIAlign.Top, GUIAlign.Bottom);
        Rect rect2 = rector(0, 0, DataMgr.x(130), DataMgr.y(30), this.rect, GUIAlign.Bottom, GUIAlign.Bottom);
        // GUI.skin.label is shared by every later label, so its settings are saved here and put
        // back on each exit path.
        TextAnchor oldAlignment = GUI.skin.label.alignment;
        Color oldColor = GUI.skin.label.normal.textColor;
        int oldFontSize = GUI.skin.label.fontSize;
        GUI.skin.label.alignment = TextAnchor.LowerCenter;
        // Scales from the passed skin, not GUI.skin, and truncates: 20 becomes 16, 15 becomes 12.
        GUI.skin.label.fontSize = (int)(skin.label.fontSize * 0.8f);
        GUI.skin.label.normal.textColor = Color.green;
        GUI.Label(rect1, lan.str("part" + id));
        // A bought item shows only its name, with no price.
        if (true == bBuy)
        {
            GUI.skin.label.alignment = oldAlignment;
            GUI.skin.label.fontSize = oldFontSize;
            GUI.skin.label.normal.textColor = oldColor;
            return;
        }

        GUI.skin.label.normal.textColor = Color.white;
        GUI.Label(rect2, new GUIContent(price.ToString(), coin_tex));
        GUI.skin.label.alignment = oldAlignment;
        GUI.skin.label.fontSize = oldFontSize;
        GUI.skin.label.normal.textColor = oldColor;
    }

    public override void draw(Rect rect, Texture2D tex, Texture2D tex_b, ref Languager lan, GUISkin skin)
    {
        // Locked when level is more than one above buyLevel: with buyLevel 2, level 4 gives 3 < 4,
        // so tex_b is drawn with no price; level 3 draws tex and shows the price.
        if ((buyLevel + 1) < level)
        {
            bCoin = false;
            // Calling through base runs ComponentButton's overload directly, which only stores the
            // icon and paints the texture.
            base.draw(rect, tex_b, ref lan, skin);
        }
        else
        {
            base.draw(rect, tex, ref lan, skin);
            bCoin = true;
        }
        this.rect = rect;
        Rect rect1 = rector(0, 0, DataMgr.x(200), DataMgr.y(30), this.rect, GUIAlign.Top, GUIAlign.Bottom);
        Rect rect2 = rector(0, 0, DataMgr.x(130), DataMgr.y(30), this.rect, GUIAlign.Bottom, GUIAlign.Bottom);
        TextAnchor oldAlignment = GUI.skin.label.alignment;
        Color oldColor = GUI.skin.label.normal.textColor;
        int oldFontSize = GUI.skin.label.fontSize;
        GUI.skin.label.alignment = TextAnchor.LowerCenter;
        GUI.skin.label.fontSize = (int)(skin.label.fontSize * 0.8f);
        GUI.skin.label.normal.textColor = Color.green;
        GUI.Label(rect1, lan.str("part" + id));
        if (true == bBuy)
        {
            GUI.skin.label.alignment = oldAlignment;
            GUI.skin.label.fontSize = oldFontSize;
            GUI.skin.label.normal.textColor = oldColor;
            return;
        }

        // bCoin was set just above, so a locked item skips the price label.
        if (false == bCoin)
        {
            GUI.skin.label.alignment = oldAlignment;
            GUI.skin.label.fontSize = oldFontSize;
            GUI.skin.label.normal.textColor = oldColor;
            return;
        }

        GUI.skin.label.normal.textColor = Color.white;
        GUI.Label(rect2, new GUIContent(price.ToString(), coin_tex));
        GUI.skin.label.alignment = oldAlignment;
        GUI.skin.label.fontSize = oldFontSize;
        GUI.skin.label.normal.textColor = oldColor;
    }

    public override bool mouseClickedIn(Rect rc, Vector3 p)
    {
        return base.mouseClickedIn(rc, p);
    }

    /// <summary>
    /// Writes only into tankgoods; the item's own id, type, level and price fields, which draw
    /// reads, stay unchanged.
    /// </summary>
    public void SetTankComponentValue(int id, int type, int level, int price, string icon)
    {
        tankgoods.id = id;
        tankgoods.type = type;
        tankgoods.level = level;
        tankgoods.price = price;
        tankgoods.icon = icon;
    }

    public Rect GetRect()
    {
        return rect;
    }
}


public class TankComponent
{
    public int type = -1;
    public int level = -1;
}

public class TankComponentAura : TankComponent
{
    public int used;
    public int used_id;
    public int used_level;
}

public class TankGoods : TankComponent
{

    public int id = -1;
    public int price = -1;
    public string icon = string.Empty;
}

using UnityEngine;

/// <summary>
/// Base of the immediate-mode GUI frames: a visibility switch, the frame's rect, and the rector
/// helpers its subclasses use to place their parts by GUIAlign.
/// </summary>
public class UIElement
{
    public bool visible;
    public Rect rect;

    /// <summary>
    /// Places the frame on the screen; subclasses call this first, then lay out their parts against
    /// rect.
    /// </summary>
    public virtual void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        rect = rector(x, y, w, h, a);
    }

    /// <summary>
    /// A w by h rect aligned by a inside the screen, then moved by x and y.
    /// </summary>
    protected Rect rector(float x, float y, float w, float h, GUIAlign a)
    {
        return rector(x, y, w, h, a, new Rect(0, 0, Screen.width, Screen.height));
    }

    protected Rect rector(float x, float y, float w, float h, GUIAlign a, UIElement parent)
    {
        return rector(x, y, w, h, a, parent.rect);
    }

    /// <summary>
    /// Aligned inside parent: RightTop puts the rect in parent's upper right corner, Center in its
    /// middle; x and y are then added, so negative values move it left or up.
    /// </summary>
    protected Rect rector(float x, float y, float w, float h, GUIAlign a, Rect parent)
    {
        return rector(x, y, w, h, parent, a, a);
    }

    /// <summary>
    /// The same placement with the offset and size given as one rect.
    /// </summary>
    protected Rect rector(GUIAlign a, Rect r, Rect parent)
    {
        return rector(r.x, r.y, r.width, r.height, a, parent);
    }

    /// <summary>
    /// Against an anchor: the new rect's point self is put on the anchor's point at, then moved by
    /// x and y. For example (Top, Bottom) hangs the rect centred under the anchor, and (Right,
    /// Left) sets it just left of the anchor.
    /// </summary>
    protected Rect rector(float x, float y, float w, float h, Rect anchor, GUIAlign self, GUIAlign at)
    {
        return new Rect(anchor.x + anchor.width * fracX(at) - w * fracX(self) + x,
                        anchor.y + anchor.height * fracY(at) - h * fracY(self) + y, w, h);
    }

    private static float fracX(GUIAlign a)
    {
        switch (a)
        {
            case GUIAlign.Left:
            case GUIAlign.LeftTop:
            case GUIAlign.LeftBottom:
                return 0f;
            case GUIAlign.Right:
            case GUIAlign.RightTop:
            case GUIAlign.RightBottom:
                return 1f;
        }
        return 0.5f;
    }

    private static float fracY(GUIAlign a)
    {
        switch (a)
        {
            case GUIAlign.Top:
            case GUIAlign.LeftTop:
            case GUIAlign.RightTop:
                return 0f;
            case GUIAlign.Bottom:
            case GUIAlign.LeftBottom:
            case GUIAlign.RightBottom:
                return 1f;
        }
        return 0.5f;
    }
}

using System;
using UnityEngine;

/// <summary>
/// The fire button's cool-down: while visible it counts down the set length, filling the button's
/// sprite from 0 to 1, then hides and raises onTimeEnd.
/// </summary>
public class TimerBar : UIElement
{
    public UISprite fireSprite;

    protected float length;
    protected float timeLeft;

    public event Action<TimerBar> onTimeEnd;

    /// <summary>
    /// Starts a new count of the given seconds; the bar runs once it is made visible.
    /// </summary>
    public void setLength(float seconds)
    {
        length = seconds;
        timeLeft = seconds;
    }

    public void update()
    {
        if (!visible)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            timeLeft = 0;
        }
        draw();
        if (timeLeft <= 0)
        {
            visible = false;
            if (onTimeEnd != null)
            {
                onTimeEnd(this);
            }
        }
    }

    public void draw()
    {
        fireSprite.fillAmount = GetRate();
    }

    /// <summary>
    /// The part of the cool-down passed, 0 at the start and 1 at the end (1 also for a zero length).
    /// </summary>
    public float GetRate()
    {
        if (length <= 0)
        {
            return 1f;
        }
        return 1f - timeLeft / length;
    }
}

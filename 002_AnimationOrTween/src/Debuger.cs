/*
 * Gates logging and debug drawing behind one static switch, which Awake copies from the inspector
 * flag. Each static helper forwards to Debug only when the switch is on. Start keeps the first
 * Debuger that FindObjectsOfType returns, destroys the game objects of the rest, and marks this
 * component to survive scene loads.
 */
using System;

using UnityEngine;

public class Debuger : MonoBehaviour
{
    public bool bEnable=false; 
    /// <summary>
    /// Static so the helpers work without an instance reference; it stays false until a Debuger's
    /// Awake runs, and the last Awake to run sets it.
    /// </summary>
    static bool EnableLog = false;

    /// <summary>
    /// 多场景情况下，该对象可以保持。
    /// 确保只有一个实例引用。
    /// </summary>
    void Awake() { EnableLog = bEnable; }
    void Start()
    {

        Debuger[] debugger = (Debuger[])FindObjectsOfType(typeof(Debuger));
        for (int i = 0; i < debugger.Length; i++)
        {
            if (i == 0)
                continue;
            Destroy(debugger[i].gameObject);
        }

        DontDestroyOnLoad(this);
    }

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message, null);
        }
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            Debug.Log(message, context);
        }
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message, null);
        }
    }


    public static void LogError(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            Debug.LogError(message, context);
        }
    }
    public static void LogWarning(object message)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message, null);
        }
    }


    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message, context);
        }
    }


    public static void DrawLine(Vector3 start, Vector3 end, Color col)
    {
        if (EnableLog)
        {
            Debug.DrawLine(start, end, col);
        }
    }
    /// <summary>
    /// Here the second vector goes to DrawRay as a direction, not an end point as in DrawLine.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 end, Color col)
    {
        if (EnableLog)
        {
            Debug.DrawRay(start, end, col);
        }
    }
}

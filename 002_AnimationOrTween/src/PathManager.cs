/*
 * Holds a list of BuildPath objects and, from an editor context menu, calls BeginBuildPath on
 * each; Awake publishes the instance as PathManager.i.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour {

    public List<BuildPath> pathManager;
    void Awake()
    {
        i = this;
    }

    void Start () {
    }
    public static PathManager i = null;

    [ContextMenu("BuildAllPath")]//脚本默认菜单栏  
    void BuildAllPath()
    {
        foreach (BuildPath buildPath in pathManager)
        {
            buildPath.BeginBuildPath();
        }
    }
}

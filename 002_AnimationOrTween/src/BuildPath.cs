using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root object of one bot path; its child PathNodes are the path's nodes in child order.
/// </summary>
public class BuildPath : MonoBehaviour
{
    // Only bots whose rank equals tarRank take this path.
    public int tarRank;
    public List<PathNode> pathNodeList = new List<PathNode>();
    public Color pathColor = Color.white;
    public float radius = 1.0f;

    /// <summary>
    /// Gathers the child PathNodes in child order and links each to the next. The last node links
    /// back to the first, so every node has both m_next and m_parent, as BotAI walks both ways.
    /// </summary>
    public void BeginBuildPath()
    {
        pathNodeList.Clear();
        foreach (Transform child in transform)
        {
            PathNode node = child.GetComponent<PathNode>();
            if (null != node)
            {
                pathNodeList.Add(node);
            }
        }
        for (int i = 0; i < pathNodeList.Count; ++i)
        {
            pathNodeList[i].SetNext(pathNodeList[(i + 1) % pathNodeList.Count]);
        }
    }
}

/*
 * A node in a linked path: SetNext links forward and sets the new node's back reference. In the
 * editor, a node under a BuildPath parent draws a sphere in that path's color and radius, plus a
 * line to its next node.
 */
using UnityEngine;

[System.Serializable]
public class PathNode : MonoBehaviour
{

    public PathNode m_parent;
    public PathNode m_next;

    public void SetNext(PathNode node)
    {
        if (null != m_next)
        {
            m_next = null;
        }
        m_next = node;
        node.m_parent = this;
    }
    void OnDrawGizmos()
    {
        BuildPath _buildPath =  transform.parent ? transform.parent.GetComponent<BuildPath>() : null;
        if (_buildPath == null)
        {
            return;
        }
        Gizmos.color = _buildPath.pathColor;
        Gizmos.DrawSphere(transform.position, _buildPath.radius);
        if (m_next != null)
        {
            Gizmos.DrawLine(transform.position, m_next.transform.position);
        }
         
        
    }
}

// Stand-in of NGUI's layout pieces (UIRoot, UIPanel, UIAnchor, UIGrid, UITable, UIScrollBar, UIDraggablePanel): they keep their settings; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public UIPanel panelContainer;
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
	}
}

public class UITable : MonoBehaviour
{
	public bool repositionNow;

	List<Transform> mChildren = new List<Transform>();

	// The active children as of the last Reposition.
	public List<Transform> children { get { return mChildren; } }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) mChildren.Add(child);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public float scrollValue;
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	// Back to the top of the content.
	public void ResetPosition()
	{
		if (verticalScrollBar != null) verticalScrollBar.scrollValue = 0f;
	}
}

/*
 * Adds one chat line to a UI table. It loads the item prefab on first use and wraps name and text
 * in colour tags chosen by whether the local player sent the message, received it, or neither. It
 * then spawns the item under root, fits its collider to the label and scrolls the panel to the
 * end.
 */
using System;

using UnityEngine;

public class ChatSystem
{
    private GameObject itemPrefab;
    private int itemCount;

    public void AddMsg(int send_id, int to_id, string send_name, string msg, string cty, Transform root)
    {
        if (itemPrefab == null)
        {
            itemPrefab = Resources.Load("Prefabs/ChatSystem/Item") as GameObject;
        }

        if (send_id == GameServer.i.myPlyData.id)
            msg = "[FFA500]" + send_name + "[-]:[FFFF00]" + msg + "[-]";
        else if (to_id == GameServer.i.myPlyData.id)
            msg = "[0000FF]" + send_name + "[-]:[FF0000]" + msg + "[-]";
        else
            msg = "[FFA500]" + send_name + "[-]:[FFFFFF]" + msg + "[-]";


        // itemCount only makes names unique, Item0, Item1 and so on.
        Transform item = (UnityEngine.Object.Instantiate(itemPrefab) as GameObject).transform;
        item.parent = root;
        item.name = "Item" + itemCount.ToString();
        item.localPosition = Vector3.zero;
        item.localRotation = Quaternion.identity;
        item.localScale = Vector3.one;

        UILabel label = item.Find("Label").GetComponent<UILabel>();

        label.text = msg;

        BoxCollider boxc = item.GetComponent<BoxCollider>();
        Vector3 size = boxc.size;
        // The collider height follows the label's rendered height, and its centre sits half that
        // height below the pivot, so the box covers text that grows downward.
        size.y = label.relativeSize.y * label.transform.localScale.y;
        boxc.size = size;

        Vector3 center = boxc.center;
        center.y = size.y * 0.5f * -1f;
        boxc.center = center;

        root.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 1;
        root.GetComponent<UITable>().repositionNow = true;
        root.GetComponent<UITable>().Reposition();

        itemCount++;
    }
}

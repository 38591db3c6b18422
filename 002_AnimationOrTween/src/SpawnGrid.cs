/*
 * Lines up all children along world x from this object's position, dis apart, and renames them P1,
 * P2 and so on.
 */
using UnityEngine;

public class SpawnGrid : MonoBehaviour {
	public float dis=100f;
	[ContextMenu("BuildMenu")]
	public void buildLine(){
		int childCount=gameObject.transform.childCount;
		Vector3 pos=transform.position;
		for(int i=0;i<childCount;i++)
		{
			Transform child=gameObject.transform.GetChild(i);
			child.name="P"+(i+1);
			child.position=pos;
			pos.x+=dis;
		}
	}
}

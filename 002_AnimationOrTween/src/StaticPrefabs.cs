/*
 * Pools explosion effect instances, one list per effect kind. getExplode reactivates and returns
 * the first inactive instance in that kind's list. Otherwise it instantiates the matching prefab
 * under a shared _EXPOLDE root and adds it to the list. An instance becomes reusable once it is
 * deactivated.
 */
using System;

using System.Collections;
using UnityEngine;

public class StaticPrefabs : MonoBehaviour
{
    public enum WFX_EFFECT
    {
        EXPLODE = 0,
        EXPLODE2,
        WATEREXPLODE,
    }

    public GameObject explode = null;
	public GameObject explode2 = null;
    public GameObject hitWaterExpode;

    /// <summary>
    /// Set in Awake, but the lists are created only in Start, so getExplode must not be called
    /// before then.
    /// </summary>
    public static StaticPrefabs i;

    private ArrayList explodetList;
    private ArrayList explode2tList;
    private ArrayList waterExplodetList;

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        explodetList = new ArrayList();
        explode2tList = new ArrayList();
        waterExplodetList = new ArrayList();
    }

    public Transform getExplode(WFX_EFFECT curSelect)
    {
        ArrayList aList = null;
        GameObject resObject = null;
        switch (curSelect)
        {
            case WFX_EFFECT.EXPLODE:
                {
                    aList = explodetList;
                    resObject = explode;
                    break;
                }
            case WFX_EFFECT.EXPLODE2:
                {
                    aList = explode2tList;
                    resObject = explode2;
                    break;
                }
            case WFX_EFFECT.WATEREXPLODE:
                {
                    aList = waterExplodetList;
                    resObject = hitWaterExpode;
                    break;
                }
        }

        foreach (UnityEngine.Object o in aList)
        {
            GameObject go = o as GameObject;
            if ( go.activeSelf == false)
            {
                go.SetActive(true);
                return go.transform;
            }
        }

        // On each miss the root is looked up by name and created only when absent. A cube stripped
        // of its renderer and collider serves as an empty holder.
        GameObject root = GameObject.Find("_EXPOLDE");
        if (null == root)
        {
            root = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Destroy(root.GetComponent<MeshRenderer>());
            Destroy(root.GetComponent<BoxCollider>());
            root.name = "_EXPOLDE";
        }

        GameObject instance = Instantiate(resObject) as GameObject;
        instance.transform.parent = root.transform;
        aList.Add(instance);
        return instance.transform;
    }
}

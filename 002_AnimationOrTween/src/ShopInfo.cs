/*
 * Inspector-set bundle of one shop type's root, item parent, prefab and promotion transform.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopInfo
{
    public SHOPTYPE type;
    public GameObject ShopRoot;
    public Transform itemRoot;
    public Transform shopItemPrefabs;
    public Transform SecpromTran;//促销栏
}

/*
 * Holds an item reference and its property data on a GameObject.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{

    public Item it;
    public PropData pd;
}

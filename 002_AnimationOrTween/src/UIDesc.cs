/*
 * Serializable wrapper holding one UI GameObject reference for inspector setup.
 */
using UnityEngine;

[System.Serializable]
public class UIDesc
{
    public GameObject ui;
}

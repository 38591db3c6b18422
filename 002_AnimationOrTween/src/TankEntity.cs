/*
 * Serializable holder pairing a texture array with one transform.
 */
using System;
using UnityEngine;

[Serializable]
public class TankEntity
{
    public Texture[] tex;
    public Transform trans;
}

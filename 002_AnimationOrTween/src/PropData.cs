/*
 * Prop extended with loaded icon textures and localized text; TankSkin pairs a texture with a mesh
 * prefab.
 */
using System;
using UnityEngine;
using garvoTia.PreDefine;

[Serializable]
public class PropData : garvoTia.PreDefine.Prop 
{	
	public Texture2D icon1 = null;
	public Texture2D icon2 = null;
	public string localName;
	public string localDesc;
}

public class TankSkin 
{
	public Texture2D skin = null;
	public GameObject mesh = null;
}

/*
 * Parses mesh nodes with nested skin nodes into tanks, keyed by the (mesh, skin) ID pair. Every
 * skin under one mesh shares that mesh's file, and a repeated pair makes Add throw.
 */
using garvoTia.PreDefine;
using System.Collections.Generic;


public class TankData : XmlDataReader
{
	public Dictionary<KeyValuePair<int, int>, Tank> tanks = new Dictionary<KeyValuePair<int, int>, Tank>();
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
		foreach (XmlNode meshNode in mXmlParser.root.childs)
		{
			int mesh = int.Parse(meshNode.attrValues[0]);
			string mshFile = meshNode.attrValues[1];
			
			foreach (XmlNode skinNode in meshNode.childs)
			{
				int skin = int.Parse(skinNode.attrValues[0]);
				string sknFile = skinNode.attrValues[1];
				
				Tank t = new Tank();
				t.mesh = mshFile;
				t.skin = sknFile;
				
				tanks.Add(new KeyValuePair<int, int>(mesh, skin), t);
			}
		}
	}
	
}

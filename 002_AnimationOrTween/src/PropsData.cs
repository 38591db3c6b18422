/*
 * Parses prop rows into props, keyed by template number, and builds the name and description keys
 * from that number. For example, template 7 gives "propname7" and "propdesc7". A repeated template
 * makes Add throw.
 */
using garvoTia.PreDefine;
using System.Collections.Generic;

public class PropsData : XmlDataReader
{
	public Dictionary<int, Prop> props = new Dictionary<int, Prop>();
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
		foreach (XmlNode propNode in mXmlParser.root.childs)
		{
			Prop p = new Prop();
			p.tmpl = int.Parse(propNode.attrValues[0]);
            p.name = "propname" + p.tmpl.ToString();
            p.desc = "propdesc" + p.tmpl.ToString();
			p.icon = propNode.attrValues[1];
			p.btn = propNode.attrValues[2];
			p.type = propNode.attrValues[3];
			
			props.Add(p.tmpl, p);
		}
	}
}

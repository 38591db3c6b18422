using System.Collections.Generic;

/// <summary>
/// One element: its element children in order, its attribute values in document order, and its text.
/// </summary>
public class XmlNode
{
	public List<XmlNode> childs = new List<XmlNode>();
	public List<string> attrValues = new List<string>();
	public string value;
	
	public XmlNode(System.Xml.XmlElement element)
	{
		foreach (System.Xml.XmlAttribute attr in element.Attributes)
		{
			attrValues.Add(attr.Value);
		}
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child is System.Xml.XmlElement)
			{
				childs.Add(new XmlNode((System.Xml.XmlElement)child));
			}
		}
		value = element.InnerText;
	}
}

/// <summary>
/// Reads an XML text into a tree of XmlNode; the parsing itself is System.Xml's.
/// </summary>
public class XmlParser
{
	public XmlNode root;
	
	public void readString(string text)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(text);
		root = new XmlNode(doc.DocumentElement);
	}
}

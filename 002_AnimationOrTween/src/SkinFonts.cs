/*
 * Parses rows of template number, skin name and font name into skinFonts. Languager uses each
 * template number as an index into its skin array.
 */
using garvoTia.PreDefine;
using System.Collections.Generic;

public class SkinFonts : XmlDataReader
{
	public Dictionary<int, SkinFont> skinFonts = new Dictionary<int, SkinFont>();
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
		foreach (XmlNode skinFontNode in mXmlParser.root.childs)
		{
			SkinFont sf = new SkinFont();
			sf.tmpl = int.Parse(skinFontNode.attrValues[0]);
			sf.skin = skinFontNode.attrValues[1];
			sf.font = skinFontNode.attrValues[2];
			
			skinFonts.Add(sf.tmpl, sf);
		}
	}
}

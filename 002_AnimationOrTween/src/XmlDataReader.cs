/*
 * Base loader for the XML data classes. load reads a named file through WWW, passes the text to
 * the parser and then calls readDataImpl. Subclasses override readDataImpl after calling the base,
 * which reads the root's first attribute as the version.
 */
using UnityEngine;
using garvoTia.PreDefine;
using System.IO;

public class XmlDataReader
{
    protected XmlParser mXmlParser = new XmlParser();
    protected string mFileName = string.Empty;
    protected string mFilePath = string.Empty;

    protected string mVersion = "1.0.0";

    protected virtual void readDataImpl()
    {
        mVersion = mXmlParser.root.attrValues[0];
        Debuger.Log("Current Language Version : " + mVersion);
    }

    public virtual bool load(string name)
    {
        Debuger.Log(name);

        //Android extractor 
        mFilePath = "jar:file://" + Application.dataPath + "!/assets/";

        mFileName = name;
        mFileName = Path.Combine(mFilePath, mFileName);

        // Spins until the request is done; a failed read loads nothing and returns false.
        using (WWW www = new WWW(mFileName))
        {
            while (!www.isDone) { }
            if (www.error != null)
                return false;
            mXmlParser.readString(www.text);
        }
        readDataImpl();
        return true;
    }
    
}

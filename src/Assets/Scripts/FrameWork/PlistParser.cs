/*
 * Holds a two-level map of section, key and string value in memory. It reads plist-style XML from
 * a `config/` text asset in Resources or from a string. It writes the same layout to a file under
 * a `cache/Resources/` directory. The expected layout is a root `plist/dict` whose children
 * alternate `key` (the section name) and `dict`; each inner `dict` alternates `key` and `string`
 * elements. `Set`, `Get` and `Remove` work only on the in-memory map, and nothing reaches disk
 * until `Save` is called.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlistParser{

    /// <summary>
    /// Maps each section name to that section's key/value pairs. It starts empty and is filled by
    /// `LoadContent` or `Set`.
    /// </summary>
    private Dictionary<string, Dictionary<string,string>> FileDictory;

    public PlistParser()
    {
        FileDictory = new Dictionary<string, Dictionary<string,string>>();
    }
    
    public PlistParser(string file){
        FileDictory = new Dictionary<string, Dictionary<string,string>>();
        // If the asset is missing, only a log line results and the map stays empty.
        Load(file);
    }
    
    public bool DoesExist(string file){
        string xmlFile = file;
        
        // The path is checked as given; the cache directory used by `Save` is not prefixed.
        return File.Exists(xmlFile);
    }

    /// <summary>
    /// Inserts or overwrites the value, creating the section when it is absent.
    /// </summary>
    public void Set(string subSection, string key, string value){
        if( FileDictory.ContainsKey(subSection) ){
            Dictionary<string,string> dict = FileDictory[subSection];
            
            if ( dict.ContainsKey(key) ){
                dict[key] = value;
            }else{
                dict.Add(key,value);
            }
        }else{
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add( key,value);
            FileDictory.Add(subSection, dict);
        }
    }
    
    public string Get(string subSection, string key){
        if( FileDictory.ContainsKey(subSection) ){
            Dictionary<string,string> dict = FileDictory[subSection];
            if( dict.ContainsKey(key) ){
                return dict[key]; 
            }
        }
        // A missing section or key gives `string.Empty` rather than null or an exception.
        return string.Empty;
    }

    public void Remove(string subSection, string key)
    {
        if (FileDictory.ContainsKey(subSection))
        {
            Dictionary<string, string> dict = FileDictory[subSection];
            if (dict.ContainsKey(key))
            {
                dict.Remove(key);    
            }
        }
    }

    /// <summary>
    /// Removes only the first match found in enumeration order across all sections. The `return`
    /// right after `Remove` ends both loops before the changed dictionary is enumerated again.
    /// </summary>
    public void Remove( string key)
    {
        foreach (KeyValuePair<string, Dictionary<string, string>> dicVlaue in FileDictory)
        {
            Dictionary<string, string> dict = dicVlaue.Value;
            foreach (KeyValuePair<string, string> r in dict)
            {
                if (key.Equals(r.Key))
                {
                    dict.Remove(key);
                    return;
                }
            }
        }
    }
    
    public void Save(string file){

		string path = null;
        // Mobile players write under `persistentDataPath`; other platforms write under `dataPath`.
        if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ){
            path = Application.persistentDataPath + "/cache/Resources/";
        }else{
            path = Application.dataPath + "/cache/Resources/";
        }
        
        // `CreateDirectory` also creates any missing parent directories and does nothing if the
        // directory already exists.
        DirectoryInfo dirinfo = Directory.CreateDirectory(path);
        if( !dirinfo.Exists )
        {
            Directory.CreateDirectory(path);
        }

        string xmlFile = path + file;
        
        //create xml
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0","UTF-8","yes");
        XmlNode plist = xmlDoc.CreateNode(XmlNodeType.Element,"plist",string.Empty);
        
        XmlAttribute attribute = xmlDoc.CreateAttribute("version");
        attribute.Value = "1.0";                                                    
        plist.Attributes.Append( attribute );
        
        xmlDoc.AppendChild(plist);
        
        XmlNode dict = createNode(xmlDoc, plist, "dict");
        
        // Writes each section as a `key` element followed by a `dict` of key/string pairs, the
        // same shape `LoadContent` reads. For example, `Set("audio","volume","5")` then `Save`
        // yields `<plist
        // version="1.0"><dict><key>audio</key><dict><key>volume</key><string>5</string></dict></dict></plist>`.
        foreach (KeyValuePair<string,Dictionary<string,string>> dicVlaue in FileDictory) {
            string section = dicVlaue.Key;
            Dictionary<string,string> values = dicVlaue.Value;
            
            createNode(xmlDoc, dict, "key", section);
            
            XmlNode subdict = createNode( xmlDoc, dict, "dict");

            foreach (KeyValuePair<string,string> r in values) {
                string key = r.Key;
                string val = r.Value;   
                
                createNode(xmlDoc, subdict, "key", key);
                createNode(xmlDoc, subdict, "string", val);
            }

        }       

        xmlDoc.Save(xmlFile);

    }

    private XmlNode createNode(XmlDocument xmlDoc, XmlNode parentNode, string key, string value){
        XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, key, string.Empty);
        parentNode.AppendChild(node);
        // Assigning `InnerText` escapes XML special characters, and `LoadContent` reads them back
        // unescaped.
        node.InnerText = value;
        return node;
    }
    
    private XmlNode createNode(XmlDocument xmlDoc, XmlNode parentNode, string key){
        XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element,key, string.Empty);
        parentNode.AppendChild(node);
        return node;
    }
    
    private IEnumerator getFileContent(string filePath ,Action <string> callback){
        WWW www = new WWW(filePath);
        yield return www;
        string fileresult = www.text;
        Debug.Log("file result" + fileresult);
        callback.Invoke(fileresult);
    }

    public string getFileContent(string filePath){
        
        // Reads synchronously from the given path; a missing file makes `File.ReadAllText` throw.
        return File.ReadAllText(filePath);
        
        
    }
    
    public void Load(string file){
        TextAsset source = Resources.Load("config/"+file, typeof(TextAsset)) as TextAsset ;
        if (source != null)
        {
            Debug.Log("parse file content ok");
            string content = source.text;
            LoadContent( content );
        }
        else 
        {
            Debug.Log("parse file content fail");
        }
    }
    
    public void LoadContent( string content ){
        Debug.Log("parse file content :" + content);
        XmlDocument xmlDoc = new XmlDocument();
        // With a null resolver, external DTDs or entities named in the content are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(new StringReader(content));
        // If there is no `plist/dict` node, `SelectSingleNode` returns null and `.ChildNodes`
        // throws.
        XmlNodeList plistlist = xmlDoc.SelectSingleNode("plist/dict").ChildNodes;
        
        string section = string.Empty;
        
        // The `foreach` casts every child to `XmlElement`, so comments or text nodes between
        // elements would throw an `InvalidCastException`.
        foreach ( XmlElement item in plistlist ) {
            
            Debug.Log ("key:" + item.Name + "intertext" + item.InnerText);
            if( item.Name.Equals("key") ){
                // The section name carries over to the next `dict`. A `dict` with no `key` before
                // it is filed under the last name seen, or under an empty name if none was seen
                // yet.
                section = item.InnerText;
            }else if( item.Name.Equals("dict") ){
                
                Dictionary<string ,string> dict = new Dictionary<string, string>();
                string key = string.Empty;
                string val = string.Empty;
                foreach ( XmlElement result in item ) {
                    if( result.Name.Equals("key") ){
                        key = result.InnerText;
                    }else if( result.Name.Equals("string") ){
                        val = result.InnerText;
                        // Each `string` is paired with the latest `key`. A repeated key in one
                        // `dict`, a repeated section, or loading twice into the same parser makes
                        // `Add` throw an `ArgumentException`.
                        dict.Add(key,val);
                    }
                }
                
                FileDictory.Add(section,dict);
                
            }
        }
    }
    
    public Dictionary<string, Dictionary<string,string> > GetContent(){
        // This is the live map, not a copy, so a caller's edits change what `Get` returns and what
        // `Save` writes.
        return FileDictory;
    }
}

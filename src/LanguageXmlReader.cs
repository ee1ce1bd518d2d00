/*
 * Loads a language string table from a Resources XML asset into a key-to-text dictionary.
 * Belarusian, Ukrainian and Russian map to the Russian asset, and every other language maps to the
 * English one. Parsing streams XML nodes: a start element takes the key attribute, a text node
 * takes the value, and the closing tag stores the pair. The table is a lazily created singleton,
 * and Data stays unset until Read finds an asset.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class LanguageXmlReader
{
    private SystemLanguage GetLang(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Belarusian:
                return SystemLanguage.Russian;
            case SystemLanguage.Russian:
                return SystemLanguage.Russian;
            case SystemLanguage.Ukrainian:
                return SystemLanguage.Russian;
            default:
                return SystemLanguage.English;
        }
    }

    public void Read(SystemLanguage language)
    {
        // The enum name is appended to the path, so the asset looked up is either
        // Xml/Language/Russian or Xml/Language/English.
        var asset = Resources.Load("Xml/Language/" + GetLang(language)) as TextAsset;
        
        // With no asset, Data is left as it was: null on first use, or the previously loaded
        // table.
        if (!asset)
            return;

        var reader = XmlReader.Create(new StringReader(asset.text));
        
        Data = new Dictionary<string, string>();

        var key = string.Empty;
        var value = string.Empty;
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // Every start element overwrites the key; elements without a key attribute
                    // give null, which the end-element check skips.
                    key = reader["key"];
                    break;
                case XmlNodeType.Text:
                    value = reader.Value;                    
                    break;
                case XmlNodeType.EndElement:
                    if (!string.IsNullOrEmpty(key))
                    {
                        // Example: <s key="hello">Hi</s> stores "hello" → "Hi"; Dictionary.Add
                        // throws if the same key appears twice.
                        Data.Add(key, value);
                        key = string.Empty;
                        value = string.Empty;
                    }                        
                    break;
            }
        }

        reader.Close();
    }

    private static LanguageXmlReader _instance;
    public Dictionary<string, string> Data;

    public static LanguageXmlReader Instance
    {
        get { return _instance ?? (_instance = new LanguageXmlReader()); }
    }
}

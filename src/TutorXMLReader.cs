/*
 * Parses tutorial definitions from the Xml/Tutors resource once, when the singleton is first read,
 * into a dictionary keyed by level. The XML is read as a flat stream of start elements. A tutor
 * element starts a new entry. Each step element is added to the most recent tutor. Index, mask and
 * booster elements fill in the most recent step. When the resource is missing, Data stays null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class TutorXMLReader
{
    private static TutorXMLReader _instance;
    public Dictionary<int, TutorData> Data;

    public static TutorXMLReader Instance
    {
        get { return _instance ?? (_instance = new TutorXMLReader()); }
    }

    /// <summary>
    /// Private so that the only instance is the one created, and parsed, on the first read of
    /// Instance.
    /// </summary>
    private TutorXMLReader()
    {
        var asset = Resources.Load("Xml/Tutors") as TextAsset;
        if (!asset)
        {
            return;
        }

        var reader = XmlReader.Create(new StringReader(asset.text));
        var tutor = new TutorData();
        var step = new TutorStep();
        Data = new Dictionary<int, TutorData>();

        while (reader.Read())
        {
            if (reader.IsStartElement())
            {
                // End elements and text are ignored; nesting is tracked only through the current
                // tutor and step variables.
                string groupName = reader.Name;

                switch (groupName)
                {
                    case "tutor":
                        tutor = new TutorData
                            {Steps = new List<TutorStep>(), BoostersDisabled = new List<int>()};
                        // Example: boosterDisabled="1,,3" splits into "1", "", "3", and the empty
                        // part is skipped, leaving [1, 3]; an empty attribute disables nothing.
                        var boosters = reader["boosterDisabled"].Split(',');
                        for (var i = 0; i < boosters.Length; i++)
                        {
                            var v = boosters[i];
                            if (v != "")
                            {
                                tutor.BoostersDisabled.Add(Int32.Parse(v));
                            }
                        }

                        // Keyed by the level attribute; Dictionary.Add throws if two tutors share
                        // a level.
                        Data.Add(XmlParserUtils.GetInt(reader, "level"), tutor);
                        break;
                    case "step":
                        step = new TutorStep
                        {
                            TextKey = reader.GetAttribute("textKey"),
                            Candies = new List<Index2D>(),
                            Masks =  new List<Index2D>(),
                            RandomSeed = XmlParserUtils.GetInt(reader, "random_seed", -1),
                            Position = new Vector2(XmlParserUtils.GetFloat(reader, "x"),
                                XmlParserUtils.GetFloat(reader, "y"))
                        };
                        tutor.Steps.Add(step);
                        break;
                    case "index":
                        // Board cells are read from x and y attributes and attached to the step
                        // parsed most recently.
                        step.Candies.Add(new Index2D(XmlParserUtils.GetInt(reader, "x"), XmlParserUtils.GetInt(reader, "y")));
                        break;
                    case "mask":
                        step.Masks.Add(new Index2D(XmlParserUtils.GetInt(reader, "x"), XmlParserUtils.GetInt(reader, "y")));
                        break;
                    case "booster":
                        // Only the last booster element in a step is kept; a missing index
                        // attribute gives -1.
                        step.BoosterToPress = XmlParserUtils.GetInt(reader, "index", -1);
                        break;
                }
            }
        }

        reader.Close();
    }
}

/*
 * Resource paths for tutorial and language XML; the language path ends in a slash so file names
 * can be appended directly.
 */
using UnityEngine;

public static class PathXML
{
    public const string TutorXMLPath 		= "Xml/Tutors";
    public const string LanguageXmlPath 	= "Xml/Language/";
}

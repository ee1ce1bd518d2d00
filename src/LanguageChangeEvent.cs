/*
 * Empty event that Translator publishes after reloading the language data.
 */
using UnityEngine;

public class LanguageChangeEvent : IEvent
{
}

/*
 * True only when the current IMGUI event is a Duplicate or Paste command, and false whenever
 * Event.current is null.
 */
using System.Xml.Serialization;
using UnityEngine;

public static class EventUtilities
{
    public static bool IsCoping
    {
        get
        {
            return Event.current != null && Event.current.type == EventType.ExecuteCommand &&
           (Event.current.commandName == "Duplicate" || Event.current.commandName == "Paste");
        }
    }
}

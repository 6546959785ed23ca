/*
 * Inspector attribute holding a draw order and, optionally, the name of a match function;
 * matchFunctionName stays null when none is given.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ObjectFinderAttribute : PropertyAttribute
{
    public readonly string matchFunctionName;

    public ObjectFinderAttribute(int order = 0)
    {
        this.order = order;
    }

    public ObjectFinderAttribute(string matchFunction, int order = 0)

    {
        this.order = order;
        this.matchFunctionName = matchFunction;
    }
}

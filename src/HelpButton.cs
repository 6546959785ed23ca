/*
 * Carries a help reference and a Rewired action id picked in the inspector; Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class HelpButton : MonoBehaviour
{
    public XboxGameHelp XboxHelp;
    [ActionIdProperty(typeof(RewiredConsts.Action))]
    public int Button;

    void Update ()
    {
    }
}

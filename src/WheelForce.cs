/*
 * One force slot in the editor list. It shows a name label and a start button, keeps an equation
 * string, and forwards selection to the WheelForcesManager found above it, which shows and hides
 * slots to add or remove forces.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelForce : MonoBehaviour
{
    public int ID;
    public Text ForceName;
    [SerializeField] private Text StartStop;
    [SerializeField] private GameObject StartStopButton;

    public string defaultName = "Force# ";
    public string ForceEquation = string.Empty;
    [HideInInspector] public bool isStarted = false;
    /// <summary>
    /// This field hides the inherited Object.name, so SetName changes only this field and the
    /// label, not the GameObject's name.
    /// </summary>
    [HideInInspector] public string name = string.Empty;

    WheelForcesManager _forceManager;

    public void Awake()
    {
        _forceManager = GetComponentInParent<WheelForcesManager>();
    }

    public void OnEnable()
    {
        // This runs on every ShowForce, so ID follows the sibling index and the name is reset to
        // the default. For example, the fourth sibling becomes "Force# 3", which overwrites any
        // earlier SetName.
        ID = transform.GetSiblingIndex();
        name = defaultName + ID;
        ForceName.text = name;
    }

    public void StartStopForce()
    {
    }

    public void HideStartButton()
    {
        StartStopButton.SetActive(false);
    }

    public void ShowStartButton()
    {
        StartStopButton.SetActive(true);
    }

    public void SetName(string name)
    {
        this.name = name;
        ForceName.text = name;
    }

    public void ViewForceEquationOnScreen()
    {
        _forceManager.ViewForceEquationOnScreen(this);
    }

    public void HideForce()
    {
        ForceEquation = string.Empty;
        gameObject.SetActive(false);
    }

    public void ShowForce()
    {
        gameObject.SetActive(true);
    }

    public void ClearEquationOnThisForce()
    {
        ForceEquation = string.Empty;
    }

    public bool IsForceEnabled()
    {
        // activeSelf is the slot's own flag, so a slot counts as enabled even while a parent is
        // inactive.
        return gameObject.activeSelf;
    }
}

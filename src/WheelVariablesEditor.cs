/*
 * Tuning panel with four numeric text rows. Row 0 is the wheel's maximum rotation angle, row 1 its
 * brake multiplier, and rows 2 and 3 GameplayBalance's minimum drift angle and velocity. Each row
 * has small and large step buttons. A click edits the row's text, then UpdateVariables parses the
 * rows and writes them back.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelVariablesEditor : MonoBehaviour
{
    public Button[] Less01Buttons;
    public Button[] Less02Buttons;
    public Button[] More01Buttons;
    public Button[] More02Buttons;

    public Text[] Variables;

    public float defaultValue = 0.0f;
    public float valueSpeedIncrease01 = 0.1f;
    public float valueSpeedIncrease02 = 5.0f;

    WheelProxy wheel;

    public void Start()
    {
        // With no WheelProxy in the scene, the rows keep their preset text. Rows 0 and 1 are then
        // never written back, while rows 2 and 3 still are.
        wheel = FindObjectOfType<WheelProxy>();
        if (wheel != null)
        {
            Variables[0].text = wheel.MaxWheelRotationAngle.ToString();
            Variables[1].text = wheel.BrakeMultiplier.ToString();
            Variables[2].text = GameplayBalance.instance.minDriftAngle.ToString();
            Variables[3].text = GameplayBalance.instance.minDriftVelocity.ToString();
        }

        // Less 01
        for (int i = 0; i < Less01Buttons.Length; ++i)
        {
            // Copying i into id gives each listener its own row; a captured loop variable would
            // bind every button to the final value of i. Button i in each array drives
            // Variables[i].
            int id = i;
            Less01Buttons[i].onClick.AddListener(() => { DecreaseValue(id, valueSpeedIncrease01); UpdateVariables(); });
        }

        // More 01
        for (int i = 0; i < More01Buttons.Length; ++i)
        {
            int id = i;
            More01Buttons[i].onClick.AddListener(() => { IncreaseValue(id, valueSpeedIncrease01); UpdateVariables(); });
        }

        // Less 02
        for (int i = 0; i < Less02Buttons.Length; ++i)
        {
            int id = i;
            Less02Buttons[i].onClick.AddListener(() => { DecreaseValue(id, valueSpeedIncrease02); UpdateVariables(); });
        }

        // More 02
        for (int i = 0; i < More02Buttons.Length; ++i)
        {
            int id = i;
            More02Buttons[i].onClick.AddListener(() => { IncreaseValue(id, valueSpeedIncrease02); UpdateVariables(); });
        }
    }

    public void DecreaseValue(int i, float value)
    {
        // Parsing and ToString both use the current culture, so the text must be a number in that
        // format or float.Parse throws. Example: "90" with the large step of 5 becomes "95".
        float val = float.Parse(Variables[i].text);
        val -= value;
        Variables[i].text = val.ToString();
    }

    public void IncreaseValue(int i, float value)
    {
        float val = float.Parse(Variables[i].text);
        val += value;
        Variables[i].text = val.ToString();
    }

    public void UpdateVariables()
    {
        // Every click writes all available values back, not just the one that changed.
        if (wheel != null)
        {
            wheel.MaxWheelRotationAngle = float.Parse(Variables[0].text);
            wheel.BrakeMultiplier = float.Parse(Variables[1].text);
        }
        // GameplayBalance.instance must exist, because rows 2 and 3 are written even when no wheel
        // was found.
        GameplayBalance.instance.minDriftAngle = float.Parse(Variables[2].text);
        GameplayBalance.instance.minDriftVelocity = float.Parse(Variables[3].text);
    }
}

/*
 * Shows GlobalTimer's frame rate and deviation in a sibling Text each frame; the object starts
 * hidden until something activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {
    private Text text;

    float fps = 30;

    void Awake()
    {
        text = GetComponent<Text>();
        if (text == null)
        {
            this.enabled = false;
        }
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        // Both values are rounded and zero-padded to three digits, so 59.6 fps shows as "060".
        text.text = (GlobalTimer.fps).ToString("F0").PadLeft(3, '0') + " fps " + (GlobalTimer.deviation).ToString("F0").PadLeft(3, '0') + "σ";
    }
}

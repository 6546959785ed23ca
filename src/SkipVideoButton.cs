using UnityEngine;
using LannoRen.Layout;

using Rewired;

public class SkipVideoButton : MonoBehaviour {

	ExtButton button;

	private void Awake()
	{
		button = GetComponent<ExtButton>();

		// Child objects are switched on only when a joystick is present.
		if (ReInput.controllers.joystickCount > 0)
		{
			Component[] components = GetComponentsInChildren<Component>(true);
			foreach(Component component in components)
			{
				component.gameObject.SetActive(true);
			}
		}

        // Lock and hide mouse.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
	}

	private void Update()
	{
		// Both the keyboard path and the Rewired path need a button.
		if (button != null && (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || ReInput.players.Players[0].GetButtonDown("SkipVideo")))
		{
			button.ExternPress();
		}
	}
}

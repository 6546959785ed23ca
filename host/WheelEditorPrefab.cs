// The Xbox One wheel's force-feedback editor as its prefab (Resources "WheelEditorObject", opened by the debug panel's
// SROptions.ForceFeedbackWheelEditor): the force slots (each with its view, equation and start/stop buttons), the Add
// dropdown, the equation rows, the variables with their Less/More buttons and the buttons wired to them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DriftHost
{
	public static class WheelEditorPrefab
	{
		const int ForceSlots = 8;
		const int EquationRows = 3;

		public static void Register()
		{
			EngineHost.RegisterResource("WheelEditorObject", Build());
		}

		static GameObject Build()
		{
			GameObject root = EngineHost.CreatePrefab("WheelEditorObject");
			SceneKit.Create("Canvas", root.transform, typeof(Canvas));

			// The equations editor comes first so its rows are filled before the force list clears them.
			var equations = SceneKit.Create<WheelEquationsEditor>("Equations", root.transform);
			equations.Editor = SceneKit.Create("Equation Editor", equations.transform);
			for (int r = 0; r < EquationRows; r++)
			{
				var row = SceneKit.Create<WheelEquationRow>("Row " + r, equations.Editor.transform);
				for (int i = 0; i < 5; i++)
				{
					var value = SceneKit.Create<Dropdown>("Row" + r + (i == 0 ? "Operation" : "Value" + i), row.transform);
					value.captionText = SceneKit.Create<Text>("Label", row.transform);
					EngineHost.AddPersistentListener(value.onValueChanged, row.SetEquation);
				}
			}
			equations.Editor.SetActive(false);
			equations.BackButton = SceneKit.Create<Button>("Back", equations.transform);
			equations.ManualScreen = SceneKit.Create<Image>("Manual", equations.transform);

			// Each variable has a Less and a More button per step (0.1, and 5 for "Much"); the editor wires them.
			var variables = SceneKit.Create<WheelVariablesEditor>("Variables", root.transform);
			variables.Less01Buttons = new Button[4];
			variables.Less02Buttons = new Button[4];
			variables.More01Buttons = new Button[4];
			variables.More02Buttons = new Button[4];
			variables.Variables = new Text[4];
			for (int i = 0; i < 4; i++)
			{
				variables.Variables[i] = SceneKit.Create<Text>("Variable " + i, variables.transform);
				variables.Less01Buttons[i] = SceneKit.Create<Button>("Less " + i, variables.transform);
				variables.More01Buttons[i] = SceneKit.Create<Button>("More " + i, variables.transform);
				variables.Less02Buttons[i] = SceneKit.Create<Button>("Much Less " + i, variables.transform);
				variables.More02Buttons[i] = SceneKit.Create<Button>("Much More " + i, variables.transform);
			}
			equations.VariablesEditor = variables.gameObject;

			var forces = SceneKit.Create<WheelForcesManager>("Forces", root.transform);
			forces.equationsEditor = equations;
			forces.SelectedForceEquation = SceneKit.Create<Text>("Selected Equation", root.transform);
			forces.Errors = SceneKit.Create<Text>("Errors", root.transform);
			forces.ForcesCount = SceneKit.Create<Text>("Forces Count", root.transform);
			forces.ForcesCategory = SceneKit.Create<Text>("Forces Category", root.transform);
			forces.RevertButton = SceneKit.Create("Revert", root.transform);
			forces.AddButtonExamples = SceneKit.Create<Dropdown>("Add", root.transform);
			forces.AddButtonExamples.captionText = SceneKit.Create<Text>("Add Label", forces.AddButtonExamples.transform);
			EngineHost.AddPersistentListener<Text>(forces.AddButtonExamples.onValueChanged, forces.AddForce, forces.AddButtonExamples.captionText);
			forces.SaveToFileButton = Wired("Save", root.transform, forces.SaveDataToFile);
			equations.SaveData = forces.SaveToFileButton;
			Wired("Remove", root.transform, forces.RemoveForce);
			Wired("Next Category", root.transform, forces.NextCategory);
			Wired("Previous Category", root.transform, forces.PreviousCategory);
			Wired("Download", root.transform, forces.DownloadForcesToWheel);
			for (int i = 0; i < ForceSlots; i++)
			{
				var slot = SceneKit.Create<WheelForce>("Force " + i, forces.transform);
				slot.ForceName = SceneKit.Create<Text>("Name", slot.transform);
				Wired("View " + i, slot.transform, slot.ViewForceEquationOnScreen);
				EngineHost.AddPersistentListener<WheelForce>(SceneKit.Create<Button>("Equation " + i, slot.transform).onClick, equations.EnableEquationEditor, slot);
				Button startStop = Wired("Start Stop " + i, slot.transform, slot.StartStopForce);
				SceneKit.Set(slot, "StartStopButton", startStop.gameObject);
				SceneKit.Set(slot, "StartStop", SceneKit.Create<Text>("Label", startStop.transform));
				slot.gameObject.SetActive(false);
			}

			var editor = SceneKit.Create<WheelEditor>("Wheel Editor", root.transform);
			editor.Wheel = SceneKit.Create<Image>("Wheel", editor.transform);
			Button close = Wired("Close", editor.transform, editor.DestroyEditor);
			editor.gameObject.AddComponent<WheelEditorButtonSelect>().firstButtonSelected = close;
			return root;
		}

		static Button Wired(string name, Transform parent, UnityAction call)
		{
			Button button = SceneKit.Create<Button>(name, parent);
			EngineHost.AddPersistentListener(button.onClick, call);
			return button;
		}
	}
}

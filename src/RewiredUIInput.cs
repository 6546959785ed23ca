/*
 * Each frame, polls the Rewired player numbered currentID for the submit and cancel action names;
 * submit gathers that player's matching buttons and presses them, and cancel calls
 * GUIController.Back with this component.
 */
using UnityEngine;
using System;
using Rewired;
using LannoRen.Layout;
using LannoRen.Functionality;

public class RewiredUIInput : MonoBehaviour, IRewiredPlayerId
{
	public const string DEFAULT_ACTION_SUBMIT = "UISubmit";
	public const string DEFAULT_ACTION_CANCEL = "UICancel";

	[Header("Rewired Actions Per Button")]
	[SerializeField]
	private string m_SubmitButton = DEFAULT_ACTION_SUBMIT;
	[SerializeField]
	private string m_CancelButton = DEFAULT_ACTION_CANCEL;

	private int currentID;
	public static Action OnPlayerInputChanged = () => {};

	public int playerId {
		get { return currentID; } 
		set {
			currentID = value;
			// This event is static, so it fires for listeners of every instance on each
			// assignment, even when the id is unchanged.
			OnPlayerInputChanged.Invoke();
		}
	}

	public string submitButton { 
		get { return m_SubmitButton; } 
		set { m_SubmitButton = value; }
	}

	public string cancelButton {
		get { return m_CancelButton; }
		set { m_CancelButton = value; }
	}

	private void IterateButtons() {
		bool found = false;
		// Presses are gathered into one delegate and invoked after the loop, so the sound plays
		// once however many buttons fire.
		var action = new Action(() => {});
		int count = 0;
		// Entries with a null Key are dropped first because the loop reads item.Key.guiRoot.
		ExtButton.ActiavateButtonsManager.activeButtons.RemoveWhere((x) => x.Key == null);
		foreach (var item in ExtButton.ActiavateButtonsManager.activeButtons)
		{
			// Buttons not under a PlayerGUIRoot count as player 0, so only the component with id 0
			// presses them.
			int id = 0;
			var player = item.Key.guiRoot as PlayerGUIRoot;
			if (player != null)
				id = player.player.playerId;
			if(id != currentID)
				continue;
			if(item.Key != null && item.Key.isHilighted && !item.Key.isUsedOnlyAsToggle) {
				var key = item;
				found = true;
				action += key.Key.ExternPress;
				++count;
			}
		}
		if(found){
			action.Invoke();
			GUISoundController.instance.Play("open panel");
		}
		if(count > 1) {
			Debux.Log("More than once button pressed, count: " + count);
		}
	}

	private void UpdateButtons(int playerID) {
		Player input = ReInput.players.GetPlayer(playerID);
		bool submit = false;
		bool cancel = false;
		if (input.GetButtonDown(this.submitButton)) 
			submit = true;
		if (input.GetButtonDown(this.cancelButton)) 
			cancel = true;
		if(submit) {
			IterateButtons();
		}
		if(cancel) {
			GUIController.Back(this);
		}
	}

	private void Update() {
		UpdateButtons(currentID);
	}

}

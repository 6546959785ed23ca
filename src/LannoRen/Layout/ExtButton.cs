/*
 * Runs a selectable menu button that plays tweens for each visual state, fires click events and
 * drives SmartExtButton helpers. It registers itself with a static player registry so the active
 * button is known per joypad player, and it can take part in a toolbar. Panel, toolbar and GUI
 * root are looked up lazily and cached; the caches are cleared when the parent changes. Enabling
 * decides the starting selection state, subscribes to the parent panel's activation and notifies
 * the toolbar, and disabling undoes those steps. In edit mode the GameObject is renamed from its
 * child label text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

using LannoRen.AiTweens;
using LannoRen.Layout.Internal;

namespace LannoRen.Layout
{
	[ExecuteInEditMode]
	[HierarchyWindowExtension.Icon("button.psd", typeof(ExtButton))]
	public class ExtButton : Selectable, IPointerClickHandler, ISubmitHandler, IToolbarChild, IUniformTweenShift,IGetGUIRoot
	{
		/// <summary>
		/// Cached root, filled on first read and cleared when the parent changes.
		/// </summary>
		private GUIRoot _guiRoot;
		public GUIRoot guiRoot {
			get {
				if(_guiRoot == null) _guiRoot = Internal.Utilities.FindRootGUIController(this);
				return _guiRoot;
			}
		}

		/// <summary>
		/// Clears the cached root, panel and toolbar so the next read searches again from the new
		/// parent.
		/// </summary>
		protected override void OnTransformParentChanged ()
		{
			base.OnTransformParentChanged ();

			_guiRoot = null;
			_parentPanel = null;
			_parentToolbar = null;
		}

		[SerializeField]
		public bool m_IsDefaultItem = false;
		public bool IsDefaultItem { get {return m_IsDefaultItem;}}

		/// <summary>
		/// When useLabelRenaming is set, CheckLabel copies label into every child Text.
		/// </summary>
		public bool useLabelRenaming=false;
		public string label;

		/// <summary>
		/// Defaults to true, and while true parentToolbar always returns null, so the button acts
		/// on its own.
		/// </summary>
		[SerializeField]
		public bool m_IgnoreToolbar=true;
		public bool IgnoreToolbar { get {return m_IgnoreToolbar;}}

		/// <summary>
		/// Set between pointer down and pointer up; Update eases uniformTweenShift toward 1 while
		/// it is set and back toward 0 after.
		/// </summary>
		private bool pressed;
		private float m_uniformTweenShift;

		public UiTween tween_onPress;
		public UiTween tween_onHilighted;
		public UiTween tween_onDisabled;
		public bool selectOnEnable=false;

		/// <summary>
		/// Toggled state, kept only at runtime; Select sets it and Deselect clears it.
		/// </summary>
		[NonSerialized]
		public bool selected;
		public bool IsToggled { get { return selected; }}

		/// <summary>
		/// When true, RegisterActivation returns at once and the button is never added to the
		/// player registry.
		/// </summary>
		[SerializeField][HideInInspector] private bool m_LeaveRegisterActivation;


		/// <summary>
		/// Filled from outside and drained by Inicialize; smartExtButtons run on every click and
		/// toggleSmartExtButtons follow the selection state.
		/// </summary>
		[System.NonSerialized] public System.Collections.Generic.Queue<SmartExtButton> smartExtButtonsToDeserialize = new System.Collections.Generic.Queue<SmartExtButton>();
		[System.NonSerialized] public List<SmartExtButton> smartExtButtons = new List<SmartExtButton>(5);
		[System.NonSerialized] public List<SmartExtButton> toggleSmartExtButtons = new List<SmartExtButton>(5);

		/// <summary>
		/// Serialized click event; FormerlySerializedAs keeps data saved under the older field
		/// name. The runtime-only m_SmartOnClick is invoked right after it.
		/// </summary>
		[FormerlySerializedAs("onClick")]
		[SerializeField]
		private SmartEvent m_OnClick = new SmartEvent();
		[NonSerialized] private SmartEvent m_SmartOnClick = new SmartEvent();

		[NonSerialized] private SmartEvent m_OnSelected = new SmartEvent();

		protected ExtButton()
		{}

		public void ToolbarSwitch(bool on)
		{
			SetSelection(on);
		}

		/// <summary>
		/// Skips TextDuplicator children and writes only texts that differ from label, so matching
		/// texts are left untouched; with no Text children nothing happens.
		/// </summary>
		public void CheckLabel()
		{
			if(useLabelRenaming)
			{
				Text[] textArray = this.GetComponentsInChildren<Text>();
				List<Text> texts = new List<Text>(textArray);
				texts.RemoveAll(x=>x is TextDuplicator);

				if(texts.Count > 0)
				{
					foreach(Text text in texts)
					{
						if(text.text != label)
							text.text = label;
					}
				}
			}
		}

		public bool isHilighted { get { return currentSelectionState == SelectionState.Highlighted; } }

		public float uniformTweenShift { get {return m_uniformTweenShift;}}
		public SmartEvent onClick 		
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public SmartEvent onSmartClick
		{
			get { return m_SmartOnClick; }
			set { m_SmartOnClick = value; }
		}

		public SmartEvent onSelected
		{
			get { return m_OnSelected; }
			set { m_OnSelected = value; }
		}

		/// <summary>
		/// Calls DeserializeMe on each queued helper in play mode only; dequeuing means the calls
		/// from both Awake and OnEnable run each helper once.
		/// </summary>
		private void Inicialize ()
		{
			if(Application.isPlaying)
				while(smartExtButtonsToDeserialize.Count>0)
					smartExtButtonsToDeserialize.Dequeue().DeserializeMe();
		}

		protected override void Awake () 
		{
			Inicialize();
			base.Awake();

			GlobalTimer.update_OnApplicationNotPlaying+=Rename;
		}


		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			GlobalTimer.update_OnApplicationNotPlaying-=Rename;
		}
		

		public override void OnSelect(BaseEventData eventData)
		{
			
			base.OnSelect(eventData);
		}
		
		public override void OnDeselect(BaseEventData eventData)
		{
			
			base.OnDeselect(eventData);
		}
		
		public override void OnPointerEnter(PointerEventData eventData)
		{
			
			base.OnPointerEnter(eventData);
		}
		
		public override void OnPointerExit(PointerEventData eventData)
		{
			
			base.OnPointerExit(eventData);
		}
		
		/// <summary>
		/// Sets selected before invoking m_OnSelected so listeners see the new state, then forces
		/// the Highlighted transition instantly instead of waiting for an event system.
		/// </summary>
		public override void Select()
		{
			selected = true;
			m_OnSelected.Invoke(this);
			base.OnSelect(null);
			

			this.DoStateTransition(SelectionState.Highlighted, true);
		}
		/// <summary>
		/// Mirror of Select: clears selected and snaps to the Normal transition.
		/// </summary>
		public void Deselect()
		{
			base.OnDeselect(null);
			selected = false;
			
			this.DoStateTransition(SelectionState.Normal, true);
		}

		public bool isUsedOnlyAsToggle
		{
			get {return toggleSmartExtButtons.Count>0 && smartExtButtons.Count==0;}
		}

		public bool isUsedAsToggle
		{
			get {return toggleSmartExtButtons.Count>0;}
		}
		
		/// <summary>
		/// Rewinds press and disabled tweens, and rewinds the highlight tween only when not
		/// selected, so a selected button keeps its highlight. Then, in order: selectOnEnable on a
		/// non-toggle selects; an unselected button is deselected; a selected toggle that ignores
		/// the toolbar, or a selected toolbar member, is reselected. A selected non-toggle that
		/// ignores the toolbar without selectOnEnable matches no branch and keeps its state.
		/// </summary>
		private void Activate(bool instant)
		{
			if(tween_onPress != null)
				tween_onPress.RecursiveResetAnimation(PlayDirection.Backward);
			if(tween_onDisabled != null)
				tween_onDisabled.RecursiveResetAnimation(PlayDirection.Backward);
			if(!selected && tween_onHilighted != null)
				tween_onHilighted.RecursiveResetAnimation(PlayDirection.Backward);
				
			if(selectOnEnable && !isUsedAsToggle)
				Select();
			else if(!selected)
				Deselect();
			else if(isUsedAsToggle && selected && IgnoreToolbar)
				Select();
			else if(!IgnoreToolbar && selected)
				Select();
			
			RegisterActivation();
		}
		
		/// <summary>
		/// Static registry shared by every button, mapping each registered button to a player id;
		/// the callbacks fire only when the set actually changes.
		/// </summary>
		public static class ActiavateButtonsManager
		{
			public static Action onDeregistredOld;
			public static Action onRegistredNew;

			public static Dictionary<ExtButton, int> activeButtons = new Dictionary<ExtButton, int>();

			/// <summary>
			/// A button already present is ignored, so its stored player id is never updated by a
			/// second call.
			/// </summary>
			public static void RegisterButton(ExtButton button, int playerID)
			{
				if(IsRegistred(button))
				{
					return;
				}

				activeButtons.Add(button, playerID);

				if(onRegistredNew!=null)
					onRegistredNew();
			}

			public static void DeregisterButton(ExtButton button)
			{
				if(IsRegistred(button))
				{
					activeButtons.Remove(button);

					if(onDeregistredOld !=null)
						onDeregistredOld();
				}
			}

			public static bool IsRegistred(ExtButton button)
			{
				return activeButtons.ContainsKey(button);	
			}
			
		}

		
		/// <summary>
		/// Takes the player id from the nearest IRewiredPlayerId on this object or a parent. It
		/// registers only if this object has no IRewiredComponentIpnut of its own and is active
		/// itself; with no IRewiredPlayerId found nothing is registered.
		/// </summary>
		public void RegisterActivation(){
			if(m_LeaveRegisterActivation==true)
				return;
			
			IRewiredPlayerId playerIdSource = transform.GetComponentInParent(typeof(IRewiredPlayerId)) as IRewiredPlayerId;
			IRewiredComponentIpnut gui = transform.GetComponent(typeof(IRewiredComponentIpnut)) as IRewiredComponentIpnut;
			
			int id = 0;
			if(gui==null && playerIdSource!=null && gameObject.activeSelf)
			{
				id = playerIdSource.playerId;
				ActiavateButtonsManager.RegisterButton(this, id);
			}
		}

		private Panel _parentPanel;
		/// <summary>
		/// Prefers a Panel on this object, otherwise the nearest one above; cached until the parent
		/// changes.
		/// </summary>
		private Panel parentPanel {
			get{
				if(_parentPanel == null)
				{
					Panel panel = GetComponent<Panel>();
					if(panel != null)
					{
						_parentPanel = panel;
					}
					else
					{
						_parentPanel = GetComponentInParent<Panel>();
					}
				}
				
				return _parentPanel;
			}
		}
		
		private Toolbar _parentToolbar;

		/// <summary>
		/// Only the direct parent is checked for a Toolbar, and while none is found the lookup
		/// repeats on every read.
		/// </summary>
		private Toolbar parentToolbar {
			get {
				if(IgnoreToolbar) return null;
				
				if(transform.parent == null) 
					return null;
				
				if (_parentToolbar == null)
				{
					 _parentToolbar = transform.parent.GetComponent<Toolbar>();
				}
				
				return _parentToolbar;
			}
		}

		protected override void OnEnable()
		{

			// In play mode Unity's automatic navigation is switched off for this button.
			if(Application.isPlaying)
			{

				Navigation nav = new Navigation();
				nav.mode = Navigation.Mode.None;
				navigation = nav;
			}
			
			Inicialize();
			GlobalTimer.update_OnApplicationNotPlaying += Rename;
			
			Activate(true);
			
			if(parentPanel != null)
			{
				// Removing before adding keeps a single subscription when OnEnable runs more than
				// once.
				parentPanel.onActivateCalled -= Activate;
				parentPanel.onActivateCalled += Activate;
			}
			
			if(parentToolbar != null)
			{
				parentToolbar.OnChildEnabled(this);
			}
		}
		
		/// <summary>
		/// Uses the _parentPanel field rather than the property, so disabling never starts a new
		/// panel lookup.
		/// </summary>
		protected override void OnDisable()
		{
			GlobalTimer.update_OnApplicationNotPlaying -= Rename;
			
			ExtButton.ActiavateButtonsManager.DeregisterButton(this);
			selected = selected;
			
			if(_parentPanel != null)
			{
				_parentPanel.onActivateCalled -= Activate;
			}
			
			if(parentToolbar !=null)
			{
				parentToolbar.OnChildDisabled(this);
			}
		}
		
		/// <summary>
		/// Goes through OnSubmit, so the pressed transition and its timed return also run.
		/// </summary>
		public void ExternPress()
		{
			this.OnSubmit(null);
		}

		/// <summary>
		/// Does nothing on an inactive or non-interactable button; otherwise runs the helpers and
		/// toolbar step in OnClick before invoking the serialized and then the runtime click
		/// events.
		/// </summary>
		private void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			
			OnClick();

			m_OnClick.Invoke(this);
			m_SmartOnClick.Invoke(this);
		}

		/// <summary>
		/// Only the left mouse button presses.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{	
			Press();

			// if we get set disabled during the press
			// don't run the coroutine.
			if (!IsActive() || !IsInteractable())
				return;
			
				DoStateTransition(SelectionState.Pressed, false);
				StartCoroutine(OnFinishSubmitOv());

		}

		/// <summary>
		/// Waits fadeDuration in unscaled time, so it also finishes while timeScale is 0, then
		/// reapplies whatever state the button is in by then.
		/// </summary>
		private IEnumerator OnFinishSubmitOv()
		{
			var fadeTime = colors.fadeDuration;
			var elapsedTime = 0f;
			
			while (elapsedTime < fadeTime)
			{
				elapsedTime += Time.unscaledDeltaTime;
				yield return null;
			}
			
			DoStateTransition(currentSelectionState, false);
		}

		/// <summary>
		/// Runs the base color and sprite transition, then plays each tween forward or backward for
		/// the new state. Reaching Highlighted also registers the button for its player.
		/// </summary>
		protected override void DoStateTransition ( SelectionState state, bool instant ) {

			base.DoStateTransition(state, instant);

			switch(state)
			{
			case Selectable.SelectionState.Disabled:
				if(tween_onPress != null)
					tween_onPress.Animate(PlayDirection.Backward);
				if(tween_onHilighted != null)
					tween_onHilighted.Animate(PlayDirection.Backward);
				if(tween_onDisabled != null)
					tween_onDisabled.Animate(PlayDirection.Forward);
				break;
			case Selectable.SelectionState.Highlighted:
				
				RegisterActivation();
				if(tween_onPress != null)
					tween_onPress.Animate(PlayDirection.Backward);
				if(tween_onHilighted != null)
					tween_onHilighted.Animate(PlayDirection.Forward);
				if(tween_onDisabled != null)
					tween_onDisabled.Animate(PlayDirection.Backward);
				break;
			case Selectable.SelectionState.Normal:
				if(tween_onPress != null)
					tween_onPress.Animate(PlayDirection.Backward);
				if(tween_onHilighted != null)
					tween_onHilighted.Animate(PlayDirection.Backward);
				if(tween_onDisabled != null)
					tween_onDisabled.Animate(PlayDirection.Backward);
				break;
			case Selectable.SelectionState.Pressed:
				if(tween_onPress != null)
					tween_onPress.Animate(PlayDirection.Forward);
				if(tween_onHilighted != null)
					tween_onHilighted.Animate(PlayDirection.Backward);
				if(tween_onDisabled != null)
					tween_onDisabled.Animate(PlayDirection.Backward);
				break;
			}

		}


		
		/// <summary>
		/// The parameter hides the field of the same name. Selecting registers the button and
		/// deselecting removes it, then every toggle helper receives the new state.
		/// </summary>
		protected void SetSelection(bool selected)
		{
			if(selected)
			{
				Select();
				RegisterActivation();
			}
			else
			{
				Deselect();
				ActiavateButtonsManager.DeregisterButton(this);
			}
				
			if(isUsedAsToggle)
				foreach (SmartExtButton button in toggleSmartExtButtons)
				{
					button.PerformToggle(selected);
				}
		}

		public static void AddListener(Component component, System.Action action)
		{
			AddListener(null, component, action);
		}

		/// <summary>
		/// When no button is given, the ExtButton on component is used; if the button, component or
		/// action is missing, nothing is added.
		/// </summary>
		public static void AddListener(ExtButton button, Component component, System.Action action)
		{
			if(button == null)
				button = component.GetComponent<ExtButton>();
			
			if(button !=null && component !=null && action !=null)
			{
				button.onClick.AddListener(()=>action());
			}
		}
		
		/// <summary>
		/// Runs every click helper, and if the button is not yet selected and belongs to a toolbar,
		/// asks the toolbar to select it.
		/// </summary>
		private void OnClick ()
		{
			if(this.smartExtButtons.Count>0)
			{
			foreach (SmartExtButton button in smartExtButtons)
			{
				button.Perform();
			}
			}

			if(!selected && parentToolbar != null)
			{
				parentToolbar.Select(this);
			}			
		}

		/// <summary>
		/// Hooked to an update that runs while the application is not playing. It lowercases the
		/// first child Text and uppercases its first letter, so "PLAY game" names the object "Play
		/// game"; empty text leaves the name unchanged.
		/// </summary>
		private void Rename () 
		{
			Text label = GetComponentInChildren<Text>();
			if(label != null)
			{
				string cname = label.text.ToLower();

				if(cname.Length>1)
				{
					cname = cname[0].ToString().ToUpper()+cname.Substring(1);
					name = cname;
				}
				else if(cname.Length==1)
				{
					name = cname[0].ToString().ToUpper();
				}
			}

		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			pressed = true;
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			base.OnPointerUp(eventData);
			pressed = false;
		}

		/// <summary>
		/// Eases toward 1 at sixteen times the frame time while pressed and back toward 0 twice as
		/// fast; with a 0.016 s frame, a fresh press moves the value from 0 to about 0.26.
		/// </summary>
		private void Update () {
			m_uniformTweenShift = Mathf.Lerp(uniformTweenShift, pressed?1:0, pressed?Time.unscaledDeltaTime*16:Time.unscaledDeltaTime*32);
		}
	}
}

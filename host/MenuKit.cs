// Builders for the menu GUI as its scene data holds it: UI objects, panels with their show/hide tween, buttons
// with the SmartExtButton entries and [SmartEventBinding] listeners the editor's drawer would have stored.
using System;
using System.Reflection;
using AILocalization;
using LannoRen.AiEffects;
using LannoRen.AiTweens;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Functionality = LannoRen.Layout.SmartExtButton.Functionality;
using FunctionalityType = LannoRen.Layout.SmartExtButton.FunctionalityType;

namespace DriftHost
{
	public static class MenuKit
	{
		/// <summary>The effect mixers the menu's tweens use (assets, made again for each Main Menu).</summary>
		public static EffectsMixer highlightEffect, revealEffect;

		public static void MakeEffects()
		{
			highlightEffect = ScriptableObject.CreateInstance<EffectsMixer>();
			highlightEffect.effects.Add(ScriptableObject.CreateInstance<Aberration>());
			revealEffect = ScriptableObject.CreateInstance<EffectsMixer>();
			revealEffect.effects.Add(ScriptableObject.CreateInstance<ClipAndOffset>());
		}

		public static RectTransform UiRect(string name, Transform parent, float width = 300f, float height = 40f)
		{
			var gameObject = new GameObject(name, typeof(RectTransform));
			if (parent != null)
				gameObject.transform.SetParent(parent, false);
			var rect = (RectTransform)gameObject.transform;
			rect.sizeDelta = new Vector2(width, height);
			return rect;
		}

		/// <summary>
		/// A panel with a CanvasGroup and the UiTween that shows it (fading in over 0.1 s, switching its object on)
		/// and hides it (fading out, then off). Hidden panels start with their object off, as the scene saves them.
		/// </summary>
		public static T UiPanel<T>(string name, Transform parent, bool shown = false, PanelType type = PanelType.Normal) where T : Panel
		{
			var rect = UiRect(name, parent, 800f, 600f);
			rect.gameObject.AddComponent<CanvasGroup>();
			var panel = rect.gameObject.AddComponent<T>();
			panel.tween = ShowTween(rect.gameObject);
			panel.panelType = type;
			rect.gameObject.SetActive(shown);
			return panel;
		}

		/// <summary>
		/// SRDebugger's debug popup (its DebugPanelRoot: it closes with the panel and the panel with it) with its Close,
		/// which goes back; the button given opens it beside its own panel.
		/// </summary>
		public static Panel DebugPopup(Transform parent, SmartExtButton opener)
		{
			var debug = UiPanel<Panel>("DebugPanel", parent, false, PanelType.Popup);
			debug.gameObject.AddComponent<SRDebugger.UI.DebugPanelRoot>();
			Smart(UiButton("Close", debug.transform, "back"), debug, GoBack());
			opener.functionalities.Add(Open(debug));
			opener.closeNeighbours = false;
			opener.pushBackAction = false;
			return debug;
		}

		/// <summary>Child panels that open and close with parent (after delay seconds).</summary>
		public static void Shows(Panel parent, Panel child, float delay = 0f)
		{
			parent.customChildPanels.Add(new ChildPanel(child) { activateDelay = delay });
		}

		/// <summary>
		/// Child panels that close with parent but that something else opens (a toolbar, a selection): so they
		/// open anew, and fill themselves again, each time the parent is back.
		/// </summary>
		public static void Closes(Panel parent, params Panel[] children)
		{
			foreach (var child in children)
				parent.customChildPanels.Add(new ChildPanel(child) { activate = false });
		}

		public static UiTween ShowTween(GameObject gameObject)
		{
			var tween = gameObject.AddComponent<UiTween>();
			tween.basicTween.simpleTween.minAlpha = 0f;
			tween.basicTween.simpleTween.maxAlpha = 1f;
			return tween;
		}

		/// <summary>A prefab asset root (outside the scene; only copies wake) holding a panel of type T.</summary>
		public static T UiPrefab<T>(string name) where T : Panel
		{
			var root = EngineHost.CreatePrefab(name);
			root.AddComponent<RectTransform>();
			((RectTransform)root.transform).sizeDelta = new Vector2(400f, 300f);
			root.AddComponent<CanvasGroup>();
			var panel = root.AddComponent<T>();
			panel.tween = ShowTween(root);
			root.SetActive(false);
			return panel;
		}

		public static Text UiText(string name, Transform parent, string text = "")
		{
			var label = UiRect(name, parent).gameObject.AddComponent<Text>();
			label.text = text;
			return label;
		}

		/// <summary>A text that translates itself from a term (empty: code writes it).</summary>
		public static LocalizedText UiLabel(string name, Transform parent, string term = "")
		{
			var label = UiRect(name, parent).gameObject.AddComponent<LocalizedText>();
			label.term = term;
			label.text = term;
			return label;
		}

		public static T UiWidget<T>(string name, Transform parent) where T : Graphic
		{
			return UiRect(name, parent, 200f, 20f).gameObject.AddComponent<T>();
		}

		/// <summary>A button and its label (a text of the same name translated from term).</summary>
		public static ExtButton UiButton(string name, Transform parent, string term = null)
		{
			var rect = UiRect(name, parent, 200f, 40f);
			rect.gameObject.AddComponent<Image>();
			var button = rect.gameObject.AddComponent<ExtButton>();
			if (term != null)
				UiLabel(name, rect, term);
			return button;
		}

		/// <summary>
		/// A button of a toolbar (the toolbar switches its selection), with the highlight its tween shows (through
		/// an aberration effect) while the button is selected or under the pointer.
		/// </summary>
		public static ExtButton UiToolbarButton(string name, Toolbar toolbar, string term = null)
		{
			var button = UiButton(name, toolbar.transform, term);
			button.m_IgnoreToolbar = false;
			var highlight = UiWidget<Image>("Highlight", button.transform);
			button.tween_onHilighted = ShowTween(highlight.gameObject);
			button.tween_onHilighted.effects.effectToApply = highlightEffect;
			return button;
		}

		/// <summary>A button the pad presses: UIButtonInput polls the Rewired action for the GUI's player.</summary>
		public static ExtButton UiPadButton(string name, Transform parent, int actionId)
		{
			var button = UiButton(name, parent);
			button.gameObject.AddComponent<UIButtonInput>().ClickActionID = actionId;
			return button;
		}

		/// <summary>
		/// The SmartExtButton entry the scene keeps (in the owner panel's hidden buttons list) for a button: what it
		/// opens, closes, toggles or goes back from.
		/// </summary>
		public static SmartExtButton Smart(ExtButton button, Panel owner, params Functionality[] functionalities)
		{
			var smart = new SmartExtButton();
			smart.extButton = button;
			smart.functionalities.AddRange(functionalities);
			if (owner != null)
				owner.buttons.Add(smart);
			return smart;
		}

		public static Functionality Open(Panel target)
		{
			return new Functionality(FunctionalityType.OpenPanel) { target = target };
		}

		public static Functionality Toggle(Panel target)
		{
			return new Functionality(FunctionalityType.ToggleSelect) { target = target };
		}

		public static Functionality GoBack()
		{
			return new Functionality(FunctionalityType.Back);
		}

		/// <summary>A button whose click calls the [SmartEventBinding] method of target.</summary>
		public static SmartExtButton Binding(ExtButton button, Panel owner, Component target, string method)
		{
			var smart = Smart(button, owner);
			Bind(smart.smartEvent, target, method);
			return smart;
		}

		/// <summary>A toolbar button that toggles a panel and calls a [SmartEventBinding] method when selected.</summary>
		public static SmartExtButton Tab(ExtButton button, Panel owner, Panel target, Component bound = null, string method = null)
		{
			var smart = target != null ? Smart(button, owner, Toggle(target)) : Smart(button, owner);
			if (bound != null)
			{
				smart.useToggleEvent = true;
				Bind(smart.toggleSmartEvent, bound, method);
			}
			return smart;
		}

		/// <summary>The persistent listener the editor's binding drawer stores: a [SmartEventBinding] method.</summary>
		public static void Bind(UnityEvent smartEvent, Component target, string method)
		{
			MethodInfo info = null;
			for (var type = target.GetType(); type != null && info == null; type = type.BaseType)
				info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (info == null || !info.IsDefined(typeof(SmartEventBindingAttribute), true))
				throw new ArgumentException(target.GetType().Name + "." + method + " is no [SmartEventBinding] method");
			EngineHost.AddPersistentListener(smartEvent, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, info));
		}

		/// <summary>
		/// A toolbar whose previous and next steps are pad buttons, bound to the methods its [SmartExtButtonBinding]
		/// fields name.
		/// </summary>
		public static Toolbar UiToolbar(string name, Transform parent, int previousAction, int nextAction, bool keepSelection = true)
		{
			var toolbar = UiRect(name, parent, 600f, 40f).gameObject.AddComponent<Toolbar>();
			SceneKit.Set(toolbar, "m_selectLastSelectedOnEnable", keepSelection);
			BindStep(toolbar, "m_previousButton", UiPadButton(name + "Previous", parent, previousAction));
			BindStep(toolbar, "m_nextButton", UiPadButton(name + "Next", parent, nextAction));
			return toolbar;
		}

		static void BindStep(Toolbar toolbar, string field, ExtButton button)
		{
			var step = new SmartExtButton { extButton = button };
			var binding = (SmartExtButtonBindingAttribute)typeof(Toolbar).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
				.GetCustomAttribute(typeof(SmartExtButtonBindingAttribute));
			Bind(step.smartEvent, toolbar, binding.methodName);
			SceneKit.Set(toolbar, field, step);
		}
	}
}

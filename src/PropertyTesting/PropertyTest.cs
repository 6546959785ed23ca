/*
 * Two MonoBehaviours carry custom inspector attributes on their fields. PropertyTest places
 * ObjectFinder, PropertyLabel and SmartExtButtonBinding on fields of several types, both single
 * and in lists. ReordableListTest holds plain lists of panels and buttons. Methods tagged
 * SmartEventBinding do nothing but write a fixed console message.
 */
using System.Collections.Generic;
using LannoRen.Layout;
using UnityEngine;

namespace PropertyTesting
{
	public class PropertyTest : MonoBehaviour
	{
		/// <summary>
		/// ObjectFinder is put on a plain float here, which is not a component reference.
		/// </summary>
		[SerializeField, ObjectFinder(0), Header("Wrong usage example")]
		private float wrongUsage;

		[SerializeField, ObjectFinder(0), Header("Image with finder"), PropertyLabel("Label Changed")]
		private UnityEngine.UI.Image SomeImage;

		/// <summary>
		/// The "Match" string is the same as the name of the private Match method below. That
		/// method accepts only an object named "To Find".
		/// </summary>
		[SerializeField, ObjectFinder("Match", 0), Header("Match Example")]
		private UnityEngine.UI.Image MatchFinding;

		[SerializeField, Header("Simple field"), PropertyLabel("Label Changed")]
		private float someFloat;

		/// <summary>
		/// Returns true only for a component whose name is exactly "To Find". The cast assumes the
		/// component is an Image.
		/// </summary>
		private bool Match(UnityEngine.Component x)
		{
			return (x as UnityEngine.UI.Image).name == "To Find";
		}

		[SerializeField, Header("Just button")] private ExtButton m_extButton;
		public ExtButton[] m_extButtonArray;

		[Header("Smart button example")]
		[SerializeField] private SmartExtButton m_buttonWithCustomBinding;

		/// <summary>
		/// The forced binding names SomeMethod01, one of the tagged methods below.
		/// </summary>
		[SerializeField, Header("Smart buttons with forced binding"), PropertyLabel("Label Changed"), SmartExtButtonBinding("SomeMethod01")]
		private SmartExtButton m_buttonWithForcedBinding;

		public List<SmartExtButton> m_smartExtButtonList = new List<SmartExtButton>();

		[Header("Testing arrays")]
		public List<ExtButton> m_extButtonList = new List<ExtButton>();

		[SmartEventBinding]
		private void SomeMethod01()
		{
			Debug.Log("Some Method 01");
		}

		[SmartEventBinding]
		private void SomeMethod02()
		{
			Debug.Log("Some Method 02");
		}

		[SmartEventBinding]
		private void SomeMethod03()
		{
			Debug.Log("Some Method 03");
		}
	}
	
	public class ReordableListTest : MonoBehaviour
	{
		public List<LannoRen.Layout.ChildPanel> childPanels = new List<LannoRen.Layout.ChildPanel>();
		public List<ExtButton> buttons = new List<ExtButton>();
		public List<LannoRen.Layout.SmartExtButton> smartExtButtons = new List<LannoRen.Layout.SmartExtButton>();
		/// <summary>
		/// The body is empty, so calling it has no effect.
		/// </summary>
		[SmartEventBinding]
		void SomeMethod()
		{
			
		}
	}
}

/*
 * A top-level GUI component that, on its first Awake in play mode, calls PreAwake on every
 * IPreAwake component beneath it, inactive ones included. On Start it registers with
 * GUIController, and when disabled it unregisters. In the editor it keeps its object name fixed to
 * m_name followed by a separator line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using HierarchyWindowExtension;
using LannoRen.Layout.Internal;
using System;

namespace LannoRen.Layout
{
	/// <summary>
	/// The GUIRoot is top most parent which holds the Instance.
	/// </summary>
	[ExecuteInEditMode]
	[Icon("root.psd", typeof(GUIRoot))]
	public class GUIRoot : MonoBehaviour
	{
		[HideInInspector]
		[SerializeField]
		List<SmartExtButton> buttons=new List<SmartExtButton>();
		
		[System.NonSerialized]
		public GUIControllerInstance owner;	
		[System.NonSerialized]
		string m_name="GUI";
		[System.NonSerialized]
		private bool awakeCalled;
		protected virtual void Update()
		{
			if(!Application.isPlaying)
				if(name!=m_name+" ----------------------------------------------------------------------------------")
					name=m_name+" ----------------------------------------------------------------------------------";
		}
		protected virtual void Awake()
		{
			if(!awakeCalled&&Application.isPlaying)
			{
				var components=GetComponentsInChildren(typeof(IPreAwake), true);
				for(int i=0;i<components.Length;i++)	(components[i] as IPreAwake).PreAwake();
			}
			awakeCalled=true;

		}
		protected virtual void Start()
		{
			// If Start runs before Awake has run, Awake is called here first, so PreAwake still
			// happens before registration.
			if(!awakeCalled)		Awake();				
			owner=GUIController.Init(this);
		}
		protected virtual void OnDisable()
		{
			GUIController.UnMapGUIControllerInstance(this);
		}
	}
}

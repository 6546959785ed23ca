using UnityEngine;
using UnityEngine.UI;



	[ExecuteInEditMode()]
	public class ShowHideElement : MonoBehaviour , IAutoPreAwake, IUpdateOnPlayerInputType
	{
		/// <summary>
		/// to manual block show element
		/// </summary>
		public bool blockAnyway;
		
		public bool inicializeOnPreAwake;
		

		//to disable graphics on disabled device and keep gameObject enabled to on opening do another stuff required to start. 
		public bool hideOnlyGraphic;
	
		public bool onKeyboard;
		
		/// <summary>
		/// is this element be visible when using a pad
		/// </summary>
		public bool onPad = true;

		public bool onWheel = true;
		
		/// <summary>
		/// is this element be visible on xbox
		/// </summary>
		public bool xBoxVisible = true;
		public bool standAloneVisible = true;

		public bool useOnlyFunc;
		
		public System.Func<bool> func;


		private PlayerInputType inputTypeCache;


		//show argumnets 
		/// <summary>
		/// returns if the element is supported on current platmform 
		/// </summary>
		/// <returns></returns>
		public bool show
		{
			get
			{
				if (blockAnyway) return false;
				
				if (useOnlyFunc)
				{
					if (func != null)
					{
						return func();
					}
					
					return false;
				}

				if (!standAloneVisible) return false;
				
				switch (inputTypeCache)
				{
					case PlayerInputType.None:
						return false;
					case PlayerInputType.Keyboard:
						return onKeyboard;
					case PlayerInputType.Wheel:
						return onWheel;
					case PlayerInputType.Pad:
						return onPad;
					default:
						return false;
				}

			}
			
		}

		public void RefreshEnable()
		{
			OnEnable();
		}
		
		/// <summary>
		/// This function is called when the object becomes enabled and active.
		/// </summary>
		private void OnEnable()
		{
			if (!Application.isPlaying)
			{
				return;
			}

			if (!hideOnlyGraphic)
			{
				// Deactivating here stops this component from running until something else
				// reactivates it.
				gameObject.SetActive(show);
			}
			else if(Application.isPlaying)
			{
				gameObject.SetActive(true);
				var childGraphs = GetComponentsInChildren<Graphic>(true);
				for (int i = 0; i < childGraphs.Length; i++)
				{
					childGraphs[i].enabled = show;
				}
			}
		
		}

		#region IPreAwake implementation

		public void AutoPreAwake()
		{

			if (inicializeOnPreAwake)
			{
				OnEnable();
			}

		}

		#endregion

		#region IUpdateInputType implementation

		public void UpdateOnPlayerInputTypeChanged(PlayerInputType inputType)
		{
			inputTypeCache = inputType;
			OnEnable();
		}

		#endregion
	}

/*
 * Combines every UiTween on the same object into one transform, layout, alpha and material state
 * on each GlobalTimer.later_update tick. SetDirty first reads and merges all tween offsets. It
 * then passes them with the RectTransform's current position, rotation and scale through change
 * checkers and writes the results back. Next it sets LayoutElement preferred sizes and pushes
 * alpha to the CanvasGroup and CanvasRenderer. As a mesh and material modifier, it also lets each
 * tween's effects rewrite vertices and builds a per-object material copy with tween-driven shader
 * floats.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LannoRen.AiTweens
{
	/// <summary>
	/// This is a very very basic separation of the RectTransform transform from others.
	/// The whole point is changing the anchor data triggers useless layout rebuild.
	/// Still not getting my head around the problem but it reads/writes RectTransform every time there's forced change made by user.
	/// There's obviously lot to be done to improve the code.
	/// To make my life easier, all the modification made by tweens are not recorded.
	/// </summary>
	[ExecuteInEditMode]
	public class UIOrgin : UIBehaviour, ISetDirty, IMeshModifier, IMaterialModifier
	{
		/// <summary>
		/// These are base alpha factors that the tween alpha products are multiplied into. The
		/// recursion factor ends on the CanvasGroup, which also fades children; the other ends on
		/// this object's CanvasRenderer only.
		/// </summary>
		public float orgin_recursion_alpha=1;
		public float orgin_norecursion_alpha=1;
		[System.NonSerialized]
		private List<UiTween> m_UiTweens=new List<UiTween>(20);

		private bool blockOrginSerialization;
		
		public float total_offset_recursion_alpha=1;
		/// <summary>
		/// ReadInputs resets both totals to 1 before multiplying in each tween.
		/// </summary>
		public float total_offset_norecursion_alpha;
		public enum Direction
		{
			TOP,
			BOTTOM,
			LEFT,
			RIGHT
		}
		public enum Type
		{
			None,
			Image,
			Font
		}
		public Direction direction;
		public Type type;

		void WriteToOrgin()
		{
		}
		void ReadFromOrgin()
		{
		}
		void OnTransformChildrenChanged()
		{
			// Marks the cached tween list stale, so at runtime the next read of UiTweens rescans
			// the components.
			m_UiTweensInicialized=false;
		}
		[System.NonSerialized]
		private bool m_UiTweensInicialized;
		/// <summary>
		/// In the editor the list is rebuilt on every read; in play mode it is rebuilt only after
		/// being marked stale. A rebuild also refreshes useLayoutTween and useMaterialTween, which
		/// DoLayout and SetDirty check before they scan tweens.
		/// </summary>
		List<UiTween> UiTweens
		{
			get
			{
				if(m_UiTweens==null)
				{
					m_UiTweens=new List<UiTween>(20);
					m_UiTweensInicialized=false;
				}
				if(!Application.isPlaying||!m_UiTweensInicialized||m_UiTweens==null)
				{
					m_UiTweens.Clear();
					// GetComponents searches only this GameObject, so tweens on children are not
					// included.
					var uit=GetComponents<UiTween>();
					bool layoutTweensUse=false;
					bool materialTweenUse=false;
					foreach(var tween in uit){
						layoutTweensUse|=tween.layoutTween.use;
					}
					foreach(var another in uit){
						materialTweenUse|=another.materialTween.use;
					}
					useMaterialTween=materialTweenUse;
					useLayoutTween=layoutTweensUse;
					m_UiTweens.AddRange(uit);
					m_UiTweensInicialized=true;
				}
				return m_UiTweens;
			}
		}
		/// <summary>
		/// Positions and rotations add across tweens, while scale and both alphas multiply; for
		/// example, two tweens with scales 0.5 and 2 give 1. Scale starts at 1 and position and
		/// rotation at zero, so with no tweens the offsets are identity.
		/// </summary>
		void ReadInputs()
		{
			Vector3 offsetPosition=Vector3.zero;
			float offsetRotation=0;
			float offsetScale=1;

			total_offset_norecursion_alpha=1;
			total_offset_recursion_alpha=1;
			for(int i=0;i<UiTweens.Count;i++)
			{
				offsetPosition+=UiTweens[i].basicTween.offseted_position;
				offsetRotation+=UiTweens[i].basicTween.offseted_rotation;
				offsetScale*=UiTweens[i].basicTween.offseted_scale;
				total_offset_recursion_alpha*=UiTweens[i].basicTween.offseted_recursion_alpha;
				total_offset_norecursion_alpha*=UiTweens[i].basicTween.offseted_norecursion_alpha;
			}
			
			// The checkers receive only the merged offsets here; DoTransformation later combines
			// them with the RectTransform's own values.
			scaleChecker.ReadNewOffset(offsetScale);
			rotationChecker.ReadNewOffset(offsetRotation);
			positionChecker.ReadNewOffset(offsetPosition);
		}
		/// <summary>
		/// Scale's checker starts at 1 and rotation's at 0, matching the identity values that
		/// ReadInputs starts from.
		/// </summary>
		[SerializeField]
		ChangeChecker_Float scaleChecker=new ChangeChecker_Float(1,true);
		[SerializeField]
		ChangeChecker_Float rotationChecker=new ChangeChecker_Float(0,false);
		[SerializeField]
		ChangeChecker_Vector2 positionChecker=new ChangeChecker_Vector2();
		
		public float total_offseted_recursion_alpha
		{
			get{return total_offset_recursion_alpha*orgin_recursion_alpha;}
		}
		public float total_offseted_norecursion_alpha
		{
			get{return total_offset_norecursion_alpha*orgin_norecursion_alpha;}
		}
		RectTransform m_rect;
		RectTransform rect
		{get{return m_rect=m_rect==null?GetComponent<RectTransform>():m_rect;}}
		[System.NonSerialized]
		Graphic m_Graphic;
		[System.NonSerialized]
		bool m_GraphicInicialized;
		protected  Graphic graphic
		{
			get
			{
				// Outside play mode the component is looked up on every read, so editor changes
				// are picked up; at runtime it is looked up only once.
				if(!Application.isPlaying||!m_GraphicInicialized)
				{
					m_Graphic=GetComponent<Graphic>();
					m_GraphicInicialized=true;
				}
				return m_Graphic;
			}
		}
		[System.NonSerialized]
		CanvasGroup m_canvasGroup;
		[System.NonSerialized]
		bool  m_canvasGroupInicialized;
		public CanvasGroup canvasGroup
		{
			get
			{
				if(!Application.isPlaying||!m_canvasGroupInicialized)
				{
					m_canvasGroup=GetComponent<CanvasGroup>();
					// When no CanvasGroup exists one is added and hidden in the Inspector, so
					// reading this property can change the object.
					if(m_canvasGroup==null)
					{
						m_canvasGroup=gameObject.AddComponent<CanvasGroup>();
						m_canvasGroup.hideFlags=HideFlags.HideInInspector;
					}
					m_canvasGroupInicialized=true;
				}
				return m_canvasGroup;
			}
		}
		[System.NonSerialized]
		LayoutElement m_layoutElement;
		[System.NonSerialized]
		bool  m_layoutElementInicialized;
		public LayoutElement layoutElement
		{
			get
			{
				if(!Application.isPlaying||!m_layoutElementInicialized)
				{
					m_layoutElement=GetComponent<LayoutElement>();
					m_layoutElementInicialized=true;
				}
				return m_layoutElement;
			}
		}
		[System.NonSerialized]
		CanvasRenderer m_canvasRenderer;
		[System.NonSerialized]
		bool  m_canvasRendererInicialized;
		public CanvasRenderer canvasRenderer
		{
			get
			{
				if(!Application.isPlaying||!m_canvasRendererInicialized)
				{
					m_canvasRenderer=GetComponent<CanvasRenderer>();
					if(m_canvasRenderer==null)
					{
						m_canvasRenderer=gameObject.AddComponent<CanvasRenderer>();
						m_canvasRenderer.hideFlags=HideFlags.HideInInspector;
					}
					m_canvasRendererInicialized=true;
				}
				return m_canvasRenderer;
			}
		}
		[System.NonSerialized]
		private bool m_editMode;
		public bool editMode
		{
			get{return m_editMode;}
			set
			{
				// Only a change of state calls ReadFromOrgin or WriteToOrgin; setting the same
				// value again does nothing.
				if(!m_editMode&&value)
				{
					m_editMode=true;
					ReadFromOrgin();
				}else
				if(m_editMode&&!value)
				{
					m_editMode=false;
					WriteToOrgin();
				}
			}
		}
		bool isLayoutElement;
		public bool disableTranslate;
		void CheckIfLayoutIgnorer()
		{
			// The result is passed to the position checker on every DoTransformation call.
			isLayoutElement=Utilities.CheckIfLayoutElement(transform);	
		}
		public float orginScale
		{
			get{return scaleChecker.ReadOrgin();}
		}
		public float orginRotation
		{
			get{return rotationChecker.ReadOrgin();}
		}
		public Vector2 orginPosition
		{
			get{return positionChecker.ReadOrgin();}
		}

		/// <summary>
		/// Each channel follows the same order. It reports the current RectTransform value to the
		/// checker, applies the checker's new value, then records what Unity actually stored.
		/// Reading back after writing keeps the checker in step with normalised values, such as
		/// Euler angles returned in the range 0 to 360.
		/// </summary>
		void DoTransformation()
		{
			if(!disableTranslate)
			{
				positionChecker.CheckExternChange(rect.anchoredPosition, isLayoutElement, editMode);
				rect.anchoredPosition=positionChecker.GetNew();
				positionChecker.WriteNew(rect.anchoredPosition);
			}
			
			rotationChecker.CheckExternChange(rect.localEulerAngles.z, editMode);
			rect.localEulerAngles=new Vector3(rect.localEulerAngles.x, rect.localEulerAngles.y, rotationChecker.GetNew());
			rotationChecker.WriteNew(rect.localEulerAngles.z);

			// Only the x axis of scale is reported to the checker and read back.
			scaleChecker.CheckExternChange(rect.localScale.x, editMode);
			rect.localScale=scaleChecker.GetNewVec3();
			scaleChecker.WriteNew(rect.localScale.x);
		}
		void DoLayout()
		{
			// Only tweens with layoutTween.use contribute; for example, tweens at (100,50) and
			// (20,10) give a preferred size of 120 by 60.
			if(useLayoutTween&&layoutElement!=null)
			{
				Vector2 sum=Vector2.zero;
				foreach(UiTween uiTween in UiTweens){
					if(uiTween.layoutTween.use)
						sum+=uiTween.layoutTween.evaluatedValue;
				}
				layoutElement.preferredWidth=sum.x;
				layoutElement.preferredHeight=sum.y;
			}
		}

		protected override void OnDestroy()
		{
			ReleaseModifiedMaterial();
			base.OnDestroy();
		}
		private void ReleaseModifiedMaterial()
		{
			if(m_ModifiedMaterial==null)
				return;
			// In play mode Destroy defers removal. In the editor DestroyImmediate is used, because
			// Destroy cannot be used outside play mode.
			if(Application.isPlaying)
				Destroy(m_ModifiedMaterial);
			else
				DestroyImmediate(m_ModifiedMaterial);
			m_ModifiedMaterial=null;
		}
		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();
			// Reapplies the transform pass whenever the rect's size changes, outside the regular
			// SetDirty tick.
			DoTransformation();
		}
		bool useLayoutTween;
		/// <summary>
		/// Counts Update calls since the last OnEnable; while it is below 3, SetDirty forces a full
		/// graphic rebuild.
		/// </summary>
		private int modifyMark=0;
		bool useMaterialTween;
		public void SetDirty()
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// call that arrives through the timer event after destruction stops here.
			if(this==null)
				return;
			ReadInputs();
			DoTransformation();
			DoLayout();
			
			if(canvasGroup!=null)
			{
				canvasGroup.alpha=total_offseted_recursion_alpha;
			}
			if(canvasRenderer!=null)
				canvasRenderer.SetAlpha(total_offseted_norecursion_alpha);
			
			if(graphic!=null)
			{
				graphic.SetVerticesDirty();
				var materialDirtyFound=false;
				// Compares each used material tween's value with its value from the previous call,
				// indexed by position among the used tweens only. The material is then rebuilt
				// only when some value actually changed.
				if(useMaterialTween){
					int i=0;
					float temp=0;
					foreach(UiTween uiTween in m_UiTweens){
						if(uiTween.materialTween.use){
							temp=uiTween.materialTween.evaluatedValue;
							//dirty is not proper with floats, you get different values thats reason is another loop above.
							if(temp!=materialDirts[i])
								materialDirtyFound=true;
							materialDirts[i]=temp;
							i++;
						}
					}
				}
				// For the first frames after enabling, everything is marked dirty; after that,
				// only a changed material value triggers a material rebuild. Vertices are marked
				// dirty on every call.
				if(modifyMark<3){
					graphic.SetAllDirty();
					graphic.SetMaterialDirty();
				}
				else if(materialDirtyFound)
				{
					graphic.SetMaterialDirty();
				}
			}
		}
		/// <summary>
		/// Holds the last evaluated value of each used material tween, one slot per tween in order,
		/// for up to 64 tweens.
		/// </summary>
		float[] materialDirts=new float[64];
		void RuntimeCollectProperties()
		{
			// Clearing the field first makes UiTweens allocate a fresh list and rescan, so the
			// tween flags are refreshed on every enable.
			m_UiTweens=null;
			m_UiTweens=UiTweens;
			if(!Application.isPlaying)
			{
				if(canvasGroup!=null)
					canvasGroup.hideFlags=HideFlags.HideInInspector;
				if(m_canvasRenderer!=null)
					m_canvasRenderer.hideFlags=HideFlags.HideInInspector;
			}

			//Fallback for addive material project
			if(graphic!=null&&graphic.material==null)
			{
				if(graphic is Text)
					graphic.material=GlobalAssets.UIStatic.material_FontAdditive;
				else
					graphic.material=GlobalAssets.UIStatic.material_Additive;
			}
		}
		public void MarkCopy()
		{
			scaleChecker.MarkDuplication();
			rotationChecker.MarkDuplication();
			positionChecker.MarkDuplication();
		}
		protected override void Awake()
		{
			base.Awake();
			CheckIfLayoutIgnorer();//should be done already, but just to make sure 
			
			// Fills every slot with the same constant before SetDirty makes its first comparison.
			for(int i=0;i<materialDirts.Length;i++)
				materialDirts[i]=-1001.12384f;
			// Image takes priority when both components exist; when neither exists, type keeps its
			// serialized value.
			if(GetComponent<Image>()!=null)
				type=Type.Image;
			else
			if(GetComponent<Text>()!=null)
				type=Type.Font;
		}
		protected override void OnEnable()
		{
			base.OnEnable();
			RuntimeCollectProperties();
			modifyMark=0;
			// Removing the handler before adding it keeps a single subscription even if OnEnable
			// runs twice without an OnDisable in between.
			GlobalTimer.later_update-=SetDirty;
			GlobalTimer.later_update+=SetDirty;

		}
		protected override void OnDisable()
		{
			if(graphic!=null)
			{
				// ModifyMesh returns early while the component is inactive, so marking vertices
				// dirty rebuilds the mesh without this modifier's effects.
				graphic.SetVerticesDirty();
			}
			base.OnDisable();
			GlobalTimer.later_update-=SetDirty;
			
		}
		void Update()
		{
			modifyMark++;
		}

		#region IMeshModifier implementation
		List<UIVertex> vertexOutput=new List<UIVertex>();
		public virtual void ModifyMesh(Mesh mesh)
		{
			using (var vertexHelper = new VertexHelper(mesh))
			{
				ModifyMesh(vertexHelper);
				vertexHelper.FillMesh(mesh);
			}
		}
		public virtual void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			// Vertices are expanded into a triangle stream, and each tween's effects edit them in
			// list order using that tween's progress. The edited stream replaces the original
			// geometry, and the shared buffer is then cleared for the next call.
			vh.GetUIVertexStream(vertexOutput);
			foreach(UiTween uit in UiTweens)
			{
				uit.effects.ApplyEffect(vertexOutput, uit.uniformValue);
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(vertexOutput);

			vertexOutput.Clear();

		}
		private float seed = -5f;
		[System.NonSerialized]
		private Material m_ModifiedMaterial;
		#endregion

		/// <summary>
		/// Unity calls this when the Graphic rebuilds its material. Each call destroys the previous
		/// copy and makes a new one from baseMaterial, so this object holds at most one copy at a
		/// time.
		/// </summary>
		public Material GetModifiedMaterial(Material baseMaterial)
		{

			// The seed is drawn once per instance on first use and then reused, so every rebuilt
			// copy gets the same _Seed.
			if(seed == -5f)
			{
				seed = UnityEngine.Random.value; // also can add time.
			}
			ReleaseModifiedMaterial();
			Material m = new Material(baseMaterial);
			m_ModifiedMaterial=m;
			m.SetFloat("_Seed", seed);
			

			// For images, the TOP keyword is turned off and the keyword named after direction is
			// turned on; with direction TOP, this leaves TOP enabled.
			if(type==Type.Image){
				m.DisableKeyword(Direction.TOP.ToString());
				m.EnableKeyword(direction.ToString());
			}
			Dictionary<string,float> materialFactors=new Dictionary<string,float>();
			foreach(string k in materialFactors.Keys)
			{
				materialFactors[k]=1;
			}
			
			// Tweens that share a property name multiply together; for example, two tweens on
			// _TweenInput_01 evaluating to 0.5 and 0.8 set it to 0.4. Properties that no used
			// tween targets keep their values from baseMaterial.
			foreach(UiTween uiTween in UiTweens){
				if(uiTween.materialTween.use)
				{
					string name=uiTween.materialTween.propertyName;
					if(!materialFactors.ContainsKey(name))
						materialFactors.Add(name, 1);
					materialFactors[name]*=uiTween.materialTween.evaluatedValue;
				}
			}
			foreach(string k in materialFactors.Keys)
			{
				m.SetFloat(k, materialFactors[k]);
			}
			return m;
		}
	}
}

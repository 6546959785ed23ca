/*
 * Draws one quad over its rect and samples only the part of the sprite texture that lies under the
 * rect, measured inside the parent rect. A time value starts at 0.5 on enable and eases toward 1
 * every frame, shrinking the sampled range around the texture centre at first and widening it to
 * the full mapping. Each frame marks the vertices dirty so the mesh is rebuilt with the current
 * scale. An override sprite replaces the normal sprite while set.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


namespace LannoRen.Layout
{
	/// <summary>
	/// Simple display of an Image.
	/// </summary>

	public class ImageUVTransfer : MaskableGraphic
	{
		
		protected ImageUVTransfer()
		{
			useLegacyMeshGeneration = false;
		}
		
		[FormerlySerializedAs("m_Frame")]
		[SerializeField]
		private Sprite m_Sprite;
		
		[NonSerialized]
		private Sprite m_OverrideSprite;
		
		protected static Material s_ETC1DefaultUI = null;
		#region Properties
		
		/// <summary>
		/// Image that's used to render this image.
		/// </summary>
		
		public Sprite sprite
		{
			get { return m_Sprite; }
			set	
			{
				if (SetPropertyUtility.SetClass(ref m_Sprite, value))
					SetAllDirty();
			}
		}
		
		/// <summary>
		/// Image that's used to render this image in the UI.
		/// </summary>
		
		public Sprite overrideSprite
		{
			get { return activeSprite; }
			set
			{
				if (SetPropertyUtility.SetClass(ref m_OverrideSprite, value))
					SetAllDirty();
			}
		}
		
		/// <summary>
		/// The override sprite wins whenever it is set.
		/// </summary>
		private Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } }
		
		/// <summary>
		/// Default material used to draw UI elements if no explicit material was specified.
		/// </summary>
		
		static public Material defaultETC1GraphicMaterial
		{
			get
			{
				if (s_ETC1DefaultUI == null)
					s_ETC1DefaultUI = Canvas.GetETC1SupportedCanvasMaterial();
				return s_ETC1DefaultUI;
			}
		}
		
		/// <summary>
		/// Without a sprite, falls back to the material's texture and then to the white texture.
		/// </summary>
		public override Texture mainTexture
		{
			get
			{
				if (activeSprite == null)
				{
					if (material != null && material.mainTexture != null)
					{
						return material.mainTexture;
					}
					return s_WhiteTexture;
				}
				
				return activeSprite.texture;
			}
		}
		
		/// <summary>
		/// Image's dynamic material.
		/// </summary>
		public override Material material
		{
			// An explicit material wins; otherwise a sprite with an alpha-split texture gets the
			// ETC1 material, and everything else the default.
			get
			{
				if (m_Material != null)
					return m_Material;
				
				if (activeSprite && activeSprite.associatedAlphaSplitTexture != null)
					return defaultETC1GraphicMaterial;
				
				return defaultMaterial;
			}
			
			set
			{
				base.material = value;
			}
		}
		
		#endregion
		
		private Vector4 ComputeDrawingDimensions()
		{
	
			Vector4 drawingDimensions = new Vector4(0,0,0,0);

	    	var rect = GetPixelAdjustedRect();
        	drawingDimensions = new Vector4(rect.x, rect.y, rect.x + rect.width, rect.y + rect.height);
	

			return drawingDimensions;
		}

		/// <summary>
		/// Maps the rect's edges, taken relative to the parent's pivot, into a 0 to 1 span of the
		/// parent, with that pivot at 0.5. Example: parent width 200, rect width 50, pivot 0.5,
		/// localPosition.x 0 gives pivotWidth 25, so UV.x is 0.375 and UV.z is 0.625. Then it
		/// scales around 0.5 by time: at 0.5 these become 0.4375 and 0.5625.
		/// </summary>
		private Vector4 ComputeUV()
		{
			RectTransform canv = rectTransform.transform.parent.GetComponent<RectTransform>();
			RectTransform rect = rectTransform;

					float pivotWidth = rect.pivot.x* rect.rect.width;
					float pivotHeight = rect.pivot.y* rect.rect.height;
					Vector4 UV = new Vector4();
					
					UV.x = (0.5f + (-pivotWidth+ rect.localPosition.x) /canv.rect.width);
					UV.y =  (0.5f + (-pivotHeight+rect.localPosition.y)/canv.rect.height);
					UV.z =  (0.5f + ( -pivotWidth+ rect.localPosition.x+rect.rect.width) /canv.rect.width);
					UV.w = (0.5f + (-pivotHeight+rect.localPosition.y+rect.rect.height) /canv.rect.height);
					
			float addPart=1;
			addPart = Mathf.Clamp01(time);
			UV = (UV- Vector4.one*0.5f)*addPart+Vector4.one*0.5f;
			return UV;
		}
		
		/// <summary>
		/// Four vertices at the rect corners carry the matching UV corners, and two triangles cover
		/// the quad.
		/// </summary>
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			Color32 color32 = color;

			Vector4 ForMesh = ComputeDrawingDimensions();
			Vector4 UV;
			UV = ComputeUV();

			toFill.Clear();
			
			const UInt16 V00 = 0;
			const UInt16 V10 = 1;
			const UInt16 V11 = 2;
			const UInt16 V01 = 3;

			toFill.AddVert(new Vector3(ForMesh.x, ForMesh.y), color32, new Vector2(UV.x,UV.y));
			toFill.AddVert(new Vector3(ForMesh.x, ForMesh.w), color32, new Vector2(UV.x,UV.w));

			toFill.AddVert(new Vector3(ForMesh.z, ForMesh.w), color32, new Vector2(UV.z,UV.w));
			toFill.AddVert(new Vector3(ForMesh.z, ForMesh.y), color32, new Vector2(UV.z,UV.y));

			toFill.AddTriangle(V00, V10, V11);
			toFill.AddTriangle(V11, V01, V00);
		}
		
		protected override void OnEnable() {
			base.OnEnable();
			// Every enable restarts the animation at half scale.
			time = 0.5f;
		}

		float time;
		/// <summary>
		/// Moves time a fraction of the way to 1 each frame using real time, so it slows as it
		/// nears 1, and rebuilds the mesh every frame.
		/// </summary>
		void Update () {
			time = Mathf.Lerp(time, 1f, GlobalTimer.realDeltaTime*5);
			SetVerticesDirty();
		}
	}
}

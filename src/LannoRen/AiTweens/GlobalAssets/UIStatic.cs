/*
 * Lazily creates shared materials from five named UI shaders and caches each one in a static
 * field. After the first read, every caller gets the same instance. Each getter follows one
 * pattern: build a material only while its cache is null, store it, then return it.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace LannoRen.AiTweens.GlobalAssets
{
	/// <summary>
	/// Only access to some specific standart shaders
	/// </summary>
	public static class UIStatic
	{
		/// <summary>
		/// These caches are static, so they outlive any single scene object and are shared by every
		/// UIOrgin that falls back to these materials.
		/// </summary>
		static Material m_material_FontAdditive;
		static Material m_material_FontAdditiveChunky=null;
		public static Material material_FontAdditiveChunky
		{
			get{
				// Unity's overloaded null check also treats a destroyed cached material as null,
				// so a new material is built in its place.
				Material mat=m_material_FontAdditiveChunky==null?new Material(Shader.Find("Ai Ui/Font/Additive/Chunky")):m_material_FontAdditiveChunky;
				m_material_FontAdditiveChunky=mat;
				return mat;
			}
		}
		public static Material material_FontAdditive
		{
			get{
				Material mat=m_material_FontAdditive==null?new Material(Shader.Find("Ai Ui/Font/Additive/Simple")):m_material_FontAdditive;
				m_material_FontAdditive=mat;
				return mat;
			}
		}
		static Material m_material_Desaturate;
		public static Material material_Desaturate
		{
			get{
				Material mat=m_material_Desaturate==null?new Material(Shader.Find("Ai Ui/Layout/GrayScale")):m_material_Desaturate;
				m_material_Desaturate=mat;
				return mat;
			}
		}
		static Material m_material_defaultUIAdditive;
		public static Material material_Additive
		{
			get{
				Material mat=m_material_defaultUIAdditive==null?new Material(Shader.Find("Ai Ui/Layout/Additive/Simple")):m_material_defaultUIAdditive;
				m_material_defaultUIAdditive=mat;
				return mat;
			}
		}
		
		static Material m_material_defaultUIChunky;
		public static Material material_AdditiveChunky
		{
			get{
				Material mat=m_material_defaultUIChunky==null?new Material(Shader.Find("Ai Ui/Layout/Additive/Chunky")):m_material_defaultUIChunky;
				m_material_defaultUIChunky=mat;
				return mat;
			}
		}


	}
}

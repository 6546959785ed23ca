/*
 * A tween component that, whenever the base Tween calls UpdateTweenResponse, copies its progress
 * into its basic, material and layout parts for UIOrgin on the same object to read. The effects
 * part gets no copy; UIOrgin passes it the progress directly.
 */
using UnityEngine;
using HierarchyWindowExtension;
namespace LannoRen.AiTweens
{ 
	[ExecuteInEditMode]
	[RequireComponent (typeof(UIOrgin))]
	[Icon("tween.psd", typeof(UiTween), 10)]
	public class UiTween : Tween
	{
		public BasicTween basicTween=new BasicTween();
		
		public LannoRen.AiEffects.EffectMixerOptions effects=new LannoRen.AiEffects.EffectMixerOptions();

		public MaterialTween materialTween=new MaterialTween();
		
		public LayoutTween layoutTween=new LayoutTween();
		
		protected override void UpdateTweenResponse()
		{

			basicTween.uniformValue=uniformValue;
			materialTween.uniformValue=uniformValue;
			layoutTween.uniformValue=uniformValue;
		}
	}
}

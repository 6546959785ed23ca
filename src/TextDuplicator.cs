/*
 * A Text that mirrors another Text. Assigning target copies the basic text settings and the world
 * position once; after that, each Update keeps only the position in step. The static Copy also
 * works on any pair of Text components.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class TextDuplicator : Text
{

	/// <summary>
	/// Copy only basic parameters.
	/// </summary>
	public static void Copy(Text source, Text target, bool setDirt=true)
	{
		
		target.alignByGeometry=source.alignByGeometry;
		target.alignment=source.alignment;
		target.font=source.font;
		target.fontSize=source.fontSize;
		target.resizeTextForBestFit=source.resizeTextForBestFit;
		target.resizeTextMaxSize=source.resizeTextMaxSize;
		target.resizeTextMinSize=source.resizeTextMinSize;
		target.text=source.text;
		target.lineSpacing=source.lineSpacing;
		target.horizontalOverflow=source.horizontalOverflow;
		target.verticalOverflow=source.verticalOverflow;
		target.fontStyle=source.fontStyle;
		// setDirt lets a caller skip the rebuild request; the instance Copy uses the default and
		// then marks itself dirty again.
		if(setDirt)
			target.SetAllDirty();
	}
	[SerializeField] Text m_Target;
	#region overide some graphic funkctions
	public Text target
	{
		set{m_Target=value;
			Copy();
		}
		get{return m_Target;}
	}
	void Copy()
	{
		if(this!=null&&m_Target!=null)
		{
			// position is in world space, so the copy lands on the target even under a different
			// parent.
			rectTransform.position=m_Target.rectTransform.position;
			Copy(m_Target,this);
			SetAllDirty();
		}
	}
	#endregion
	
	void Update()
	{
		if(this!=null&&m_Target!=null){
			if(rectTransform.position!=m_Target.rectTransform.position)
				rectTransform.position=m_Target.rectTransform.position;
		}
	}
}

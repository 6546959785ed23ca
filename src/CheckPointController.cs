/*
 * Fades and tints a checkpoint's child meshes through each material's _TintColor: Awake gathers
 * the renderers and applies cyan, while callers set transparency from a distance ratio or replace
 * the whole colour. Alpha and colour are handled apart, so a colour reset keeps each mesh's
 * current transparency.
 */
using UnityEngine;

public class CheckPointController : MonoBehaviour
{
    private MeshRenderer[] _renderers;
    public float AlphaValue = 1f;    
    public Color ActiveColor = Color.cyan;

    public void Init()
    {
        _renderers = GetComponentsInChildren<MeshRenderer>();
        ActiveColor = Color.cyan;
        ResetColor();
    }
    void Awake()
    {
        Init();
    }

    void Update()
    {

    }
    public void UpdateDistanceRatio(float ratio)
    {
        // The ratio is clamped to 0..1, so 1.4 gives full opacity and -0.2 none; Hide passes 0.
        AlphaValue = Mathf.Clamp01(ratio);
        UpdateColorAlpha();
    }
    public void UpdateColorAlpha()
    {
        Color col = Color.black;
        foreach (MeshRenderer rend in _renderers)
        {
            col = rend.material.GetColor("_TintColor");
            col.a = AlphaValue;
            rend.material.SetColor("_TintColor", col);
        }
    }

    public void SetColor(Color color)
    {
        foreach (MeshRenderer rend in _renderers)
        {
            // Unlike ResetColor, this also replaces each mesh's alpha with the given colour's
            // alpha.
            rend.material.SetColor("_TintColor", color);
        }
    }

    public void ResetColor()
    {
        Color color = ActiveColor;
        foreach (MeshRenderer rend in _renderers)
        {
            color.a = rend.material.GetColor("_TintColor").a;
            rend.material.SetColor("_TintColor", color);
        }
    }

    public void Hide()
    {
        UpdateDistanceRatio(0);
    }
}

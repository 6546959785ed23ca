/*
 * Fills a localized text with a hint: a random entry from HintsText when the panel activates, or
 * the first entry on request.
 */
using UnityEngine;
using System.Collections.Generic;
using LannoRen.Functionality;
using AILocalization;

public class HintsPanel : PlayerPanel, ITranslate
{
    public LocalizationRoot localizationRoot;
    [SerializeField]
    private LocalizedText m_HintText;
    public List<string> HintsText;

    protected override void OnActivate(bool instant = true)
    {
        base.OnActivate(instant);
        string res = HintsText[UnityEngine.Random.Range(0, HintsText.Count)];
        Translate(res);
    }
    public void ShowAddMorePlayerHint()
    {
        string res = HintsText[0];
        Translate(res);
    }
    void Translate(string text)
    {
        // Keys are lowercased before lookup, and the translated result is recapitalized
        // afterwards.
        m_HintText.text = localizationRoot.Translate(text.ToLower());
        m_HintText.ReCapitalization();
    }
    /// <summary>
    /// Empty ITranslate hook; the hint text changes only through the private Translate.
    /// </summary>
    public void Translate(LocalizationController root)
    {
    }
}

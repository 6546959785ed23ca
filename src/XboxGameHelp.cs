using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gameplay;

public class XboxGameHelp : MonoBehaviour
{
    string gameHelpSectionId = string.Empty;
    Dictionary<string, string> sectionIdsAndArticles = new Dictionary<string, string>();

    private void OnEnable()
    {
        LannoRen.Layout.Panel.OnPanelActivated += OnPanelActivated;
        LannoRen.Layout.Panel.OnPanelDeactivated += OnPanelDeactivated;
    }

    private void OnDisable()
    {
        LannoRen.Layout.Panel.OnPanelActivated -= OnPanelActivated;
        LannoRen.Layout.Panel.OnPanelDeactivated -= OnPanelDeactivated;
    }

    void OnPanelDeactivated(LannoRen.Layout.Panel panel)
    {
    }

    void OnPanelActivated(LannoRen.Layout.Panel panel)
    {
        SetSectionId(panel.alias);
    }

    // Start is called before the first frame update
    void Start()
    {
        InitializeArticlesMap();       
    }

    public void SetSectionId(string newSectionId)
    {
        // Ignores empty aliases, so a panel with no alias keeps the previous section's help.
        if (newSectionId.Length > 0)
        {
            gameHelpSectionId = newSectionId;
        }
    }

    void InitializeArticlesMap()
    {
        // The empty key covers the state before any panel has been shown; Add throws on a
        // duplicate key, so this must run only once.
        sectionIdsAndArticles.Add(string.Empty, "TOC");
        sectionIdsAndArticles.Add("main menu", "TOC");
        sectionIdsAndArticles.Add("suspension", "suspension");
        // The key spelling must match the panel alias exactly, or lookups fall back to TOC.
        sectionIdsAndArticles.Add("performace", "performance");
        sectionIdsAndArticles.Add("camber", "camber");
        sectionIdsAndArticles.Add("rimsdiameter", "rimsdiameter");
        sectionIdsAndArticles.Add("tirediameter", "tirediameter");
        // This section deliberately maps to a differently named article.
        sectionIdsAndArticles.Add("tirewidth", "offset");
        sectionIdsAndArticles.Add("height", "height");
        sectionIdsAndArticles.Add("carspecs", "carspecs");
        sectionIdsAndArticles.Add("gearratios", "gearratios");
        sectionIdsAndArticles.Add("differentialratio", "differentialratio");
        sectionIdsAndArticles.Add("steeringangle", "steeringangle");
        sectionIdsAndArticles.Add("reputation", "reputation");
        sectionIdsAndArticles.Add("circuitdrift", "circuitdrift");
        sectionIdsAndArticles.Add("tracks", "tracks");
        sectionIdsAndArticles.Add("freestyle", "freestyle");
        sectionIdsAndArticles.Add("garage", "garage");
        sectionIdsAndArticles.Add("leaderboards", "leaderboards");
        sectionIdsAndArticles.Add("friends", "friends");
        sectionIdsAndArticles.Add("ghostsingleplayer", "ghostsingleplayer");
        sectionIdsAndArticles.Add("ghostmultiplayer", "ghostmultiplayer");
        sectionIdsAndArticles.Add("splitscreen", "splitscreen");
        sectionIdsAndArticles.Add("gameplay", "gameplay");
        sectionIdsAndArticles.Add("play lobby panel", "gameplay");
    }

    public string GetArticleIdFromSectionId(string sectionId)
    {
        string sampleArticleId = "TOC";

        // TryGetValue overwrites the default with null on a miss, so the explicit "TOC" return
        // below is required.
        if (sectionIdsAndArticles.TryGetValue(sectionId, out sampleArticleId))
        {
            return sampleArticleId;
        }
        return "TOC";
    }

    //We retrieve the selected panel here to display the appropriate help section
    public string GetGameHelpSectionId()
    {
        return gameHelpSectionId;
    }

    void SendCurrentSectionId()
    {
        string sectionId = GetGameHelpSectionId();

        string articleId = GetArticleIdFromSectionId(sectionId);

        SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.SendSectionId(articleId);
    }

    //We want to display a game help article depending on which menu we are currently
    public void ShowGameHelp()
    {
        StartCoroutine(ShowHelp());
    }

    //This was tested once, and XGameHelpUI will mute the game but not display the required options for USER feedback (tot show signout, etc. etc.)
    //So we make the game show our own GameHelp panel or the standard XboxGameHelp with our article Ids with the help of XboxConsoleUtils
    public IEnumerator ShowHelp()
    {
        SendCurrentSectionId();
        // The one second wait comes between sending the article id and opening help.
        yield return new WaitForSeconds(1);
        if (GameplayController.inGamePlay)
        {
            GameplayController.mainPlayer.playerUI.ExternPause();
        }

        // Help always opens for the first player's profile, whichever controller asked.
        Singleton<XboxConsoleUtils>.Instance.ShowHelp((int)GameplayController.players[0].profile.ID); 
    }
}

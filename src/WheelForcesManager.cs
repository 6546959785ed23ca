/*
 * Edits force-feedback equations kept in six UTF-16 text files, Forces0.txt to Forces5.txt, by
 * showing them in a fixed pool of WheelForce child slots. The native library loads the selected
 * file and reports the count. The same file is then read here and split on ']', and the first
 * count segments fill the first slots. Adding, cloning and removing only show or hide slots, then
 * destroy every native force and hide the start buttons. SaveDataToFile writes the visible
 * equations back, reloads the file natively and downloads the forces, so the start buttons
 * reappear.
 */
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WheelForcesManager : MonoBehaviour
{
    /// <summary>
    /// Maps example names from Examples.txt to their equation text. "Empty" maps to an empty
    /// string, so choosing it adds a blank slot.
    /// </summary>
    private Dictionary<string, string> ExamplesData = new Dictionary<string, string>();
    private readonly string FL_NO_ERROR = "<color=green>NO ERROR FOUND</color>";
    private readonly string FILE_NOT_FOUND = "<color=red>FILE NOT FOUND</color>";
    private readonly string NO_DATA_IN_FILE = "<color=red>NO DATA IN FILE</color>";
    private readonly string FILE_OPEN_ERROR = "<color=red>FILE OPEN ERROR</color>";
    private readonly string MISSING_COLON_ERROR = "<color=red>MISSING COLON ERROR</color>";
    private readonly string ERROR_MASK = "<color=red>ERROR MASK</color>";
    private readonly string NO_FORCES_FOUND = "<color=red>NO FORCES FOUND</color>";

    public Text SelectedForceEquation;

    [Header("Informations")]
    public Text Errors;
    public Text ForcesCount;
    public Text ForcesCategory;
    public GameObject RevertButton;

    public Button SaveToFileButton;
    public Dropdown AddButtonExamples;
    public WheelEquationsEditor equationsEditor;

    [HideInInspector]
    public WheelForce[] Forces;
    [HideInInspector]
    public int currentForces = 0;
    [HideInInspector]
    public int currentFileID = 0; // Forces Open 00 File

    public void Awake()
    {
        // Passing true includes inactive children, so hidden slots form the pool that AddForce and
        // CloneForce reveal.
        Forces = GetComponentsInChildren<WheelForce>(true);
        // LoadForcesFromFile must run before InitializeExistingForces, because it sets
        // currentForces, which that method uses as the number of slots to fill.
        LoadForcesFromFile();
        InitializeExistingForces();
        LoadExamplesData();
        UpdateCategory();
        HideAllStartStopButtons();
        StopAllForces();
    }

    public void Update()
    {
    }

    private void LoadExamplesData()
    {
        string Data = File.ReadAllText("Assets/StreamingAssets/Platform/Examples.txt", Encoding.Unicode);
        ExamplesData.Add("Empty", string.Empty);
        // "]"[0] is the char ']'. Split drops the closing brackets, and they are put back when
        // each segment is stored.
        string[] forcesSegments = Data.Split("]"[0]);

        for (int ID = 1; ID < forcesSegments.Length + 1; ++ID)
        {
            forcesSegments[ID - 1] = forcesSegments[ID - 1].Trim();

            if (forcesSegments[ID - 1] != string.Empty)
            {
                // The name starts just after '[' and runs for IndexOf(':') - 1 characters, which
                // is the text between them when '[' is the first character. For "[Spring: …" this
                // is Substring(1, 6) = "Spring". A name that repeats in the file makes
                // Dictionary.Add throw.
                string name = forcesSegments[ID - 1].Substring(forcesSegments[ID - 1].IndexOf("[") + 1, forcesSegments[ID - 1].IndexOf(":") - 1);
                ExamplesData.Add(name, forcesSegments[ID - 1] + System.Environment.NewLine + "]");
            }
        }

        // Every key, including "Empty", becomes a dropdown option.
        AddButtonExamples.AddOptions(Enumerable.ToList<string>(ExamplesData.Keys));
    }

    private void LoadForcesFromFile()
    {
        // currentFileID selects which ForcesN.txt the native side loads. A status outside 0–5
        // leaves the previous error text in place.
        int state = WheelForceFeedback.LoadForcesData((uint)currentFileID);

        // Set Status Error from file
        switch (state)
        {
            case 0:
                Errors.text = "Error : " + FL_NO_ERROR;
                break;
            case 1:
                Errors.text = "Error : " + FILE_NOT_FOUND;
                break;
            case 2:
                Errors.text = "Error : " + NO_DATA_IN_FILE;
                break;
            case 3:
                Errors.text = "Error : " + FILE_OPEN_ERROR;
                break;
            case 4:
                Errors.text = "Error : " + MISSING_COLON_ERROR;
                break;
            case 5:
                Errors.text = "Error : " + ERROR_MASK;
                break;
        }

        foreach (var force in Forces)
        {
            // IDs are re-synced to sibling indices because they are the ids sent to the native
            // DownloadForce and DestroyForce calls.
            force.ID = force.transform.GetSiblingIndex();
        }
        UpdateForcesCount();
    }

    private void UpdateForcesCount()
    {
        currentForces = WheelForceFeedback.GetCount();
        ForcesCount.text = (currentForces != 0) ? "Forces Count: <color=green>" + currentForces + "</color>" : "Forces Count: " + NO_FORCES_FOUND;
    }

    public void InitializeExistingForces()
    {
        RemoveAllForces();
        HideRevertButton();

        // Encoding.Unicode is UTF-16, the same encoding SaveDataToFile writes. For
        // "[A:x]\r\n[B:y]\r\n" the segments are "[A:x", "\r\n[B:y" and "\r\n". With a count of 2,
        // slot 0 gets "[A:x]" and slot 1 gets "\r\n[B:y]"; the leading newline is trimmed only on
        // display.
        string Data = File.ReadAllText("Assets/StreamingAssets/Platform/Forces" + currentFileID + ".txt", Encoding.Unicode);
        string[] forcesSegments = Data.Split("]"[0]);

        // currentForces must not exceed either the slot count or the segment count, or the
        // indexing throws.
        for (int ID = 0; ID < currentForces; ++ID)
        {
            Forces[ID].ShowForce();
            Forces[ID].ForceEquation = forcesSegments[ID] + "]";
        }
        UpdateForcesCount();
        HideAllStartStopButtons();
    }

    public void AddForce(Text name)
    {
        string WorkingValue;
        string DefaultValue = string.Empty;

        // Geting the equation from the examples text
        if (ExamplesData.TryGetValue(name.text, out WorkingValue))
        {
            DefaultValue = ExamplesData[name.text];
        }

        // Show Revert Message button
        ShowRevertButton();

        // Stop all forces to add and style correctlty
        StopAllForces();

        // Reveals the first hidden slot in array order. If every slot is visible, nothing is
        // added, but native forces are still destroyed.
        for (int i = 0; i < Forces.Length; ++i)
        {
            if (!Forces[i].IsForceEnabled())
            {
                Forces[i].ClearEquationOnThisForce();
                Forces[i].ShowForce();

                if (DefaultValue != string.Empty)
                {
                    Forces[i].ForceEquation = DefaultValue;
                    Forces[i].SetName(name.text);
                }
                break;
            }
        }
        // Any edit leaves the wheel's loaded forces out of date. All are destroyed and start
        // buttons stay hidden until a save downloads them again.
        DestroyAllForcesOnWheel();
        HideAllStartStopButtons();
    }

    public void RemoveForce()
    {
        // Show Revert Message button
        ShowRevertButton();

        // Stop all forces to add and style correctlty
        StopAllForces();
        
        // Walks backwards, so the last visible slot is the one hidden, mirroring AddForce, which
        // fills the first hidden one.
        for (int i = (Forces.Length - 1); i >= 0; --i)
        {
            if (Forces[i].IsForceEnabled())
            {
                equationsEditor.ClearEquations();
                Forces[i].ClearEquationOnThisForce();
                Forces[i].HideForce();
                break;
            }
        }
        DestroyAllForcesOnWheel();
        HideAllStartStopButtons();
    }

    public void RemoveAllForces()
    {
        for (int i = (Forces.Length - 1); i >= 0; --i)
        {
            if (Forces[i].IsForceEnabled())
            {
                equationsEditor.ClearEquations();
                Forces[i].ClearEquationOnThisForce();
                Forces[i].HideForce();
            }
        }
        DestroyAllForcesOnWheel();
        HideAllStartStopButtons();
    }

    public void CloneForce(WheelForce force)
    {
        // Show Revert Message button
        ShowRevertButton();

        // Stop all forces to add and style correctlty
        StopAllForces();

        for (int i = 0; i < Forces.Length; ++i)
        {
            if (!Forces[i].IsForceEnabled())
            {
                Forces[i].ClearEquationOnThisForce();
                Forces[i].ShowForce();

                // Example: cloning a slot named "Spring" names the new slot "Spring (Clone)" and
                // copies its equation string.
                if (!Forces[i].name.Contains("(Clone)"))
                {
                    Forces[i].SetName(force.name + " (Clone)");
                }
                Forces[i].ForceEquation = force.ForceEquation;
                break;
            }
        }
        DestroyAllForcesOnWheel();
        HideAllStartStopButtons();
    }

    public void NextCategory()
    {
        // Wraps over the six files 0–5: from 5 it goes to 0, otherwise up by one. The native data
        // and the slots are then reloaded for the new file.
        currentFileID = (currentFileID < 5) ? ++currentFileID : 0;
        UpdateCategory();
        LoadForcesFromFile();
        InitializeExistingForces();
        HideAllStartStopButtons();
    }

    public void PreviousCategory()
    {
        // From 0 it wraps to 5.
        currentFileID = (currentFileID > 0) ? --currentFileID : 5;
        UpdateCategory();
        LoadForcesFromFile();
        InitializeExistingForces();
        HideAllStartStopButtons();
    }

    public void StopAllForces()
    {
        for (int i = (Forces.Length - 1); i >= 0; --i)
        {
            if (Forces[i].IsForceEnabled())
            {
                // Only slots that are both visible and started are toggled.
                if (Forces[i].isStarted)
                {
                    Forces[i].StartStopForce();
                }
            }
        }
    }

    public void HideAllStartStopButtons()
    {
        for (int i = 0; i < Forces.Length; ++i)
        {
            if (Forces[i].IsForceEnabled())
            {
                Forces[i].HideStartButton();
            }
        }
    }

    public void ShowAllStartStopButtons()
    {
        for (int i = 0; i < Forces.Length; ++i)
        {
            // A start button appears only on visible slots that hold an equation.
            if (Forces[i].IsForceEnabled() && Forces[i].ForceEquation != string.Empty)
            {
                Forces[i].ShowStartButton();
            }
        }
    }

    public void DownloadForcesToWheel()
    {
        for (int i = 0; i < Forces.Length; ++i)
        {
            if (Forces[i].IsForceEnabled())
            {
                // The slot's ID is its sibling index, set in LoadForcesFromFile and in OnEnable.
                WheelForceFeedback.DownloadForce((uint)Forces[i].ID);
            }
        }
        ShowAllStartStopButtons();
    }

    public void DestroyAllForcesOnWheel()
    {
        for (int i = 0; i < Forces.Length; ++i)
        {
            // Hidden slots are included, so no native force remains for a slot that was removed.
            WheelForceFeedback.DestroyForce((uint)Forces[i].ID);
        }
    }

    public void DestroyForceOnWheel(int ID)
    {
        WheelForceFeedback.DestroyForce((uint)ID);
    }

    public void ShowRevertButton()
    {
        RevertButton.SetActive(true);
    }

    public void HideRevertButton()
    {
        RevertButton.SetActive(false);
    }

    public void SaveDataToFile()
    {
        string Data = string.Empty;

        for (int i = 0; i < Forces.Length; ++i)
        {
            if (Forces[i].IsForceEnabled())
            {
                // Visible equations are joined in array order, each followed by a newline.
                // InitializeExistingForces later splits this text on ']'.
                Data += Forces[i].ForceEquation + System.Environment.NewLine;
            }
        }

        HideRevertButton();
        // Native forces are destroyed before the file is overwritten. LoadForcesFromFile then
        // reloads it natively and refreshes the count before the download. Slot equations in
        // memory are kept as they are.
        DestroyAllForcesOnWheel();

        File.WriteAllText("Assets/StreamingAssets/Platform/Forces" + currentFileID + ".txt", Data, Encoding.Unicode);
        LoadForcesFromFile();
        DownloadForcesToWheel();
    }

    public void ViewForceEquationOnScreen(WheelForce selectedForce)
    {
        // Trim removes the newline that Split leaves at the start of later segments.
        SelectedForceEquation.text = (selectedForce.ForceEquation != string.Empty) ? selectedForce.ForceEquation.Trim() : "No Equation";
    }

    public void ClearSelectedEquationOnScreen()
    {
        SelectedForceEquation.text = string.Empty;
    }

    public void UpdateCategory()
    {
        // For example, "Forces3.txt" for file 3, the same name the file paths use.
        ForcesCategory.text = "Forces" + currentFileID + ".txt";
    }

    private enum ForceState
    {
        UnLoaded,
        Downloaded,
        Started,
        Paused
    }
}

/*
 * Loads scenes by build index and picks the method by a smoothed frame rate. Above 30 fps it shows
 * the loading screen and streams the scene asynchronously, updating a progress bar and text;
 * otherwise it loads synchronously. Update keeps the estimate current and prints it when a text is
 * set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    [Space(10)]
    public bool DEBUG = false;
    public float FPS = 30;
    public Text fpsText;

    [Space(10)]
    public GameObject[] objectsNotToHide;

    [Space(10)]
    public GameObject loadingScreen;
    public GameObject progressBar;
    public Text progressText;

    float deltaTime = 0f;
    float fps;

    AsyncOperation async;

    void Start()
    {
        if (loadingScreen != null)
        {
            loadingScreen.SetActive(false);
        }
        else
        {
            Debux.Log("LoadingScreen is not set in LoadingManager");
        }
    }
    
    void CountFPS()
    {
        // Exponential moving average with weight 0.1: a 0.02 s average and a 0.03 s frame give
        // 0.021 s, about 47.6 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        if (DEBUG)
        {
            // In DEBUG the fixed FPS value replaces the measurement, so it decides which load path
            // LoadScene takes.
            fps = FPS;
        }
        else
        {
            fps = 1.0f / deltaTime;
        }

        if (fpsText == null)
        {
            if (DEBUG)
            {
                Debux.Log("fpsText is not set in LoadingManager");
            }
        }
        else
        {
                fpsText.text = fps.ToString();
        }
    }

 

    public void LoadScene(int levelToLoad)
    {
            // fps stays 0 until the first Update, so a call before then loads synchronously.
            if (fps > 30)
            {
                StartCoroutine(LoadLevel(levelToLoad));
            }
            else
            {
                Application.LoadLevel(levelToLoad);
            }

    }

    // Coroutine for smooth loading
    IEnumerator LoadLevel(int index)
    {
        loadingScreen.SetActive(true);

        async = Application.LoadLevelAsync(index);
        while (!async.isDone)
        {
            // progress runs from 0 to 1 and scales the bar on x only; 0.45 shows "Progress: 45%".
            progressBar.transform.localScale = new Vector3(async.progress, progressBar.transform.localScale.y, progressBar.transform.localScale.z);
            progressText.text = "Progress: " + async.progress * 100 + "%";
            yield return null;
        }
    }

    void Update()
    {
        CountFPS();
    }
}

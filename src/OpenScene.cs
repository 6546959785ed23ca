/*
 * Registers Open through ExtButton.AddListener in Awake; Open loads the scene named by sceneName,
 * which is "Hud" by default.
 */
using UnityEngine;
using LannoRen.Layout;
using UnityEngine.SceneManagement;
public class OpenScene : MonoBehaviour
{
    public string sceneName = "Hud";

    void Awake()
    {
        LannoRen.Layout.ExtButton.AddListener(this, Open);
    }

    public void Open()
    {
        SceneManager.LoadScene(sceneName);
    }
}

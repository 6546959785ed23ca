using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class SceneViewCameraFollower : MonoBehaviour
{
#if UNITY_EDITOR
    void OnEnable()
    {
        SceneView.onSceneGUIDelegate += OnScene;
    }

    void OnDisable()
    {
        SceneView.onSceneGUIDelegate -= OnScene;
    }

    void OnScene(SceneView sceneview)
    {
        transform.position = sceneview.camera.transform.position - 5 * sceneview.camera.transform.forward;
        transform.rotation = sceneview.camera.transform.rotation;
    }
#endif
}

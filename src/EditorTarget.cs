/*
 * Only outside play mode, pushes this object's position to the track manager every frame under its
 * user id, passing Vector3.one as the third argument.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorTarget : MonoBehaviour
{
    public TrackManager Manager;
    public int UserId = 0;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            Manager.UpdateTrack(UserId, transform.position, Vector3.one);
        }
    }
}

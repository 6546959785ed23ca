/*
 * Delegates for track events: a checkpoint index, a track point with its collect distance, the
 * spline distance moved, and a no-argument event.
 */
namespace Torvivio.Gameplay.Track {
    public delegate void CheckPointEventHandler(int index);
    public delegate void TrackPointEventHandler(TrackPoint point, float collectDistance);
    public delegate void MoveEventHandler(float splineDistance);
    public delegate void TrackEventHandler();
}

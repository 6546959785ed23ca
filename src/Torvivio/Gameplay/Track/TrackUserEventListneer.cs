/*
 * Listener for track progress; each method fits a track delegate such as CheckPointEventHandler.
 */
namespace Torvivio.Gameplay.Track {
    public interface TrackUserEventListneer
    {
        void CheckPointReachedEventHandler(int index);
        void TrackPointReachedEventHanlder(TrackPoint point, float collectDistance);
        void TrackFinishedEventHandler();
        void PositionChangedEventHandler(float splineDistance);
    }
}

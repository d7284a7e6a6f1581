/*
 * Playback states an animated sprite moves between; stopping also rewinds it.
 */
namespace SolleRex.Animation
{
    public enum AnimationState
    {
        Playing,
        Stopped,
        Paused
    }
}

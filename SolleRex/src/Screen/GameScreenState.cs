/*
 * Screen lifecycle states; MenuScreen's slides treat TransitionOn apart from the others.
 */
namespace SolleRex.Screen
{
    public enum GameScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}

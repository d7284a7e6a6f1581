/*
 * Exposes a byte alpha, 0 to 255, that a component's drawing can fade with.
 */
using Microsoft.Xna.Framework;

namespace SolleRex.Component
{
    public interface IFadableComponent
    {
        byte TransitionAlpha
        {
            get;
            set;
        }
    }
}

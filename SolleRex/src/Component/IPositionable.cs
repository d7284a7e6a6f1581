/*
 * Gives an object a read-write Vector2 position; MenuScreen draws its entries from it.
 */
using Microsoft.Xna.Framework;

namespace SolleRex.Component
{
    public interface IPositionable
    {
        Vector2 Position
        {
            get;
            set;
        }
    }
}

/*
 * Event data naming which player's controller raised a menu action, fixed when the event is
 * created.
 */
using System;
using Microsoft.Xna.Framework;

namespace SolleRex.Screen
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndex PlayerIndex
        {
            get;
            private set;
        }

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.PlayerIndex = playerIndex;
        }
    }
}

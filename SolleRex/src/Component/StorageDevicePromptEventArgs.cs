/*
 * Event data with one read-write flag, PromptForDevice, which handlers can set for the raiser to
 * read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SolleRex.Component
{
    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice
        {
            get;
            set;
        }
    }
}

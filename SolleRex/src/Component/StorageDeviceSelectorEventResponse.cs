/*
 * Four named responses to storage device selection: None, Prompt, Force, TryAgain.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SolleRex.Component
{
    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force,
        TryAgain
    }
}

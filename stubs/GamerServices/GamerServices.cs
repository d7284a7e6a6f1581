// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices: the sign-in, marketplace and
// storage device selector service of the console and of Games for Windows LIVE. Neither MonoGame nor
// these machines have it, so this plain stand-in lets the game's own code run: signing in gives a
// local gamer named after the user's login, the game is always a trial (no purchase can complete),
// and the device selector hands out the one local storage device.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Where the system shows its notifications on screen.
    /// </summary>
    public enum NotificationPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// The component that keeps the gamer services running; the stand-in has nothing to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
        }
    }

    /// <summary>
    /// The gamers signed in on this machine, one slot per player; an empty slot is null.
    /// </summary>
    public sealed class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            internal set { gamers[(int)index] = value; }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The game is a trial: the stand-in marketplace sells nothing. Only a test's own call sets
        /// this.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static NotificationPosition NotificationPosition
        {
            get { return NotificationPosition.BottomRight; }
        }

        /// <summary>
        /// Signs in a local gamer, named after the user's login, on each of the first paneCount
        /// player slots that are empty.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (int i = 0; i < paneCount; i++)
            {
                if (Gamer.SignedInGamers[(PlayerIndex)i] == null)
                {
                    Gamer.SignedInGamers[(PlayerIndex)i] = new SignedInGamer(Environment.UserName);
                }
            }
        }

        /// <summary>
        /// There is no marketplace to open, so the purchase never completes.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Trace.WriteLine("No marketplace is available: the game stays a trial.");
        }

        /// <summary>
        /// Lets the player pick a storage device. The one local device is the saved games folder
        /// under the user's home; when that folder cannot be made there is no device, and the choice
        /// ends as if the player cancelled it (EndShowStorageDeviceSelector gives null).
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageDevice device = StorageDevice.Open();
            Task<StorageDevice> result = Task.FromResult(device);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}

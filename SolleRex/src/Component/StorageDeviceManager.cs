using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SolleRex.Component
{
    /// <summary>
    /// Keeps the storage device that high scores and awards are saved on. PromptForDevice asks
    /// PlayerToPrompt to choose a device on the next update. A cancelled choice raises
    /// DeviceSelectorCanceled and a device that goes away raises DeviceDisconnected; the manager then
    /// does what the handler put in the event's Response: None leaves it without a device, any other
    /// answer asks the player for a device again.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        bool showDeviceSelector;

        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        public StorageDevice Device { get; private set; }

        public PlayerIndex PlayerToPrompt { get; set; }

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        public void PromptForDevice()
        {
            showDeviceSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (Device != null && !Device.IsConnected)
            {
                Device = null;
                Respond(DeviceDisconnected);
            }

            if (showDeviceSelector)
            {
                showDeviceSelector = false;
                Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, DeviceSelected, null);
            }

            base.Update(gameTime);
        }

        void DeviceSelected(IAsyncResult result)
        {
            Device = Guide.EndShowStorageDeviceSelector(result);

            if (Device == null)
            {
                Respond(DeviceSelectorCanceled);
            }
        }

        void Respond(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs e = new StorageDeviceEventArgs();

            if (handler != null)
            {
                handler(this, e);
            }

            if (e.Response != StorageDeviceSelectorEventResponse.None)
            {
                PromptForDevice();
            }
        }
    }
}

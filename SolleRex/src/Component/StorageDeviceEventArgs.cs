/*
 * Event arguments that carry a storage device selector response, which handlers can read or set.
 */
using System;

namespace SolleRex.Component
{
    public class StorageDeviceEventArgs : EventArgs
    {
        StorageDeviceSelectorEventResponse response;
        public StorageDeviceSelectorEventResponse Response { get { return response; } set { response = value; } }

        public StorageDeviceEventArgs() : base() { }
    }
}

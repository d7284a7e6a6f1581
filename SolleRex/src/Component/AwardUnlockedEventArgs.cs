using System;

namespace SolleRex.Component
{
    /// <summary>
    /// Event data for AwardComponent.AwardUnlocked: the award that was just unlocked.
    /// </summary>
    public class AwardUnlockedEventArgs : EventArgs
    {
        public Award Award { get; private set; }

        public AwardUnlockedEventArgs(Award award)
        {
            Award = award;
        }
    }
}

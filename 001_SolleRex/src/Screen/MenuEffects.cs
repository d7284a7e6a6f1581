using System;

namespace SolleRex.Screen
{
    /// <summary>
    /// None is bit 0, not zero, so combining it with other flags disables all of them.
    /// </summary>
    [Flags]
    public enum MenuEffects
    {
        None = 0x01,
        HorizontalSlide = (0x01 << 1),
        VerticalSlide = (0x01 << 2),
        Pulsate = (0x01 << 4)
    }
}

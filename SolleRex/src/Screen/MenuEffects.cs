using System;

namespace SolleRex.Screen
{
    /// <summary>
    /// None is bit 0, not zero, so combining it with other flags disables all of them.
    /// </summary>
    [Flags]
    public enum MenuEffects
    {
        // Every entry already fades with the screen's TransitionAlpha, so fading in needs no flag.
        FadeIn = 0x00,
        None = 0x01,
        HorizontalSlide = (0x01 << 1),
        FlyInFromSides = HorizontalSlide,
        VerticalSlide = (0x01 << 2),
        ScaleIn = (0x01 << 3),
        Pulsate = (0x01 << 4)
    }
}

/*
 * Declares VirusState, an enumeration with three values: Normal, NonMatch and Match.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Immunogen.Actors
{
    public enum VirusState
    {
        Normal,
        NonMatch,
        Match
    }
}

/*
 * Horizontal alignment that MenuScreen passes to each entry it draws.
 */
namespace SolleRex.Screen
{
    public enum MenuEntryAlignment
    {
        Left,
        Center,
        Right
    }
}

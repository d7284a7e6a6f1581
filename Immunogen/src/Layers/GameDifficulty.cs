namespace Immunogen.Layers
{
    /// <summary>
    /// The difficulty chosen on the difficulty menu. GameBoard adds (int)Difficulty to the virus
    /// speed and to the kills a level needs, so the values must stay 0, 1 and 2.
    /// </summary>
    public enum GameDifficulty
    {
        Easy = 0,
        Normal = 1,
        Hard = 2
    }
}

using Microsoft.Xna.Framework;

namespace Immunogen
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (ImmunogenGame game = new ImmunogenGame())
            {
                game.Run();
            }
        }
    }
#endif
}

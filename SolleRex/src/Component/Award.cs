/*
 * Holds one award's key, name and description, which stay settable, and a texture that is fixed
 * once it is constructed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolleRex.Component
{
    public class Award
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public Texture2D Texture { get; private set; }
        public string Description { get; set; }

        public Award(Texture2D texture)
        {
            Texture = texture;
        }
    }
}

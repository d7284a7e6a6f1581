// Stand-in for XNA 3.1's SpriteBlendMode and SpriteBatch.Begin(SpriteBlendMode), which MonoGame
// replaced by blend states. It hands on to MonoGame's SpriteBatch.Begin(SpriteSortMode, BlendState):
// None draws opaque, and AlphaBlend blends by the source alpha as XNA 3.1 did.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public static class SpriteBlendModeExtensions
    {
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, blendMode == SpriteBlendMode.None ? BlendState.Opaque : BlendState.NonPremultiplied);
        }
    }
}

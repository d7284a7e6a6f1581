using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Screen;
using SolleRex.Audio;
using Immunogen.Resources;

namespace Immunogen.Layers
{
    /// <summary>
    /// A message box that shows confirm and cancel buttons, using the game's own background image
    /// and localised OK and Cancel labels.
    /// </summary>
    public class ConfirmMessageBox : MessageBox
    {
        public ConfirmMessageBox(Game game, string message) : base(game, message)
        {
            CancelText = Strings.MessageBoxCancelText;
            ConfirmText = Strings.MessageBoxOKText;
        }

        /// <summary>
        /// Initializes the message box, setting its background graphic and button layout.
        /// </summary>
        public override void Initialize()
        {
            // Set before base.Initialize so the base layout can take the buttons into account.
            ShowButtons = true;
            base.Initialize();
        }


        /// <summary>
        /// Loads the background graphic for the message box.
        /// </summary>
        protected override void LoadContent()
        {
            Background = Content.Load<Texture2D>(@"Screens\MessageBoxBackground");
            base.LoadContent();
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SolleRex.Input
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once per frame and keeps the previous states, so a
    /// press can be told from a key or button that is held. Every player reads the one keyboard.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Set once a player's pad has been seen connected, so that losing it can be noticed.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        /// <summary>
        /// Reads the latest state of the keyboard and gamepads.
        /// </summary>
        public void Update()
        {
            KeyboardState keyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = keyboardState;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Whether a key was pressed since the last update, by the given player or, when that is
        /// null, by any player; playerIndex tells who pressed it.
        /// </summary>
        public bool IsKeyPressed(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsKeyPressed(key, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        public bool IsKeyPressed(Keys key, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsKeyPressed(key, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Whether a gamepad button was pressed since the last update, by the given player or, when
        /// that is null, by any player; playerIndex tells who pressed it.
        /// </summary>
        public bool IsButtonPressed(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsButtonPressed(button, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        public bool IsButtonPressed(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsButtonPressed(button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Select: A or Start on the pad, Space or Enter on the keyboard.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsKeyPressed(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsKeyPressed(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Cancel: B or Back on the pad, Escape on the keyboard.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsKeyPressed(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsKeyPressed(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsKeyPressed(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Pause: Escape on the keyboard, Start or Back on the pad.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsKeyPressed(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsButtonPressed(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}

/*
 * Keeps the current and previous keyboard and gamepad snapshots for each of four player slots and
 * turns them into yes/no answers for menu and movement actions. Update must run once per frame
 * before any query, because every "new press" test compares the current snapshot with the one it
 * replaced. Each query either checks one given player or, when the player is null, tries players
 * One to Four in order and stops at the first hit. The thumbstick queries compare stick axes
 * against the deadZone field. Their continuous mode reads and resets one repeat timer that is
 * shared by every player, direction and both sticks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarCashDash
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Members
        /// <summary>
        /// Number of player slots. Every per-player array is this long, and PlayerIndex values are
        /// cast straight to indexes 0 to 3 into these arrays.
        /// </summary>
        public const int MaxInputs = 4;
       
        /// <summary>
        /// Keyboard snapshots taken by the latest Update, one per PlayerIndex. Every query reads
        /// the current state from here.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        /// <summary>
        /// Gamepad snapshots taken by the latest Update, indexed the same way as the keyboard
        /// array.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// Keyboard snapshots from the Update before the latest. Comparing them with the current
        /// ones tells a fresh press from a held one. Until Update has run twice they still hold
        /// default states.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;
        /// <summary>
        /// Gamepad snapshots from the previous Update. The new-press tests and the thumbstick
        /// crossing tests compare against these.
        /// </summary>
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Set to true once a pad in that slot reports connected, and never cleared by this class.
        /// A slot that is true here but whose current state is disconnected therefore had a pad
        /// that has since gone.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        //Variables for DZ  
        private float elapsedTime = 0f;
        /// <summary>
        /// Specify delay for repeat events
        /// </summary>
        public float repeatDelay = 0.10f; //Seconds

        /// <summary>
        /// Specify the deadzone against the analog sticks
        /// </summary>
        public float deadZone = 0.5f;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            // The fields are readonly, so these five arrays are never replaced after construction.
            // Update only overwrites their elements.
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            // Each of the four slots is refreshed on every call, whether or not a device is
            // present.
            for (int i = 0; i < MaxInputs; i++)
            {
                // Current must be copied into Last before the new state is read. If the two steps
                // were reversed, both arrays would hold the same snapshot and every new-press test
                // would return false.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // The cast works because PlayerIndex.One to Four map to 0 to 3, matching the array
                // indexes.
                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                // GamePad.GetState still returns a state for an empty slot, with IsConnected
                // false.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                {
                    // Only ever set to true here, so the flag sticks after the first connected
                    // frame.
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Helper for checking if a key was pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a keypress
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // With a player given, only that player's keyboard is checked, and playerIndex is set
            // to that player whatever the answer. With null, the recursive calls below try One to
            // Four. The || stops at the first player holding the key, so playerIndex names that
            // player. If nobody holds it, playerIndex is left as Four, the last one tried.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                // Only the current state is read, so this stays true on every Update for as long
                // as the key is held.
                return (CurrentKeyboardStates[i].IsKeyDown(key));
            }

            // Accept input from any player.
            return (IsKeyPress(key, PlayerIndex.One, out playerIndex) ||
                    IsKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                    IsKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                    IsKeyPress(key, PlayerIndex.Four, out playerIndex));
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a keypress
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                                            out PlayerIndex playerIndex)
        {
            // Player handling is the same as in IsKeyPress: a given player is the only one checked
            // and is reported back, while null tries One to Four and stops at the first true.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                // True only on the first Update the key is down. For example, up in the last
                // Update and down in this one gives true, while down in both gives false.
                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyUp(key));
            }

            // Accept input from any player.
            return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a button press
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                                out PlayerIndex playerIndex)
        {
            // A given player is checked alone. Null tries One to Four, and when none match
            // playerIndex ends as Four.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                // Both snapshots come from Update, so calling this twice in one Update gives the
                // same answer. The press only stops counting as new after the next Update.
                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }

            // Accept input from any player.
            return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
        }

        /// <summary>
        /// Helper for checking if a button was held during this update.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a button press
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                                out PlayerIndex playerIndex)
        {
            // Held-button variant: there is no comparison with the last state, so it is true on
            // every Update while the button stays down.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                // With a null player, the first of One to Four holding the button is reported.
                return CurrentGamePadStates[i].IsButtonDown(button);
            }

            // Accept input from any player.
            return (IsButtonPress(button, PlayerIndex.One, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Four, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a menu selection (Space or Enter on keyboard, or A
        /// on gamepad) during this update. The controllingPlayer parameter specifies
        /// which player to read input for. If this is null, it will accept input from
        /// any player.When a menu selection is detected, the output playerIndex
        /// reports which player pressed it.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // Each test only runs if the ones before it failed, and playerIndex comes from the
            // first one that succeeds. With a null player, Space is tried for all four players,
            // then Enter for all four, and only then A. When everything fails, playerIndex is left
            // by the last A check as Four.
            return (IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a start press
        /// The controllingPlayer parameter specifies
        /// which player to read input for. If this is null, it will accept input from
        /// any player.When a menu selection is detected, the output playerIndex
        /// reports which player pressed it.
        /// </summary>
        public bool IsStart(PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // Start has no keyboard equivalent here, so only a gamepad can satisfy this.
            return (IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a menu cancel press (Escape on keyboard, or B
        /// on gamepad) for this update. The controllingPlayer parameter specifies
        /// which player to read input for. If this is null, it will accept input from
        /// any player.When a menu selection is detected, the output playerIndex
        /// reports which player pressed it.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // With a null player, every player's Escape is checked before any player's B, so a
            // keyboard press is reported ahead of a pad press made on the same Update.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a back press
        /// The controllingPlayer parameter specifies
        /// which player to read input for. If this is null, it will accept input from
        /// any player.When a menu selection is detected, the output playerIndex
        /// reports which player pressed it.
        /// </summary>
        public bool IsBack(PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // Gamepad-only check. The Back button also satisfies IsPauseGame on the same Update.
            return (IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a menu up movement (Up on keyboard, or DPadUp or left
        /// thumbstick up on gamepad) during this update. The controllingPlayer parameter
        /// specifies which player to read input for. If this is null, it will accept
        /// input from any player.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // LeftThumbstickUp is a framework button state, so this stick test uses the
            // framework's own threshold rather than the deadZone field. The playerIndex result is
            // thrown away.
            return (
                    IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex)
                );
        }

        /// <summary>
        /// Helper for checking for a menu down movement (Down on keyboard, or DPadDown 
        /// or left thumbstick down on gamepad) during this update. The 
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Down counterpart of IsMenuUp. The checks are new-press only, so a held direction
            // fires once.
            return(
                   IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex)
                );
        }

        /// <summary>
        /// Helper for checking for a down movement (Down on keyboard, or DPadDown 
        /// or left thumbstick down on gamepad) during this update. The 
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Uses held tests instead of new-press tests, so this is true on every Update while
            // the key, the DPad or the stick stays down. IsMenuDown, by contrast, fires once per
            // press.
            return (
                    IsKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex)
                );
        }

        /// <summary>
        /// Helper for checking for a menu left movement (Left on keyboard, or DPadLeft
        /// or left thumbstick left on gamepad) during this update. The controllingPlayer
        /// parameter specifies which player to read input for. If this is null, it will
        /// accept input from any player.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Stick movement goes through ThumbPadMoveLeftDZ with the DPad included and continuous
            // off. It therefore counts only the Update on which the stick crosses -deadZone or the
            // DPad is newly pressed, and it never resets the repeat timer.
            return (IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    ThumbPadMoveLeftDZ(Direction.Left, controllingPlayer, true, false,
                                                                out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a menu right movement (Right on keyboard, or DPadRight
        /// or left thumbstick right on gamepad) during this update. The controllingPlayer
        /// parameter specifies which player to read input for. If this is null, it will
        /// accept input from any player.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Mirror of IsMenuLeft. The stick must cross +deadZone on X, or DPadRight must be
            // newly pressed.
            return (IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    ThumbPadMoveLeftDZ(Direction.Right, controllingPlayer, true, false,
                                                                out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a pause the game action (Escape on
        /// keyboard, or Back or Start on gamepad) for this update. The controllingPlayer parameter
        /// specifies which player to read input for. If this is null, it will accept
        /// input from any player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Escape also satisfies IsMenuCancel, and Back satisfies IsBack, on the same Update,
            // so a screen that checks several of these sees one press more than once.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a directional movement along the Left thumbstick.
        /// Includes an option to also accept the matching DPad button
        /// </summary>
        public bool ThumbPadMoveLeftDZ(Direction direction,
                                            PlayerIndex? controllingPlayer, bool includeDPad,
                                            bool continuous, out PlayerIndex playerIndex)
        {
            // The branch below handles one player. With a null player, the method re-enters itself
            // for One to Four and returns on the first true. Each re-entry can reset the shared
            // timer, so in continuous mode only the first player checked after the delay gets the
            // held-stick test. While repeatDelay is above zero, the later players see a timer of
            // zero and get only the crossing test.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                // The DPad checks below pass controllingPlayer, which has a value here, so they
                // read this same player.
                int i = (int)playerIndex;

                // Down and Left compare against -deadZone, while Up and Right compare against
                // +deadZone. The stick's Y axis is positive upward and X is positive to the right.
                switch (direction)
                {
                    // Down reads the Y axis toward negative values.
                    case Direction.Down:
                        // The repeat branch runs only when continuous is requested and elapsedTime
                        // has reached repeatDelay.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer resets as soon as the branch is entered, even if the stick
                            // turns out not to be held. Later continuous checks take the
                            // crossing-only branch until elapsedTime is at least repeatDelay
                            // again.
                            elapsedTime = 0f;

                            // The first clause is contained in the second, so this is true
                            // whenever Y is below -deadZone on this Update. With deadZone 0.5 and
                            // a current Y of -0.7, it is true whether the last Y was -0.2 or -0.8.
                            // The DPad clause is only evaluated when the stick is not held.
                            if (includeDPad)
                                //Will check DPAD input if enabled
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadDown, controllingPlayer,
                                                            out playerIndex));
                            else {
                                //Won't check DPad input
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone);
                            }
                        }
                        else
                        {
                            // Crossing test. With deadZone 0.5, a last Y of -0.2 and a current Y
                            // of -0.7 gives true, but -0.7 followed by -0.8 gives false. A last Y
                            // of exactly -0.5 also gives false, because both comparisons are
                            // strict.
                            if (includeDPad)
                                //Will check DPAD input if enabled
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadDown, controllingPlayer,
                                                            out playerIndex));
                            else {
                                //Won't check DPad input
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone);
                            }
                        }

                    // Same logic as Down, applied to the X axis toward negative values.
                    case Direction.Left:
                        // This shares the same elapsedTime as the other directions, so a
                        // continuous Down check on the same Update can already have reset it.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer is reset before the stick is evaluated, exactly as in the
                            // Down case.
                            elapsedTime = 0f;

                            // True whenever X is below -deadZone, or when DPadLeft is newly
                            // pressed.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X > -deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadLeft, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X > -deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone);
                        }
                        else
                        {
                            // True only on the Update that X drops from above -deadZone to below
                            // it, or on a new DPadLeft press.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X > -deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadLeft, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X <
                                                -deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X > -deadZone);
                        }
                    // Up mirrors Down with the signs flipped. Y must be above +deadZone, and for
                    // the crossing test it must have been below +deadZone in the last Update.
                    case Direction.Up:
                        // Shares the repeat timer with every other direction and player.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer resets here even if Y turns out to be inside the dead
                            // zone.
                            elapsedTime = 0f;

                            // True whenever Y is above deadZone, or when DPadUp is newly pressed.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y < deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadUp, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y < deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone);
                        }
                        else
                        {
                            // With deadZone 0.5, a last Y of 0.2 and a current Y of 0.7 gives
                            // true. A current Y of exactly 0.5 gives false.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y < deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadUp, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.Y >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.Y < deadZone);
                        }
                    // Right mirrors Left. X must rise above +deadZone.
                    case Direction.Right:
                        // Shares the repeat timer with every other direction and player.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer resets here even if X turns out to be inside the dead
                            // zone.
                            elapsedTime = 0f;

                            // True whenever X is above deadZone, or when DPadRight is newly
                            // pressed.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X < deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadRight, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X < deadZone)
                                       ||
                                       (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone);
                        }
                        else
                        {
                            // True only on the Update that X rises from below +deadZone to above
                            // it, or on a new DPadRight press.
                            if (includeDPad)
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X < deadZone)
                                       ||
                                       (IsNewButtonPress(Buttons.DPadRight, controllingPlayer,
                                                            out playerIndex));
                            else
                                return (CurrentGamePadStates[i].ThumbSticks.Left.X >
                                                deadZone &&
                                        LastGamePadStates[i].ThumbSticks.Left.X < deadZone);
                        }
                    // Any value outside the four named directions gives false without touching the
                    // timer.
                    default:
                        return (false);
                }
            }

            // Accept input from any player.
            return (ThumbPadMoveLeftDZ(direction, PlayerIndex.One, includeDPad, continuous,
                                                                out playerIndex) ||
                    ThumbPadMoveLeftDZ(direction, PlayerIndex.Two, includeDPad, continuous,
                                                                out playerIndex) ||
                    ThumbPadMoveLeftDZ(direction, PlayerIndex.Three, includeDPad, continuous,
                                                                out playerIndex) ||
                    ThumbPadMoveLeftDZ(direction, PlayerIndex.Four, includeDPad, continuous,
                                                                out playerIndex));
        }

        /// <summary>
        /// Helper for checking for a directional movement along the Right thumbstick.
        /// </summary>
        public bool ThumbPadMoveRightDZ(Direction direction, PlayerIndex? controllingPlayer,
                                        bool continuous, out PlayerIndex playerIndex)
        {
            // Runs the same tests as ThumbPadMoveLeftDZ on the right stick, with no DPad option.
            // It reads and resets the same elapsedTime, so continuous checks on both sticks share
            // one repeat timer.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                // playerIndex is set before the switch, so it names this player even when the
                // result is false.
                int i = (int)playerIndex;

                switch (direction)
                {
                    case Direction.Down:
                        // Continuous mode needs both the flag and a timer at or past repeatDelay.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // This reset also delays continuous checks on the left stick.
                            elapsedTime = 0f;

                            // Reduces to Right.Y below -deadZone, so it is true on every eligible
                            // Update while the stick is held down past the dead zone.
                            return (( CurrentGamePadStates[i].ThumbSticks.Right.Y <
                                            -deadZone && LastGamePadStates[i].ThumbSticks.Right.Y >
                                            -deadZone )||
                                            ( CurrentGamePadStates[i].ThumbSticks.Right.Y <
                                            -deadZone));
                        }
                        else
                        {
                            // Crossing test only: it is true on the single Update that Right.Y
                            // passes below -deadZone.
                            return (CurrentGamePadStates[i].ThumbSticks.Right.Y <
                                            -deadZone && LastGamePadStates[i].ThumbSticks.Right.Y > -deadZone);

                        }

                    case Direction.Left:
                        // Shares the repeat timer with the other directions on both sticks.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer resets here even if X turns out to be inside the dead
                            // zone.
                            elapsedTime = 0f;

                            // True whenever Right.X is below -deadZone.
                            return((CurrentGamePadStates[i].ThumbSticks.Right.X <
                                            -deadZone && LastGamePadStates[i].ThumbSticks.Right.X > -deadZone)
                                            || (CurrentGamePadStates[i].ThumbSticks.Right.X <
                                            -deadZone));
                        }
                        else
                        {  return (CurrentGamePadStates[i].ThumbSticks.Right.X <
                                            -deadZone && LastGamePadStates[i].ThumbSticks.Right.X > -deadZone);   
                            }
  

                    case Direction.Up:
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            elapsedTime = 0f;

                            // The second clause contains the first, so this is true whenever
                            // Right.Y is above deadZone.
                            return(CurrentGamePadStates[i].ThumbSticks.Right.Y >
                                            deadZone && LastGamePadStates[i].ThumbSticks.Right.Y < deadZone)
                                            || (CurrentGamePadStates[i].ThumbSticks.Right.Y >
                                            deadZone);
                        }
                        else
                        {
                            // True only on the Update that Right.Y rises past +deadZone from below
                            // it.
                            return (CurrentGamePadStates[i].ThumbSticks.Right.Y >
                                                deadZone && LastGamePadStates[i].ThumbSticks.Right.Y < deadZone);
                                       
                            }

                    case Direction.Right:
                        // Shares the repeat timer with the other directions on both sticks.
                        if ((elapsedTime >= repeatDelay) && continuous)
                        {
                            // The timer resets here even if X turns out to be inside the dead
                            // zone.
                            elapsedTime = 0f;

                            // True whenever Right.X is above deadZone on this Update.
                            return(CurrentGamePadStates[i].ThumbSticks.Right.X >
                                                deadZone && LastGamePadStates[i].ThumbSticks.Right.X < deadZone)
                                       ||(CurrentGamePadStates[i].ThumbSticks.Right.X >
                                                deadZone);
                                      
                        }
                        else
                        {
                            // With deadZone 0.5, a last X of 0.3 and a current X of 0.9 gives
                            // true, while 0.9 followed by 0.9 gives false.
                            return (CurrentGamePadStates[i].ThumbSticks.Right.X >
                                                deadZone && LastGamePadStates[i].ThumbSticks.Right.X < deadZone);
                            }

                    // Unknown directions give false without resetting the timer.
                    default:
                        return (false);
                }
            }

                // Accept input from any player.
                return (ThumbPadMoveRightDZ(direction, PlayerIndex.One, continuous,
                                                            out playerIndex) ||
                        ThumbPadMoveRightDZ(direction, PlayerIndex.Two, continuous,
                                                            out playerIndex) ||
                        ThumbPadMoveRightDZ(direction, PlayerIndex.Three, continuous,
                                                            out playerIndex) ||
                        ThumbPadMoveRightDZ(direction, PlayerIndex.Four, continuous,
                                                            out playerIndex));
            }

        /// <summary>
        /// Specify Directions to be used for Menu Navigation
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// Used by both thumbstick queries, which test the values by name and treat any other
            /// value as no movement.
            /// </summary>
            Down,
            Up,
            Left,
            Right
        }

        #endregion
    }
}

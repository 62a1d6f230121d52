/*
 * Plays a splash sound over a full-screen image, then shows a "Press A" prompt and waits for any
 * of gamepads one to four to press A. The first pad seen pressing A becomes
 * Game1.CurrentController, and once that pad lets go of A the storage device selector opens for
 * it. When the selector returns a device, saved data is loaded into Game1.SavedData, its Tickets
 * are copied to cSlotGame, and the splash hides itself. LoadContent must run before Start, because
 * Start plays the cue that LoadContent fetches; Update then runs each frame, and Draw renders the
 * image and prompt.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace BrideBex
{
    class cMiroLioSplash
    {
        Cue SplashSound;
        Texture2D SplashScreen;
        Texture2D PressA;
        Vector2 ZeroPosition = Vector2.Zero;
        Vector2 PressAPosition = new Vector2(470, 560);
        public bool Visible = false;
        bool PressAVisible = false;
        bool ControllerCleared = false;
        bool GotController = false;
        /// <summary>
        /// Becomes true only after the selector call returns without throwing. It goes back to
        /// false only when the selector closes with no device chosen, so the selector is not
        /// reopened every frame.
        /// </summary>
        bool GuideIsOpen = false;

        public cMiroLioSplash()
        {
        }
        public void LoadContent(ContentManager Content)
        {

            SplashSound = Game1.soundBank.GetCue("Splash");
            SplashScreen = Content.Load<Texture2D>("RalteNexSplash_1280x720");
            PressA = Content.Load<Texture2D>("PressA");
        }
        public void Start()
        {

            SplashSound.Play();
            Visible = true;
        }
        public void Update(GameTime gameTime)
        {

            // Nothing sets PressAVisible back to false, so the prompt stays on screen once the
            // sound ends.
            if (SplashSound.IsPlaying == false)
            {
                PressAVisible = true;
            }
            // Pads are checked in order from one to four, so if several press A on the same frame
            // the lowest index wins. Once GotController is true, no pad is polled again.
            if (PressAVisible && GotController == false)
            {
                GamePadState CurrentGamePadState1 = GamePad.GetState(PlayerIndex.One);
                if (CurrentGamePadState1.Buttons.A == ButtonState.Pressed)
                {
                    Game1.CurrentController = Microsoft.Xna.Framework.PlayerIndex.One;
                    ControllerCleared = false;
                    GotController = true;
                    Game1.soundBank.GetCue("ButtonClick").Play();

                }
                else
                {
                    GamePadState CurrentGamePadState2 = GamePad.GetState(PlayerIndex.Two);
                    if (CurrentGamePadState2.Buttons.A == ButtonState.Pressed)
                    {
                        Game1.CurrentController = Microsoft.Xna.Framework.PlayerIndex.Two;
                        ControllerCleared = false;
                        GotController = true;
                        Game1.soundBank.GetCue("ButtonClick").Play();

                    }
                    else
                    {
                        GamePadState CurrentGamePadState3 = GamePad.GetState(PlayerIndex.Three);
                        if (CurrentGamePadState3.Buttons.A == ButtonState.Pressed)
                        {
                            Game1.CurrentController = Microsoft.Xna.Framework.PlayerIndex.Three;
                            ControllerCleared = false;
                            GotController = true;
                            Game1.soundBank.GetCue("ButtonClick").Play();

                        }
                        else
                        {
                            GamePadState CurrentGamePadState4 = GamePad.GetState(PlayerIndex.Four);
                            if (CurrentGamePadState4.Buttons.A == ButtonState.Pressed)
                            {
                                Game1.CurrentController = Microsoft.Xna.Framework.PlayerIndex.Four;
                                ControllerCleared = false;
                                GotController = true;
                                Game1.soundBank.GetCue("ButtonClick").Play();

                            }
                        }
                    }
                }
            }
            if (GotController && ControllerCleared == false && GuideIsOpen == false)
            {
                // The selector waits until the chosen pad reads A as not pressed, so the press
                // that picked the controller does not carry into the guide. For example, if A is
                // held for three frames, the selector opens on the first frame A reads released.
                if (GamePad.GetState(Game1.CurrentController).Buttons.A != ButtonState.Pressed)
                {
                    if (GuideIsOpen == false)
                    {
                        try
                        {
                            StorageDevice.BeginShowSelector(Game1.CurrentController, FinishedSetStorageDevice, "");
                            GuideIsOpen = true; // SHOW GUIDE OPEN, so user doesn't have to press "A"
                        }
                        catch { } // if guide is already opened, don't open again
                    }

                }
            }
        }

        /// <summary>
        /// When a device is chosen, Load returns default data, 500 tickets, if there is no save
        /// file. When there is no device, only GuideIsOpen is cleared, so the next Update reopens
        /// the selector as long as A is not held.
        /// </summary>
        public void FinishedSetStorageDevice(IAsyncResult result)
        {

            Game1.Device = Microsoft.Xna.Framework.Storage.StorageDevice.EndShowSelector(result);
            if (Game1.Device != null)
            {
                Visible = false;
                Game1.SavedData = cPlayerSavedData.Load(Game1.Device);
                cSlotGame.Tickets = Game1.SavedData.Tickets;
                return;
            }
            GuideIsOpen = false; // DIDN'T FINISH BECAUSE NO DEVICE WAS SELECTED, SO GUIDE SHOULD BE ALLOWED TO BE OPENED AGAIN
        }

        /// <summary>
        /// Draws the game.
        /// </summary>
        public void Draw()
        {
            // The prompt is drawn after the splash, so it appears on top of the image at 470, 560.
            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            Game1.spriteBatch.Draw(SplashScreen, ZeroPosition, Color.White);
            if (PressAVisible) 
            { 
                Game1.spriteBatch.Draw(PressA, PressAPosition, Color.White); 
            }
            Game1.spriteBatch.End();
        }
    }
}

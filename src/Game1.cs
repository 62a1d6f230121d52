/*
 * Runs a splash screen first and then three slot machines kept in one array, updating and drawing
 * only the visible ones. LoadContent builds the audio, the splash and the machines. Each frame,
 * Update passes control either to the splash alone or, once the splash is hidden, to
 * shoulder-button switching and then to the visible machines. Static fields share the graphics,
 * audio, pad states, trial lock and exit flag with the rest of the program. The previous frame's
 * pad state is kept so that a press counts only on the frame it begins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace BrideBex
{
    /// <summary>
    /// The game: the splash, then the slot machines, which slide in and out on the shoulder buttons.
    /// </summary>
    class Game1 : Game
    {
        /// <summary>
        /// Cocktail takes the value of Intro, so both names stand for 0 and compare equal.
        /// </summary>
        public enum GameTypes { Intro, Rodeo, Fish, Cocktail = Intro }

#region Shared State
        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static ContentManager ContentManager;
        public static SoundBank soundBank;

        public static PlayerIndex CurrentController = PlayerIndex.One;
        public static StorageDevice Device;
        public static cPlayerSavedData SavedData;
        public static bool IsLocked = true;
        public static GameTypes CurrentGame = GameTypes.Intro;
        /// <summary>
        /// Both stay at their defaults while the splash shows, because Update reads the pad only
        /// after the splash is gone.
        /// </summary>
        public static GamePadState CurrentGamePadState, LastGamePadState;
        public static bool ExitGame;
#endregion

        AudioEngine audioEngine;
        WaveBank waveBank;

        public cMiroLioSplash Splash;
        public cSlotGame[] Machines;
        public int CurrentMachine;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // The switching code parks an incoming machine at X = 1280 or -1280, which is one full
            // back-buffer width off either edge.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            ContentManager = Content;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The engine is created first because both bank constructors take it.
            audioEngine = new AudioEngine("Content\\Sound.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Sound Bank.xsb");

            Splash = new cMiroLioSplash();
            Splash.LoadContent(Content);

            // Array order sets the rotation: index 0 is cocktail, 1 is rodeo and 2 is fish.
            Machines = new cSlotGame[] { new cCocktailSlots(), new cRodeoSlots(), new cFishSlots() };
            foreach (cSlotGame Machine in Machines)
            {
                Machine.LoadContent(Content);
                Machine.Start();
                Machine.Visible = false;
            }
            // CurrentMachine is still 0 here, so the cocktail machine is the first one shown.
            Machines[CurrentMachine].Visible = true;

            Splash.Start();
        }

        bool Sliding()
        {
            foreach (cSlotGame Machine in Machines)
            {
                if (Machine.SlideLeft || Machine.SlideRight || Machine.SlideFromLeft || Machine.SlideFromRight)
                {
                    return true;
                }
            }
            return false;
        }

        void UpdateSwitching()
        {
            // No switch happens while CanSpin is false or any machine is still sliding. A press
            // during a spin or a slide is dropped, not queued.
            if (!cSlotGame.CanSpin || Sliding())
            {
                return;
            }

            // A shoulder counts only on the frame it goes from released to pressed, so holding it
            // switches once. If both shoulders go down together, the right one wins.
            if (CurrentGamePadState.Buttons.RightShoulder == ButtonState.Pressed && LastGamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                Machines[CurrentMachine].SlideLeft = true;
                // Wraps forward: with three machines, index 2 becomes (2 + 1) % 3 = 0.
                CurrentMachine = (CurrentMachine + 1) % Machines.Length;
                Machines[CurrentMachine].Visible = true;
                Machines[CurrentMachine].ScreenPosition.X = 1280;
                Machines[CurrentMachine].SlideFromRight = true;
            }
            else if (CurrentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed && LastGamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                Machines[CurrentMachine].SlideRight = true;
                // Adding Length before subtracting keeps the operand non-negative. Index 0 becomes
                // (0 + 3 - 1) % 3 = 2, whereas (0 - 1) % 3 would give -1 in C#.
                CurrentMachine = (CurrentMachine + Machines.Length - 1) % Machines.Length;
                Machines[CurrentMachine].Visible = true;
                Machines[CurrentMachine].ScreenPosition.X = -1280;
                Machines[CurrentMachine].SlideFromLeft = true;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            audioEngine.Update();

            if (Splash.Visible)
            {
                Splash.Update(gameTime);
            }
            else
            {
                CurrentGamePadState = GamePad.GetState(CurrentController);
                IsLocked = Guide.IsTrialMode;

                // Switching runs before the machine updates, so an incoming machine is updated on
                // the same frame it is made visible. During a slide, both machines are updated and
                // drawn.
                UpdateSwitching();
                foreach (cSlotGame Machine in Machines)
                {
                    if (Machine.Visible)
                    {
                        Machine.Update(gameTime);
                    }
                }

                // Saved after the machine updates, so Last holds the previous frame's state
                // throughout them.
                LastGamePadState = CurrentGamePadState;
                if (ExitGame)
                {
                    Exit();
                }
            }

            // Entries in Game.Components, such as an added test driver, are updated here, after
            // the game's own logic for the frame.
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (Splash.Visible)
            {
                Splash.Draw();
            }
            else
            {
                foreach (cSlotGame Machine in Machines)
                {
                    if (Machine.Visible)
                    {
                        Machine.Draw();
                    }
                }
            }

            base.Draw(gameTime);
        }
    }
}

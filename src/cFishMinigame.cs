/*
 * Runs a pick-three-of-five treasure chest bonus round, drawn over the slot screen at
 * OffsetPosition. Start rolls hidden amounts for five chests, builds two bubble emitters once and
 * starts the music. Update moves a marker among the closed chests from gamepad presses and opens
 * the marked chest on A, adding its amount to WinAmount. After the third chest it writes WinAmount
 * times cSlotGame.Bet into cSlotGame.WinCoins. Input is ignored while cSlotGame.WinCoins is above
 * zero or the pay table is fading in, and the Position field is reused as scratch space for chest,
 * bubble and text coordinates in both Update and Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;

namespace BrideBex
{
    class cFishMinigame : cMinigame
    {
        /// <summary>
        /// Chest images indexed by ChestShape values; Start resets every chest's shape to 0 and
        /// Update sets it to 2 when that chest is opened.
        /// </summary>
        Texture2D[] ChestFrames = new Texture2D[3];
        Texture2D Marker;

        /// <summary>
        /// Index 0 to 4 of the chest under the marker; the move code in Update steps past opened
        /// chests.
        /// </summary>
        int MarkerNumber = 0;
        /// <summary>
        /// Chests opened this round; the third opening ends the round and pays out.
        /// </summary>
        int ChestsOpened = 0;
        /// <summary>
        /// The per-chest arrays are indexed 0 to 4 in the same order as the marker positions and
        /// the chest slots in Draw.
        /// </summary>
        int[] ChestShape = new int[5];
        int[] ChestAmount = new int[5];
        bool[] ChestOpened = new bool[5];
        /// <summary>
        /// The amount shown over an opened chest; Start and SetupAmounts keep it in step with
        /// ChestAmount.
        /// </summary>
        string[] ChestText = new string[5];

        /// <summary>
        /// Drives only the one-in-ten per-frame chance of an ambient bubble and lives as long as
        /// the object.
        /// </summary>
        System.Random BubbleRandom = new System.Random();

        LineEmitter BubblesParticles = null;
        LineEmitter ChestBubblesParticles = null;
        SpriteBatchRenderer ParticleRenderer = null;

        String InstructionsText = "Choose three chests:";
        String WinText = "Good Luck!";

        /// <summary>
        /// Screen origin of the ambient bubble line before OffsetPosition is added.
        /// </summary>
        Vector2 BubblePosition = new Vector2(226, 313);

        public SpriteFont MinigameFontGlyphs;

        bool MarkerOn = false;

        /// <summary>
        /// Each cue is disposed and replaced before it is replayed, so only one instance of each
        /// sound is held.
        /// </summary>
        Cue Blip = null;
        Cue ChestOpen = null;
        Cue UIError = null;

        /// <summary>
        /// The emitters' bubble texture is not loaded here but in Start, through
        /// Game1.ContentManager.
        /// </summary>
        public override void LoadContent(ContentManager Content)
        {
            Background = Content.Load<Texture2D>("FishSlots\\MiniGameBkg");

            MinigameFontGlyphs = Content.Load<SpriteFont>("FishSlots\\BAngels32");
            // Unknown glyphs render as a space; the spacing adjustment subtracts zero and leaves
            // the font unchanged.
            MinigameFontGlyphs.DefaultCharacter = ' '; MinigameFontGlyphs.Spacing -= (0.0f);

            ChestFrames[0] = Content.Load<Texture2D>("FishSlots\\TreasureChest_01");
            ChestFrames[1] = Content.Load<Texture2D>("FishSlots\\TreasureChest_02");
            ChestFrames[2] = Content.Load<Texture2D>("FishSlots\\TreasureChest_03");
            Marker = Content.Load<Texture2D>("FishSlots\\Marker");
        }

        /// <summary>
        /// The previous Blip cue is disposed before a fresh one is fetched, so rapid presses
        /// restart the sound instead of piling up cues.
        /// </summary>
        private void PlayBlip()
        {
            if (Blip != null) { Blip.Dispose(); Blip = null; }
            Blip = Game1.soundBank.GetCue("Blip");
            Blip.Play();
        }

        private void PlayUIError()
        {
            if (UIError != null) { UIError.Dispose(); UIError = null; }
            UIError = Game1.soundBank.GetCue("UIError");
            UIError.Play();
        }

        /// <summary>
        /// Call before the first Update or Draw, because both use the emitters and ParticleRenderer
        /// created here.
        /// </summary>
        public override void Start()
        {
            MarkerNumber = 0;
            ChestsOpened = 0;

            System.Random Random = new Random();
            for (int i1 = 0; i1 < 5; i1++)
            {
                ChestOpened[i1] = false;
                // SetupAmounts below writes both ChestAmount and ChestText again, so these
                // starting values are replaced.
                ChestAmount[i1] = 100 * Random.Next(1, 10);
                ChestShape[i1] = 0;
                ChestText[i1] = ChestAmount[i1].ToString();
            }
            // Running total of the opened chests' amounts, before the bet is applied.
            WinAmount = 0;
            SetupAmounts();
            //ProjectMercury
            if (BubblesParticles == null)
            {
                BubblesParticles = new LineEmitter();
                BubblesParticles.Budget = 5000;
                BubblesParticles.Length = 453;
                BubblesParticles.EmitBothWays = false;
                BubblesParticles.ReleaseColour = Color.White.ToVector3();
                BubblesParticles.ReleaseQuantity = 1;
                BubblesParticles.ReleaseRotation = new ProjectMercury.VariableFloat() { Value = 0, Variation = 0 };
                BubblesParticles.ReleaseScale = new ProjectMercury.VariableFloat() { Value = 16, Variation = 8 };
                BubblesParticles.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = -50f, Variation = 1f };
                BubblesParticles.ReleaseOpacity = new ProjectMercury.VariableFloat() { Value = 0.2f, Variation = 0f }; ;
                BubblesParticles.Term = 25;

                OpacityModifier bubbleFader = new OpacityModifier();
                bubbleFader.Initial = 0.40f;
                bubbleFader.Ultimate = 0.05f;
                BubblesParticles.Modifiers.Add(bubbleFader);

                LinearGravityModifier bubbleRiser = new LinearGravityModifier();
                // A negative Y pull draws bubbles toward the top of the screen, because screen Y
                // grows downward.
                bubbleRiser.Gravity = new Vector2(0, -25f);
                BubblesParticles.Modifiers.Add(bubbleRiser);

                ParticleRenderer = new SpriteBatchRenderer();
                ParticleRenderer.GraphicsDeviceService = Game1.graphics;

                BubblesParticles.ParticleTexture = Game1.ContentManager.Load<Texture2D>("FishSlots\\Bubbles");

                BubblesParticles.ParticleTextureAssetName = "Content\\FishSlots\\Bubbles";

                BubblesParticles.Initialise(5000, 25);

                // Bubbles released around an opened chest
                ChestBubblesParticles = new LineEmitter();
                ChestBubblesParticles.Budget = 5000;
                ChestBubblesParticles.Length = 91;
                ChestBubblesParticles.EmitBothWays = false;
                ChestBubblesParticles.ReleaseColour = Color.White.ToVector3();
                // A hundred bubbles per trigger, so each opened chest gets a single burst.
                ChestBubblesParticles.ReleaseQuantity = 100;
                ChestBubblesParticles.ReleaseRotation = new ProjectMercury.VariableFloat() { Value = 0, Variation = 0 };
                ChestBubblesParticles.ReleaseScale = new ProjectMercury.VariableFloat() { Value = 16, Variation = 0.5f };
                ChestBubblesParticles.ReleaseSpeed = new ProjectMercury.VariableFloat() { Value = 50f, Variation = 1f };
                ChestBubblesParticles.ReleaseOpacity = new ProjectMercury.VariableFloat() { Value = 0.2f, Variation = 0f }; ;
                ChestBubblesParticles.Term = 15;

                bubbleFader = new OpacityModifier();
                bubbleFader.Initial = 0.40f;
                bubbleFader.Ultimate = 0.05f;
                ChestBubblesParticles.Modifiers.Add(bubbleFader);

                bubbleRiser = new LinearGravityModifier();
                bubbleRiser.Gravity = new Vector2(0, -50f);
                ChestBubblesParticles.Modifiers.Add(bubbleRiser);

                ChestBubblesParticles.ParticleTexture = Game1.ContentManager.Load<Texture2D>("FishSlots\\Bubbles");
                ChestBubblesParticles.ParticleTextureAssetName = "Content\\FishSlots\\Bubbles";
                ChestBubblesParticles.Initialise();
            }

            InstructionsText = "Choose three chests:";
            WinText = "Good Luck!";

            // Runs on every Start, not only when the renderer is first created.
            ParticleRenderer.LoadContent(Game1.ContentManager);

            MarkerOn = true;
            // The quantity is raised to 100 for one opening burst, then set back to 1 so the
            // random triggers in Update release single bubbles.
            BubblesParticles.ReleaseQuantity = 100;
            BubblesParticles.Trigger(BubblePosition + OffsetPosition);
            BubblesParticles.ReleaseQuantity = 1;

            ChestsOpened = 0;

            System.GC.Collect();

            // Update stops and disposes this cue after the third chest.
            BackgroundMusic = Game1.soundBank.GetCue("MiniGame_Fish");
            BackgroundMusic.Play();
            base.Start();
        }

        /// <summary>
        /// Gives every chest 5 to 50 in steps of 5 (5 * Next(10) + 5), then twice picks a random
        /// chest and gives it 100 to 365 in steps of 5. Both picks can land on the same chest,
        /// which leaves only one high chest. For example, Next(50) = 10 and Next(5) = 3 give 50 +
        /// 100 + 15 = 165.
        /// </summary>
        public void SetupAmounts()
        {
            System.Random Random = new Random();

            for (int i1 = 0; i1 < 5; i1++)
            {
                ChestAmount[i1] = 5 * Random.Next(10) + 5;
                ChestText[i1] = ChestAmount[i1].ToString();
            }

            for (int i2 = 0; i2 < 2; i2++)
            {
                int RandomChestPos = Random.Next(5);
                ChestAmount[RandomChestPos] = 5 * Random.Next(50) + 100 + Random.Next(5) * 5;
                ChestText[RandomChestPos] = ChestAmount[RandomChestPos].ToString();
            }
        }

        /// <summary>
        /// Particles update every frame even while input is blocked, so bubbles keep moving after
        /// the round ends.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //Logic
            //Controls - Left, Right, Choose

            //Particles
            if (BubbleRandom.Next(100) < 10)
            {
                BubblesParticles.Trigger(BubblePosition + OffsetPosition);
            }

            BubblesParticles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            ChestBubblesParticles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            // After the third chest sets WinCoins, or while the pay table fades in, input is
            // skipped, and LastGamePadState is not refreshed on these frames either.
            if (cSlotGame.WinCoins > 0 || cSlotGame.PayTableFadeIn)
            {
                return;
            }

            {
                // Acts only on the frame the D-pad press starts or the stick first crosses 0.25,
                // so holding the direction does not repeat the move.
                if ((GamePad.GetState(Game1.CurrentController).DPad.Right == ButtonState.Pressed && LastGamePadState.DPad.Right != ButtonState.Pressed) ||
                    (GamePad.GetState(Game1.CurrentController).ThumbSticks.Left.X > 0.25f && LastGamePadState.ThumbSticks.Left.X < 0.25f))
                {
                    PlayBlip();
                    MarkerNumber++;

                    // Wraps from 4 to 0, then the loop steps past opened chests; it ends only if
                    // some chest is still closed, which holds during the first three openings.
                    if (MarkerNumber > 4)
                    {
                        MarkerNumber = 0;
                    }

                    while (ChestOpened[MarkerNumber] == true)
                    {
                        MarkerNumber++;
                        if (MarkerNumber > 4)
                        {
                            MarkerNumber = 0;
                        }
                    }
                }
                // Mirrors the right move: wraps from 0 to 4 and steps left past opened chests.
                if ((GamePad.GetState(Game1.CurrentController).DPad.Left == ButtonState.Pressed && LastGamePadState.DPad.Left != ButtonState.Pressed) ||
                    (GamePad.GetState(Game1.CurrentController).ThumbSticks.Left.X < -0.25f && LastGamePadState.ThumbSticks.Left.X > -0.25f))
                {
                    PlayBlip();
                    MarkerNumber--;
                    if (MarkerNumber < 0)
                    {
                        MarkerNumber = 4;
                    }
                    while (ChestOpened[MarkerNumber] == true)
                    {
                        MarkerNumber--;
                        if (MarkerNumber < 0)
                        {
                            MarkerNumber = 4;
                        }
                    }
                }

                // The marker stays on a chest after it is opened until the player moves, so A can
                // land on an opened chest and then plays the error sound.
                if (GamePad.GetState(Game1.CurrentController).Buttons.A == ButtonState.Pressed && LastGamePadState.Buttons.A != ButtonState.Pressed)
                {
                    if (ChestOpened[MarkerNumber] == false)
                    {
                        ChestsOpened++;

                        // The prompt counts down, and any opening past the second shows Game Over.
                        if (ChestsOpened == 1)
                        {
                            InstructionsText = "Choose two more chests:";
                        }
                        else if (ChestsOpened == 2)
                        {
                            InstructionsText = "Choose one more chest:";
                        }
                        else
                        {
                            InstructionsText = "Game Over!";
                        }

                        // These are the same marker coordinates Draw uses; the (100, 50) added
                        // below moves the start of the bubble burst away from the marker's
                        // top-left corner.
                        switch (MarkerNumber)
                        {
                            case 0:
                                Position.X = 0;
                                Position.Y = 130;
                                break;
                            case 1:
                                Position.X = 113;
                                Position.Y = 151;
                                break;
                            case 2:
                                Position.X = 272;
                                Position.Y = 137;
                                break;
                            case 3:
                                Position.X = 0;
                                Position.Y = 222;
                                break;
                            case 4:
                                Position.X = 216;
                                Position.Y = 218;
                                break;
                        }

                        Position.X += 100;
                        Position.Y += 50;

                        //PICK A CHEST BUBBLES!

                        ChestBubblesParticles.Trigger(Position + OffsetPosition);

                        // Shape 2 selects the open-chest frame in Draw, and ChestOpened makes the
                        // marker skip this chest from now on.
                        ChestShape[MarkerNumber] = 2;
                        if (ChestOpen != null) { ChestOpen.Dispose(); ChestOpen = null; }
                        ChestOpen = Game1.soundBank.GetCue("ChestOpen");
                        ChestOpen.Play();
                        ChestOpened[MarkerNumber] = true;
                        WinAmount += ChestAmount[MarkerNumber];
                        // Example: chests of 25, 165 and 40 give a WinAmount of 230, and with a
                        // bet of 2 the text reads Won: 460 (230x2).
                        int WinCoins = WinAmount * cSlotGame.Bet;

                        WinText = "Won: " + WinCoins + " (" + WinAmount + "x" + cSlotGame.Bet + ")";

                        // On the third chest the music stops, and a WinCoins above zero blocks
                        // further input at the top of Update.
                        if (ChestsOpened == 3)
                        {
                            BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
                            BackgroundMusic.Dispose();
                            BackgroundMusic = null;
                            cSlotGame.WinCoins = WinCoins;
                        }
                    }
                    else
                    {
                        PlayUIError();
                    }
                }
            }

            // Stored after all the checks, so the next frame's edge tests compare against this
            // frame's state.
            LastGamePadState = GamePad.GetState(Game1.CurrentController);
        }

        /// <summary>
        /// Expects Game1.spriteBatch to be begun on entry and leaves it begun. The batch is ended
        /// around the particle rendering and reopened in Immediate alpha-blend mode, so the chests
        /// sit under the bubbles and the marker and text sit over them.
        /// </summary>
        public override void Draw()
        {
            Position.X = OffsetPosition.X;
            Position.Y = OffsetPosition.Y;
            Game1.spriteBatch.Draw(Background, Position, Color.White);

            // The chest slots use their own fixed offsets, separate from the marker and bubble
            // coordinates.
            Position.X = 21; Position.Y = 106;
            Game1.spriteBatch.Draw(ChestFrames[ChestShape[0]], Position + OffsetPosition, Color.White);
            Position.X = 142; Position.Y = 129;
            Game1.spriteBatch.Draw(ChestFrames[ChestShape[1]], Position + OffsetPosition, Color.White);
            Position.X = 305; Position.Y = 106;
            Game1.spriteBatch.Draw(ChestFrames[ChestShape[2]], Position + OffsetPosition, Color.White);


            Position.X = 35; Position.Y = 202;
            Game1.spriteBatch.Draw(ChestFrames[ChestShape[3]], Position + OffsetPosition, Color.White);
            Position.X = 253; Position.Y = 187;
            Game1.spriteBatch.Draw(ChestFrames[ChestShape[4]], Position + OffsetPosition, Color.White);


            Game1.spriteBatch.End();
            //ProjectMercury
            ParticleRenderer.RenderEmitter(ChestBubblesParticles);
            ParticleRenderer.RenderEmitter(BubblesParticles);

            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);


            if (MarkerOn)
            {
                switch (MarkerNumber)
                {
                    case 0:
                        Position.X = 0;
                        Position.Y = 130;
                        break;
                    case 1:
                        Position.X = 113;
                        Position.Y = 151;
                        break;
                    case 2:
                        Position.X = 272;
                        Position.Y = 137;
                        break;
                    case 3:
                        Position.X = 0;
                        Position.Y = 222;
                        break;
                    case 4:
                        Position.X = 216;
                        Position.Y = 218;
                        break;
                }

                Game1.spriteBatch.Draw(Marker, Position + OffsetPosition, Color.White);
            }

            if (ChestOpened[0])
            {
                // Centres the amount on x = 92 by subtracting half its measured width; a string 60
                // pixels wide starts at 62.
                Position.X = 92 - MinigameFontGlyphs.MeasureString(ChestText[0]).X / 2;
                Position.Y = 138;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, ChestText[0], Position + OffsetPosition, Color.White);
            }
            if (ChestOpened[1])
            {
                Position.X = 213 - MinigameFontGlyphs.MeasureString(ChestText[1]).X / 2;
                Position.Y = 161;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, ChestText[1], Position + OffsetPosition, Color.White);
            }
            if (ChestOpened[2])
            {
                Position.X = 376 - MinigameFontGlyphs.MeasureString(ChestText[2]).X / 2;
                Position.Y = 138;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, ChestText[2], Position + OffsetPosition, Color.White);
            }
            if (ChestOpened[3])
            {
                Position.X = 106 - MinigameFontGlyphs.MeasureString(ChestText[3]).X / 2;
                Position.Y = 234;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, ChestText[3], Position + OffsetPosition, Color.White);
            }

            if (ChestOpened[4])
            {
                Position.X = 324 - MinigameFontGlyphs.MeasureString(ChestText[4]).X / 2;
                Position.Y = 219;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, ChestText[4], Position + OffsetPosition, Color.White);
            }

            // Centres each line across a width of 450 pixels: a string 200 pixels wide starts at
            // (450 - 200) / 2 = 125.
            Game1.spriteBatch.DrawString(MinigameFontGlyphs, InstructionsText, new Vector2((450 - MinigameFontGlyphs.MeasureString(InstructionsText).X) / 2, 5) + OffsetPosition, Color.White);
            Game1.spriteBatch.DrawString(MinigameFontGlyphs, WinText, new Vector2((450 - MinigameFontGlyphs.MeasureString(WinText).X) / 2, 50) + OffsetPosition, Color.White);
        }
    }
}

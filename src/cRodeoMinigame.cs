/*
 * Runs a rodeo bonus round in which twelve steers sit in a ring, each holding a payout, and a
 * press of A sends the lasso stepping around the ring, first fast and then slow, until it stops on
 * one steer. Start resets the ring and calls SetupAmounts to assign payouts. Update advances the
 * lasso and settles each stop, and Draw renders the ring, rope, lasso, smoke burst and labels from
 * the same per-position arrays. Landing on an uncaught steer adds its amount times cSlotGame.Bet
 * to WinAmount and waits for another press. Landing on an already caught steer hands WinAmount to
 * cSlotGame.WinCoins, and Update then freezes the lasso while WinCoins stays above zero.
 * LoadContent must run before Draw, and Start before Update, because Start creates the particle
 * emitter that Update uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;
using ProjectMercury.Modifiers;


namespace BrideBex
{
    class cRodeoMinigame : cMinigame
    {
        Texture2D Lasso;
        Texture2D[] SteerImages = new Texture2D[2];
        Texture2D pixel;
        ProjectMercury.Emitters.CircleEmitter BalloonPopParticles;
        ProjectMercury.Renderers.SpriteBatchRenderer ParticleRenderer;
        Vector2 LassoOffset = new Vector2(0, -10);
        Vector2 ParticleOffset = new Vector2(31, 25);
        /// <summary>
        /// Index 0–11 of the steer the lasso points at, in GetSteerPosition's ring order; it wraps
        /// with % 12 as it steps.
        /// </summary>
        int CurrentSteer;
        /// <summary>
        /// Steps left in the current spin, taken at the short interval first and then at the long
        /// one; both are zero between spins.
        /// </summary>
        int FastSteers;
        int SlowSteers;
        /// <summary>
        /// Seconds gathered since the last step; a step happens each time this reaches
        /// SteerTimeMax, the current interval in seconds.
        /// </summary>
        double SteerTimer;
        double SteerTimeMax;

        /// <summary>
        /// Per-position state indexed like GetSteerPosition. SteerShape is 0 for uncaught and 1 for
        /// caught, and it also serves as the index into SteerImages.
        /// </summary>
        int[] SteerShape = new int[12];
        /// <summary>
        /// Payout multiplier for each position; Update multiplies it by cSlotGame.Bet when the
        /// lasso stops there.
        /// </summary>
        int[] SteerAmount = new int[12];
        bool[] SteerCaught = new bool[12];
        string[] SteerAmountText = new string[12];
        Cue SpinTillWin;
        public SpriteFont MinigameFontGlyphs;
        Random RandomStopSpot = new Random();
        /// <summary>
        /// True while the round waits for a press of A, false while the lasso is spinning; it also
        /// gates the prompt in Draw.
        /// </summary>
        bool DisplayPressA = true;
        string PressA = "Press % to Lasso";
        string WinText = "Good Luck!";
        Vector2 RopeStart = new Vector2(220, 124);
        Vector2 RopeEnd = Vector2.Zero;
        Vector2 MinigameTextPosition = Vector2.Zero;

        /// <summary>
        /// Kept so PlayBlip can dispose the previous cue before starting the next one.
        /// </summary>
        Cue Blip;
        float distance;
        float angle;

        public override void LoadContent(ContentManager Content)
        {
            Background = Content.Load<Texture2D>("RodeoSlots\\MinigameBackground");
            Lasso = Content.Load<Texture2D>("RodeoSlots\\Lasso");

            MinigameFontGlyphs = Content.Load<SpriteFont>("RodeoSlots\\Edmunds24");
            MinigameFontGlyphs.DefaultCharacter = ' ';
            MinigameFontGlyphs.Spacing -= 0f;
            SteerImages[0] = Content.Load<Texture2D>("RodeoSlots\\bull");
            SteerImages[1] = Content.Load<Texture2D>("RodeoSlots\\bullhead");
            pixel = Content.Load<Texture2D>("RodeoSlots\\Pixel");


        }
        public override void Start()
        {
            WinAmount = 0;
            Random RandomNumber = new Random();
            // Every slot has to be zeroed first, because SetupAmounts only claims slots whose
            // amount is still zero.
            for (int v = 0; v < 12; v++)
            {
                SteerCaught[v] = false;
                SteerAmount[v] = 0;
                SteerShape[v] = 0;
                SteerAmountText[v] = SteerAmount[v].ToString();
            }
            int LoseSpot = RandomNumber.Next(12);

            SteerAmount[LoseSpot] = 0;
            SteerAmountText[LoseSpot] = "End";
            WinText = "Good Luck!";
            WinAmount = 0;
            SetupAmounts();

            // Smoke burst that Update triggers where a spin stops, fading from opacity 0.6 to 0
            // over its two-second term.
            BalloonPopParticles = new CircleEmitter();
            BalloonPopParticles.Budget = 5000;
            BalloonPopParticles.Radiate = true;
            BalloonPopParticles.Radius = 16;
            BalloonPopParticles.Ring = true;
            BalloonPopParticles.ReleaseColour = Color.White.ToVector3();
            BalloonPopParticles.ReleaseQuantity = 10;
            BalloonPopParticles.ReleaseRotation = new VariableFloat { Value = 3.14f, Variation = 3.14f };
            BalloonPopParticles.ReleaseScale = new VariableFloat { Value = 100, Variation = 50 };
            BalloonPopParticles.ReleaseSpeed = new VariableFloat { Value = 10, Variation = 1 };
            BalloonPopParticles.ReleaseOpacity = new VariableFloat { Value = 0.2f, Variation = 0 };
            BalloonPopParticles.Term = 2.0f;
            BalloonPopParticles.BlendMode = ProjectMercury.Emitters.EmitterBlendMode.Alpha;

            OpacityModifier SmokeOpacity = new OpacityModifier();
            SmokeOpacity.Initial = 0.6f;
            SmokeOpacity.Ultimate = 0;
            BalloonPopParticles.Modifiers.Add(SmokeOpacity);
            
            ParticleRenderer = new ProjectMercury.Renderers.SpriteBatchRenderer()
            {
                GraphicsDeviceService = Game1.graphics
            };

            BalloonPopParticles.Initialise();
            BalloonPopParticles.ParticleTexture = Game1.ContentManager.Load<Texture2D>("RodeoSlots\\Smoke");
            BalloonPopParticles.ParticleTextureAssetName = "Content\\RodeoSlots\\Smoke";
            ParticleRenderer.LoadContent(Game1.ContentManager);

            DisplayPressA = true;

            GC.Collect();
            BackgroundMusic = Game1.soundBank.GetCue("RS_MiniGameMusic");
            BackgroundMusic.Play();
            base.Start();
        }
        /// <summary>
        /// Makes twelve draws in total (6 + 3 + 3), each claiming a distinct slot whose amount is
        /// still zero, so afterwards every slot holds a nonzero amount. The while loops always
        /// finish, since the k-th draw still has 13 − k empty slots. Small payouts are 5, 10 or 15;
        /// middle ones run 50–95; large ones run 150–345, all in steps of 5 (Next(40) = 39 gives
        /// 5·39 + 150 = 345). It also picks a random starting steer.
        /// </summary>
        public void SetupAmounts()
        {
            Random RandomNumber = new Random();
            int FindSpot = 0;
            for (int v = 0; v < 6; v++)
            {
                FindSpot = RandomNumber.Next(12);
                while (SteerAmount[FindSpot] != 0)
                {
                    FindSpot = RandomNumber.Next(12);
                }
                SteerAmount[FindSpot] = 5 * RandomNumber.Next(3) + 5;
                SteerAmountText[FindSpot] = SteerAmount[FindSpot].ToString();
            }

            for (int v = 0; v < 3; v++)
            {
                FindSpot = RandomNumber.Next(12);
                while (SteerAmount[FindSpot] != 0)
                {
                    FindSpot = RandomNumber.Next(12);
                }
                SteerAmount[FindSpot] = 5 * RandomNumber.Next(10) + 50;
                SteerAmountText[FindSpot] = SteerAmount[FindSpot].ToString();
            }
            for (int v = 0; v < 3; v++)
            {
                FindSpot = RandomNumber.Next(12);
                while (SteerAmount[FindSpot] != 0)
                {
                    FindSpot = RandomNumber.Next(12);
                }
                SteerAmount[FindSpot] = 5 * RandomNumber.Next(40) + 150;
                SteerAmountText[FindSpot] = SteerAmount[FindSpot].ToString();
            }

            CurrentSteer = RandomNumber.Next(12);
        }
        /// <summary>
        /// Replaces the previous blip cue rather than stacking cues, so only one Blip is held at a
        /// time.
        /// </summary>
        private void PlayBlip()
        {
            if (Blip != null)
            {
                Blip.Dispose();
                Blip = null;
            }
            Blip = Game1.soundBank.GetCue("Blip");
            Blip.Play();
        }
        public override void Update(GameTime gameTime)
        {
            // The particles keep updating during the payout freeze below, so a burst finishes
            // fading.
            BalloonPopParticles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            // While a win is being paid out, the lasso neither moves nor accepts input.
            if (cSlotGame.WinCoins > 0)
                return;

            if (!DisplayPressA)
            {
                SteerTimer += gameTime.ElapsedGameTime.TotalSeconds;
                if (SteerTimer >= SteerTimeMax)
                {
                    // Subtracting instead of zeroing carries leftover time into the next step, so
                    // step spacing stays even at any frame rate; at a 0.125 s interval a timer of
                    // 0.14 leaves 0.015.
                    SteerTimer -= SteerTimeMax;
                    // Worked example: with FastSteers = 10, SlowSteers = 3 and CurrentSteer = 5,
                    // the lasso takes 10 steps at 0.125 s and 3 at 0.25 s (2 s in all) and stops
                    // on (5 + 13) % 12 = 6.
                    if (FastSteers > 0)
                    {
                        PlayBlip();
                        CurrentSteer++;
                        CurrentSteer %= 12;
                        FastSteers--;
                        if (FastSteers <= 0)
                        {
                            // The last fast step switches to the slower interval for the remaining
                            // steps.
                            SteerTimeMax = .25;
                        }
                    }
                    else if (SlowSteers > 0)
                    {
                        PlayBlip();
                        CurrentSteer++;
                        CurrentSteer %= 12;
                        SlowSteers--;
                        if (SlowSteers <= 0)
                        {
                            // The spin has ended, so the smoke bursts at the stopped steer,
                            // shifted by ParticleOffset and the minigame offset.
                            Position = GetSteerPosition(CurrentSteer) + ParticleOffset;
                            BalloonPopParticles.Trigger(Position + cMinigame.OffsetPosition);
                            // Stopping on a steer caught earlier ends the round and pays out the
                            // amount won so far.
                            if (SteerShape[CurrentSteer] == 1)
                            {
                                WinText = "Won: " + WinAmount;
                                BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
                                BackgroundMusic.Dispose();
                                BackgroundMusic = null;
                                cSlotGame.WinCoins = WinAmount;
                            }
                            else
                            {
                                
                                if (SpinTillWin != null)
                                {
                                    SpinTillWin.Dispose();
                                    SpinTillWin = null;
                                }
                                SpinTillWin = Game1.soundBank.GetCue("SpinTillWin");
                                SpinTillWin.Play();
                                // For example, a steer worth 50 with a Bet of 3 adds 150 to
                                // WinAmount.
                                WinAmount += SteerAmount[CurrentSteer] * cSlotGame.Bet;
                                WinText = "Won: " + WinAmount;
                                // Marking the steer caught hides its amount label and makes any
                                // later stop here end the round.
                                SteerShape[CurrentSteer] = 1;
                                DisplayPressA = true;
                            }
                        }
                    }
                }
            }

            GamePadState gamepadstate = Game1.CurrentGamePadState;
            // Comparing with last frame's state means a held button starts only one spin.
            if (gamepadstate.Buttons.A == ButtonState.Pressed)
            {
                if (Game1.LastGamePadState.Buttons.A != ButtonState.Pressed)
                {
                    if (DisplayPressA)
                    {
                        DisplayPressA = false;
                        // A spin takes 6–29 fast steps and 2–13 slow steps, so the total of 8–42
                        // steps picks the landing spot.
                        FastSteers = 6 + RandomStopSpot.Next(12 * 2);
                        SlowSteers = 2 + RandomStopSpot.Next(6 * 2);
                        SteerTimer = 0;
                        SteerTimeMax = .125;
                    }
                }
            }
        }
        /// <summary>
        /// Expects Game1.spriteBatch to be begun by the caller. It ends the batch for the particle
        /// renderer and then begins it again in Immediate mode with alpha blending, leaving it open
        /// on return.
        /// </summary>
        public override void Draw()
        {
            Position.X = cMinigame.OffsetPosition.X;
            Position.Y = cMinigame.OffsetPosition.Y;

            Game1.spriteBatch.Draw(Background, cMinigame.OffsetPosition, Color.White);

            for (int v = 0; v < 12; v++)
            {

                Position = GetSteerPosition(v);
                // SteerShape selects the image, so uncaught steers show SteerImages[0] and caught
                // ones SteerImages[1].
                Game1.spriteBatch.Draw(SteerImages[SteerShape[v]], Position + cMinigame.OffsetPosition, Color.White);
            }

            // The rope runs from a fixed anchor to 30 pixels right of the current steer's
            // position; its length and angle come from the vector between those points.
            RopeStart = new Vector2(220, 124);
            RopeEnd = GetSteerPosition(CurrentSteer);
            RopeEnd.X += 30;
            distance = Vector2.Distance(RopeStart, RopeEnd);
            angle = (float)Math.Atan2((RopeEnd.Y - RopeStart.Y),
                                   (RopeEnd.X - RopeStart.X));
            int RopeWidth = 3;
            // The pixel texture is rotated by the angle and stretched to distance × RopeWidth to
            // draw a line. The origin of (0, 0.5) rotates it about its left middle, and RopeWidth
            // / 2 is integer division, so the line is lifted by 1 pixel.
            Game1.spriteBatch.Draw(pixel, RopeStart - new Vector2(0, RopeWidth / 2) + cMinigame.OffsetPosition, null,
                                        Color.Tan, angle, new Vector2(0, 0.5f), new Vector2(distance, RopeWidth),
                                        SpriteEffects.None, 1);

            Position = GetSteerPosition(CurrentSteer) + LassoOffset;
            Game1.spriteBatch.Draw(Lasso, Position + cMinigame.OffsetPosition, Color.White);
            // The sprite batch is ended here so the particle renderer can draw the emitter between
            // the two batches.
            Game1.spriteBatch.End();

            ParticleRenderer.RenderEmitter(BalloonPopParticles);
            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            
            for (int v = 0; v < 12; v++)
            {
                if (SteerShape[v] == 0)
                {

                    Position = GetSteerPosition(v);
                    // Centres each amount label about 31 pixels right of the steer's position and
                    // sets it 40 pixels below it.
                    Position.X += 31 - MinigameFontGlyphs.MeasureString(SteerAmountText[v]).X / 2;
                    Position.Y += 40;
                    Game1.spriteBatch.DrawString(MinigameFontGlyphs, SteerAmountText[v], Position + cMinigame.OffsetPosition, Color.White);
                }
            }
            if (DisplayPressA)
            {

                // Centres the text across a 450-pixel width; a string 250 pixels wide starts at X
                // = 100.
                MinigameTextPosition.X = (450 - MinigameFontGlyphs.MeasureString(PressA).X) / 2;
                MinigameTextPosition.Y = 90;
                Game1.spriteBatch.DrawString(MinigameFontGlyphs, PressA, MinigameTextPosition + cMinigame.OffsetPosition, Color.White);
            }
            MinigameTextPosition.X = (450 - MinigameFontGlyphs.MeasureString(WinText).X) / 2;
            MinigameTextPosition.Y = 193;
            Game1.spriteBatch.DrawString(MinigameFontGlyphs, WinText, MinigameTextPosition + cMinigame.OffsetPosition, Color.Yellow);
            
        }

        /// <summary>
        /// Maps ring indices to fixed offsets: 0–3 run left to right across the top, 4–6 down the
        /// right side, 7–9 right to left along the bottom, and 10–11 up the left. Adding 1
        /// therefore moves the lasso clockwise. Any index outside 0–11 returns Vector2.Zero.
        /// </summary>
        Vector2 GetSteerPosition(int Which)
        {
            Vector2 newPosition = Vector2.Zero;

            switch (Which)
            {
                case 0: //TopLeft
                    {
                        newPosition.X = 15;
                        newPosition.Y = 10;
                        break;
                    }
                case 1: //Top1
                    {
                        newPosition.X = 134;
                        newPosition.Y = 10;
                        break;
                    }
                case 2: //Top2
                    {
                        newPosition.X = 255;
                        newPosition.Y = 10;
                        break;
                    }
                case 3: //TopRight
                    {
                        newPosition.X = 376;
                        newPosition.Y = 10;
                        break;
                    }

                case 4: //Right1
                    {
                        newPosition.X = 376;
                        newPosition.Y = 86;
                        break;
                    }
                case 5: //Right2
                    {
                        newPosition.X = 376;
                        newPosition.Y = 163;
                        break;
                    }
                case 6: //BottomRight
                    {
                        newPosition.X = 376;
                        newPosition.Y = 240;
                        break;
                    }
                case 7: //Bottom2
                    {
                        newPosition.X = 255;
                        newPosition.Y = 240;
                        break;
                    }
                case 8: //Bottom1
                    {
                        newPosition.X = 134;
                        newPosition.Y = 240;
                        break;
                    }
                case 9: //BottomLeft
                    {
                        newPosition.X = 15;
                        newPosition.Y = 240;
                        break;
                    }
                case 10: //Left2
                    {
                        newPosition.X = 15;
                        newPosition.Y = 163;
                        break;
                    }
                case 11: //Left1
                    {
                        newPosition.X = 15;
                        newPosition.Y = 86;
                        break;
                    }
            }

            return newPosition;
        }

    }
}

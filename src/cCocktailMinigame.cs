/*
 * Runs a three-row shot glass pick bonus round. Start seeds the fifteen glass values through
 * SetupAmounts and builds the bubble particle effect. Update moves a marker along the current row
 * and reveals the chosen glass, and Draw renders glasses, labels, marker and particles at
 * OffsetPosition. The three arrays share one index, row * 5 + column, and GetShotGlassPosition
 * maps the same row and column to a pixel offset used by both Update and Draw. A revealed glass
 * either adds its value, collects the whole row, or ends the round, and finishing writes the
 * payout into cSlotGame.WinCoins, which Update then treats as a signal to stop taking input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;

namespace BrideBex
{
    class cCocktailMinigame : cMinigame
    {
        /// <summary>
        /// Prize per glass, indexed row * 5 + column: a positive value is added to the win, 0 marks
        /// a "Row" glass that collects the whole row, and -2 marks an "End" glass that finishes the
        /// round.
        /// </summary>
        int[] ShotGlassAmount = new int[15];

        /// <summary>
        /// Revealed flags; the marker skips revealed glasses and Draw shows a label only for these.
        /// </summary>
        bool[] ShotGlassOpened = new bool[15];

        /// <summary>
        /// Label drawn on a revealed glass: its number, or "Row" or "End".
        /// </summary>
        string[] ShotGlassText = new string[15];

        Texture2D Marker;

        Texture2D ShotGlass;

        /// <summary>
        /// Column of the marker within CurrentRow, kept in 0..4 by wrapping.
        /// </summary>
        int MarkerNumber = 0;

        /// <summary>
        /// Row being played, 0 to 2; reaching 3 means every row has been picked.
        /// </summary>
        int CurrentRow = 0;

        string InstructionsText = "Choose three chests:";

        string WinText = "Good Luck!";

        Vector2 BubblePosition = new Vector2(226, 313);

        Random BubbleRandom = new Random();



        /// <summary>
        /// Created once in Start and reused by later rounds; Update advances it every frame and
        /// Draw renders it.
        /// </summary>
        private ProjectMercury.Emitters.LineEmitter ChestBubblesParticles;

        private ProjectMercury.Renderers.SpriteBatchRenderer ParticleRenderer;        
        /// <summary>
        /// Each call fetches a new cue from the sound bank, since an XACT cue can be played only
        /// once; the previous cue is disposed first.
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
        /// <summary>
        /// Same pattern as PlayBlip, for the sound of selecting a glass that is already revealed.
        /// </summary>
        private void PlayUIError()
        {
            if (UIError != null)
            {
                UIError.Dispose();
                UIError = null;
            }
            UIError = Game1.soundBank.GetCue("UIError");
            UIError.Play();
        }
        /// <summary>
        /// When true, Draw shows the marker above the selected glass; Start turns it on.
        /// </summary>
        bool MarkerOn;

        public SpriteFont MinigameFontGlyphs;

        Cue Blip = null;

        Cue UIError = null;

        public override void LoadContent(ContentManager Content)
        {
            Background = Content.Load<Texture2D>("CocktailSlots\\MiniGameBkg");
            MinigameFontGlyphs = Content.Load<SpriteFont>("CocktailSlots\\GiddyUp32");            
            // Characters missing from the font draw as a space instead of making DrawString throw.
            MinigameFontGlyphs.DefaultCharacter = ' ';
            // Tightens letter spacing by three pixels.
            MinigameFontGlyphs.Spacing -= 3;
            ShotGlass = Content.Load<Texture2D>("CocktailSlots\\ShotGlass");
            Marker = Content.Load<Texture2D>("CocktailSlots\\Marker");
        }
        /// <summary>
        /// Resets marker and row, seeds the glasses, builds the particle effect on first use,
        /// resets the texts and starts the music.
        /// </summary>
        public override void Start()
        {
            MarkerNumber = 0;
            CurrentRow = 0;
            Random Rnd = new Random();
            // SetupAmounts below replaces every one of these values.
            for (int i = 0; i < 15; i++)
            {
                ShotGlassAmount[i] = 100 * Rnd.Next(1, 10);
                ShotGlassText[i] = ShotGlassAmount[i].ToString();
            }
            WinAmount = 0;
            SetupAmounts();
            // The emitter is built only on the first round; later rounds reuse it with the same
            // settings.
            if (ChestBubblesParticles == null)
            {
                ParticleRenderer = new SpriteBatchRenderer();
                ParticleRenderer.GraphicsDeviceService = Game1.graphics;

                ChestBubblesParticles = new ProjectMercury.Emitters.LineEmitter();

                // Each Trigger releases 100 particles along a 40-pixel line; they live for 2
                // seconds and are drawn additively.
                ChestBubblesParticles.Budget = 5000;
                ChestBubblesParticles.Length = 40.0f;
                ChestBubblesParticles.EmitBothWays = false;
                ChestBubblesParticles.ReleaseColour = new ProjectMercury.VariableFloat3 { Value = new Vector3(0.5f, 0.5f, 0.5f), Variation = new Vector3(0.5f, 0.5f, 0.5f) };
                ChestBubblesParticles.ReleaseQuantity = 100;
                ChestBubblesParticles.ReleaseRotation = new ProjectMercury.VariableFloat { Value = 3.14f, Variation = 3.14f };
                ChestBubblesParticles.ReleaseScale = new ProjectMercury.VariableFloat { Value = 16.0f, Variation = 8.0f };
                ChestBubblesParticles.ReleaseSpeed = new ProjectMercury.VariableFloat { Value = 50.0f, Variation = 10.0f };
                ChestBubblesParticles.ReleaseOpacity = new ProjectMercury.VariableFloat { Value = 0.2f, Variation = 0.0f };
                ChestBubblesParticles.Term = 2;
                ChestBubblesParticles.BlendMode = ProjectMercury.Emitters.EmitterBlendMode.Add;
                ProjectMercury.Modifiers.OpacityModifier FadeBubbles;

                // Opacity fades from 0.4 to 0.05 over each particle's life.
                FadeBubbles = new ProjectMercury.Modifiers.OpacityModifier();
                FadeBubbles.Initial = 0.4f;
                FadeBubbles.Ultimate = 0.05f;
                ChestBubblesParticles.Modifiers.Add(FadeBubbles);

                ProjectMercury.Modifiers.LinearGravityModifier DropBubbles;

                DropBubbles = new ProjectMercury.Modifiers.LinearGravityModifier();
                // Pulls particles downward, since screen Y grows downward.
                DropBubbles.Gravity = new Vector2(0, 50);
                ChestBubblesParticles.Modifiers.Add(DropBubbles);
                
                ChestBubblesParticles.ParticleTexture = Game1.ContentManager.Load<Texture2D>("CocktailSlots\\BalloonBurst");
                ChestBubblesParticles.ParticleTextureAssetName = "Content\\CocktailSlots\\BalloonBurst";
                ChestBubblesParticles.Initialise();
            }
            InstructionsText = "Select a Shotglass";
            WinText = "Good Luck!";
            // The renderer reloads its content every round, even when the emitter is reused.
            ParticleRenderer.LoadContent(Game1.ContentManager);
            MarkerOn = true;
            
            base.Start();
            GC.Collect();
            // Screen position of the minigame's top-left corner; every offset from
            // GetShotGlassPosition is added to it.
            OffsetPosition = new Vector2(698, 24);
            BackgroundMusic = Game1.soundBank.GetCue("CS_MiniGameMusic");
            BackgroundMusic.Play();
        }
        /// <summary>
        /// Gives each row its value range and places the special glasses. Row 0 gets 5 to 50 in
        /// steps of 5, row 1 gets 10 to 105 and row 2 gets 100 to 345. Afterwards row 0 holds one
        /// Row glass and four prizes, row 1 holds one Row, two End and two prizes, and row 2 holds
        /// three End and two prizes.
        /// </summary>
        public void SetupAmounts()
        {
            int PosR;
            Random Rnd = new Random();
            // Clears the revealed flags so a new round starts with every glass hidden.
            for (int i = 0; i < 15; i++)
            {
                ShotGlassOpened[i] = false;
            }
            for (int i = 0; i < 5; i++)
            {
                // Rnd.Next(10) is 0..9, so a roll of 3 gives 5 * 3 + 5 = 20.
                ShotGlassAmount[i] = 5 * Rnd.Next(10) + 5;
                ShotGlassText[i] = ShotGlassAmount[i].ToString();
            }
            for (int i = 5; i < 10; i++)
            {
                ShotGlassAmount[i] = 5 * Rnd.Next(20) + 10;
                ShotGlassText[i] = ShotGlassAmount[i].ToString();
            }
            for (int i = 10; i < 15; i++)
            {
                ShotGlassAmount[i] = 5 * Rnd.Next(50) + 100;
                ShotGlassText[i] = ShotGlassAmount[i].ToString();
            }

            // One Row glass each for rows 0 and 1; row 2 gets none.
            PosR = Rnd.Next(5);
            ShotGlassAmount[PosR] = 0;
            ShotGlassText[PosR] = "Row";

            PosR = 5 + Rnd.Next(5);
            ShotGlassAmount[PosR] = 0;
            ShotGlassText[PosR] = "Row";

            // Retries until it finds a positive slot, so an End never overwrites row 1's Row glass
            // or the End already placed there.
            PosR = Rnd.Next(5);
            while (ShotGlassAmount[5 + PosR] <= 0)
            {
                PosR = Rnd.Next(5);
            }
            ShotGlassAmount[5 + PosR] = -2;
            ShotGlassText[5 + PosR] = "End";

            PosR = Rnd.Next(5);
            while (ShotGlassAmount[5 + PosR] <= 0)
            {
                PosR = Rnd.Next(5);
            }
            ShotGlassAmount[5 + PosR] = -2;
            ShotGlassText[5 + PosR] = "End";

            // Row 2 has no Row glass, so testing for less than zero is enough to skip End glasses
            // already placed; three Ends leave two prize glasses.
            PosR = Rnd.Next(5);
            while (ShotGlassAmount[10 + PosR] < 0)
            {
                PosR = Rnd.Next(5);
            }
            ShotGlassAmount[10 + PosR] = -2;
            ShotGlassText[10 + PosR] = "End";

            PosR = Rnd.Next(5);
            while (ShotGlassAmount[10 + PosR] < 0)
            {
                PosR = Rnd.Next(5);
            }
            ShotGlassAmount[10 + PosR] = -2;
            ShotGlassText[10 + PosR] = "End";

            PosR = Rnd.Next(5);
            while (ShotGlassAmount[10 + PosR] < 0)
            {
                PosR = Rnd.Next(5);
            }
            ShotGlassAmount[10 + PosR] = -2;
            ShotGlassText[10 + PosR] = "End";
        }
        /// <summary>
        /// Advances the particles, then handles edge-triggered input: left and right move the
        /// marker and A reveals the glass under it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {                
            ChestBubblesParticles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            // A pending payout or the pay table fading in blocks input while the particles keep
            // animating.
            if (cSlotGame.WinCoins > 0 || cSlotGame.PayTableFadeIn)
            {
                return;
            }
            // Reacts only on the frame the D-pad is first pressed or the stick first crosses 0.25,
            // compared with LastGamePadState, so holding a direction moves one step.
            if (GamePad.GetState(Game1.CurrentController).DPad.Right == ButtonState.Pressed && LastGamePadState.DPad.Right != ButtonState.Pressed
                || (GamePad.GetState(Game1.CurrentController).ThumbSticks.Left.X > 0.25f && LastGamePadState.ThumbSticks.Left.X < 0.25f))
            {
                PlayBlip();
                MarkerNumber++;
                if (MarkerNumber > 4)
                {
                    MarkerNumber = 0;
                }
                // Skips revealed glasses with wrapping; for example, with columns 1 and 2
                // revealed, moving right from 0 lands on 3.
                while (ShotGlassOpened[(CurrentRow * 5) + MarkerNumber])
                {
                    MarkerNumber++;
                    if (MarkerNumber > 4)
                    {
                        MarkerNumber = 0;
                    }
                }
            }
            if (GamePad.GetState(Game1.CurrentController).DPad.Left == ButtonState.Pressed && LastGamePadState.DPad.Left != ButtonState.Pressed
                || (GamePad.GetState(Game1.CurrentController).ThumbSticks.Left.X < -0.25f && LastGamePadState.ThumbSticks.Left.X > -0.25f))
            {
                PlayBlip();
                MarkerNumber--;
                if (MarkerNumber < 0)
                {
                    MarkerNumber = 4;
                }
                while (ShotGlassOpened[(CurrentRow * 5) + MarkerNumber])
                {
                    MarkerNumber--;
                    if (MarkerNumber < 0)
                    {
                        MarkerNumber = 4;
                    }
                }
            }
            if (GamePad.GetState(Game1.CurrentController).Buttons.A == ButtonState.Pressed 
                && LastGamePadState.Buttons.A != ButtonState.Pressed)
            {
                // Selecting a revealed glass only plays the error sound; the pad state is saved
                // before returning so the same press is not handled again.
                if (ShotGlassOpened[(CurrentRow * 5) + MarkerNumber])
                {
                    PlayUIError();
                    LastGamePadState = GamePad.GetState(Game1.CurrentController);
                    return;
                }
                // The third row is the last pick, so the title changes before the result is known.
                if (CurrentRow == 2)
                {
                    InstructionsText = "Game Over!";
                }
                // Bubbles burst 20 pixels right of and below the glass's top-left corner.
                Position = GetShotGlassPosition(CurrentRow,MarkerNumber);
                Position.X += 20;
                Position.Y += 20;
                ChestBubblesParticles.Trigger(Position + OffsetPosition);
                PlayBlip();
                ShotGlassOpened[(CurrentRow * 5) + MarkerNumber] = true;
                // End glass: the round stops and pays what earlier rows won; this pick adds
                // nothing and CurrentRow does not advance.
                if (ShotGlassAmount[(CurrentRow * 5) + MarkerNumber]==-2)
                {
                    BackgroundMusic.Stop(AudioStopOptions.AsAuthored);                    
                    BackgroundMusic.Dispose();
                    BackgroundMusic = null;
                    cSlotGame.WinCoins = WinAmount * cSlotGame.Bet;
                    return;
                }
                else if (ShotGlassAmount[(CurrentRow * 5) + MarkerNumber] == 0)
                {
                    // Row glass: adds every non-negative value in the row, so End glasses (-2) and
                    // the Row glass itself add 0. For example, row 1 values 20, 0, -2, -2, 40 add
                    // 60. All five glasses are then revealed.
                    WinAmount += Math.Max(0, ShotGlassAmount[(CurrentRow * 5)]);
                    WinAmount += Math.Max(0, ShotGlassAmount[(CurrentRow * 5)+1]);
                    WinAmount += Math.Max(0, ShotGlassAmount[(CurrentRow * 5)+2]);
                    WinAmount += Math.Max(0, ShotGlassAmount[(CurrentRow * 5)+3]);
                    WinAmount += Math.Max(0, ShotGlassAmount[(CurrentRow * 5)+4]);
                    ShotGlassOpened[(CurrentRow * 5)] = true;
                    ShotGlassOpened[(CurrentRow * 5)+1] = true;
                    ShotGlassOpened[(CurrentRow * 5)+2] = true;
                    ShotGlassOpened[(CurrentRow * 5)+3] = true;
                    ShotGlassOpened[(CurrentRow * 5)+4] = true;
                }
                else
                {
                    // A plain prize glass adds just its own value.
                    WinAmount += ShotGlassAmount[(CurrentRow * 5) + MarkerNumber];
                }
                // WinAmount multiplies the bet; for example, 60 with a bet of 3 shows "Won: 180
                // (60x3)".
                int WinCoins = WinAmount * cSlotGame.Bet;

                WinText = "Won: " + WinCoins + " (" + WinAmount + "x" + cSlotGame.Bet + ")";
                // Each pick that is not an End moves play to the next row.
                CurrentRow++;
                // After the third row the music stops and the payout goes to cSlotGame, which also
                // halts input at the top of Update.
                if (CurrentRow == 3)
                {
                    BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
                    BackgroundMusic.Dispose();
                    BackgroundMusic = null;
                    cSlotGame.WinCoins = WinCoins;
                }
            }
            // Saved at the end of each handled frame so the next frame's edge tests compare
            // against it.
            LastGamePadState = GamePad.GetState(Game1.CurrentController);
        }
        /// <summary>
        /// Draws background and glasses in the caller's open sprite batch, ends that batch to
        /// render particles, then begins a new batch that the caller is left to end.
        /// </summary>
        public override void Draw()
        {
            Position.X = OffsetPosition.X;
            Position.Y = OffsetPosition.Y;
            Game1.spriteBatch.Draw(Background, Position, Color.White);

            for (int r = 0; r < 3; r++)
            {
                for (int c = 0; c < 5; c++)
                {
                    Position = GetShotGlassPosition(r, c);
                    // Glasses on the current row are drawn at full colour; the others are tinted
                    // gray.
                    if (CurrentRow == r)
                    {
                        Game1.spriteBatch.Draw(ShotGlass, Position + OffsetPosition, Color.White);
                    }
                    else
                    {
                        Game1.spriteBatch.Draw(ShotGlass, Position + OffsetPosition, Color.Gray);
                    }
                }
            }

            // The particle renderer draws outside this sprite batch, so the batch is ended first
            // and reopened after.
            Game1.spriteBatch.End();

            ParticleRenderer.RenderEmitter(ChestBubblesParticles);

            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            if (MarkerOn)
            {
                // The marker sits 54 pixels above and 3 pixels left of the selected glass.
                Position = GetShotGlassPosition(CurrentRow, MarkerNumber);
                Position.X -= 3;
                Position.Y -= 54;
                Game1.spriteBatch.Draw(Marker, Position + OffsetPosition, Color.White);
            }
            for (int r = 0; r < 3; r++)
            {
                for (int c = 0; c < 5; c++)
                {
                    if (ShotGlassOpened[(r*5)+c])
                    {
                        // The label is centred across the glass width and placed 10 pixels below
                        // its top.
                        Position = GetShotGlassPosition(r, c);
                        Position.Y += 10;
                        Position.X += ShotGlass.Width / 2;
                        Position.X -= MinigameFontGlyphs.MeasureString(ShotGlassText[(r * 5) + c]).X/2;
                        Game1.spriteBatch.DrawString(MinigameFontGlyphs, ShotGlassText[(r*5)+c], Position + OffsetPosition, Color.White);
                    }
                }
            }

            // Both texts are centred in a 450-pixel-wide area, at heights 5 and 50 within the
            // minigame.
            Game1.spriteBatch.DrawString(MinigameFontGlyphs, InstructionsText, new Vector2
                ((450 - MinigameFontGlyphs.MeasureString(InstructionsText).X) /2, 5) + OffsetPosition,Color.White);
            Game1.spriteBatch.DrawString(MinigameFontGlyphs, WinText, new Vector2((450 - MinigameFontGlyphs.MeasureString(WinText).X) / 2, 50) + OffsetPosition, Color.White);
        }
        /// <summary>
        /// Returns a glass's top-left offset relative to OffsetPosition. Row 0 is lowest on screen
        /// at Y 243 and row 2 highest at 99, and the rows narrow as they rise. A row outside 0..2
        /// returns zero, and a column outside 0..4 leaves X at zero.
        /// </summary>
        Vector2 GetShotGlassPosition(int Row, int Column)
        {
            Vector2 V = Vector2.Zero;
            if (Row == 0)
            {
                V.Y = 243;
                switch (Column)
                {
                    case 0:
                        {
                            V.X = 15;
                            break;
                        }
                    case 1:
                        {
                            V.X = 111;
                            break;
                        }
                    case 2:
                        {
                            V.X = 205;
                            break;
                        }
                    case 3:
                        {
                            V.X = 304;
                            break;
                        }
                    case 4:
                        {
                            V.X = 398;
                            break;
                        }
                }
            }
            // Column 2 sits at X 205 in every row, so the three rows share a centre line.
            if (Row == 1)
            {
                V.Y = 164;
                switch (Column)
                {
                    case 0:
                        {
                            V.X = 42;
                            break;
                        }
                    case 1:
                        {
                            V.X = 124;
                            break;
                        }
                    case 2:
                        {
                            V.X = 205;
                            break;
                        }
                    case 3:
                        {
                            V.X = 285;
                            break;
                        }
                    case 4:
                        {
                            V.X = 365;
                            break;
                        }
                }
            }
            if (Row == 2)
            {
                V.Y = 99;
                switch (Column)
                {
                    case 0:
                        {
                            V.X = 55;
                            break;
                        }
                    case 1:
                        {
                            V.X = 130;
                            break;
                        }
                    case 2:
                        {
                            V.X = 205;
                            break;
                        }
                    case 3:
                        {
                            V.X = 286;
                            break;
                        }
                    case 4:
                        {
                            V.X = 361;
                            break;
                        }
                }
            }
           
            return V;
        }
    }
}

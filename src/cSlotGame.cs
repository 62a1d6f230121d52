/*
 * Runs one three-reel slot machine screen. Each frame Update handles screen slides, paytable
 * motion, the minigame, respin delays, gamepad input, reel stepping, a pause before wins are
 * re-checked, and the gradual payout of WinCoins into Tickets. Draw renders the reels, minigame,
 * paytable, frame and LCD counters, all offset by ScreenPosition. A spin starts in StartSpin,
 * which picks reel 1's stop; UpdateSpin steps the reels, picks each next reel's stop as the
 * previous one lands, and calls the virtual CheckWin once reel 3 lands. The Check* helpers compare
 * three symbols, let wilds substitute, and leave Multiplier set. Tickets, Bet, WinCoins, CanSpin,
 * the paytable fade flags, the jackpot cue and the shared textures are static, so every instance
 * shares them.
 */
using System;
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
    /// Base slot screen: CheckWin, PlayReelSpinningSound and PlayReelStopSound do nothing here
    /// unless overridden, so no spin pays out without an override of CheckWin.
    /// </summary>
    class cSlotGame
    {
#region Constant Values
#region CS Members
        /// <summary>
        /// Must be assigned before Draw or Update run, since both read Minigame.Playing with no
        /// null check.
        /// </summary>
        public cMinigame Minigame;
        /// <summary>
        /// Static and loaded only on the first LoadContent call, so every slot game instance draws
        /// with the same font object.
        /// </summary>
        public static SpriteFont LCDFontGlyphs = null;
        public bool Visible;
        public static Texture2D NoTrial = null;
        public static Texture2D GameButtons = null;
        public static Texture2D GameButtonsLocked = null;
        public Texture2D SlotScreen, Paytable;
        /// <summary>
        /// Reels stop strictly in order 1, 2, 3; ReelSpinning3 stays true longest and is what
        /// Update tests to keep the spin animation running.
        /// </summary>
        public bool ReelSpinning1, ReelSpinning2, ReelSpinning3;
        /// <summary>
        /// SmoothSpin is the extra pixel offset drawn on spinning reels; it alternates between 32
        /// and 0 because Update adds 32 and resets it once it reaches 47 or more. LastWin
        /// accumulates the amount paid for the current spin and is shown on the LCD.
        /// </summary>
        public int SmoothSpin, LastWin;
        /// <summary>
        /// When set and reel 3 lands with no win, a RespinTimer delay starts another spin without
        /// deducting a bet; any win clears it.
        /// </summary>
        public bool ReSpin;
        public bool PlayingMiniGame;
        public ReelTypes Type1, Type2, Type3;
        public bool SlideLeft, SlideRight, SlideFromLeft, SlideFromRight;
        /// <summary>
        /// Frames left before an automatic respin; StartSpin fires on the frame it reaches 0.
        /// </summary>
        public int RespinTimer;
        /// <summary>
        /// MoveUpStep counts frames while MovingUp is set; when it reaches 30, Update calls
        /// CheckWin again. Nothing in this class resets it.
        /// </summary>
        public int MoveUpStep;
        public bool MovingUp;
        protected bool MoveUpKind;
        /// <summary>
        /// Overwritten by every Check* call, even when the check fails, so it must be read right
        /// after the check that matched.
        /// </summary>
        public int Multiplier;

        /// <summary>
        /// Static, so one spin or payout in progress blocks input on every slot screen; Draw hides
        /// the buttons while it is false.
        /// </summary>
        public static bool CanSpin = true;

        /// <summary>
        /// Tickets, Bet and WinCoins are static, so the balance and bet carry over between slot
        /// screens.
        /// </summary>
        public static int Tickets = 500;
        public static int Bet = 3;
        public static int WinCoins = 0;
#endregion
        /// <summary>
        /// Added to every draw position; the slide code in Update moves only X, in steps of 20.
        /// </summary>
        public Vector2 ScreenPosition = new Vector2(0, 0);
        public Vector2 PaytablePosition = new Vector2(699, 18);
        /// <summary>
        /// Resting Y of the paytable; the fade-in clamps to it.
        /// </summary>
        public int TableStopY = 18;

        /// <summary>
        /// Indexed by the integer value of a ReelTypes symbol, as DrawReel casts Order entries to
        /// int.
        /// </summary>
        public Texture2D[] ReelShapes = new Texture2D[50];

        Vector2 ZeroPosition = Vector2.Zero;

        /// <summary>
        /// Reel strips, one row per reel. Symbols sit at even columns and blanks at odd ones;
        /// DrawReel reads only even columns 0 to 24.
        /// </summary>
        public ReelTypes[,] Order = new ReelTypes[3, 27];

        /// <summary>
        /// ReelStopPosition holds the target position of each reel and ReelPosition the current
        /// one, both in the 0 to 25 range that JustSpin wraps over.
        /// </summary>
        public int[] ReelStopPosition = new int[3];
        public int[] ReelPosition = new int[3];

        public Random RandomReelPosition = new Random();

        public Vector2 GameButtonsPosition = Vector2.Zero;
#endregion
        Color PayTableColor = Color.White;

        /// <summary>
        /// Factor applied to Multiplier once for every WILD counted by a Check* helper; with 2 and
        /// two wilds, Multiplier becomes 4.
        /// </summary>
        public int WildAmount = 1;

        /// <summary>
        /// Upper bound for Bet when cycling with X and Y, and the bet that B places.
        /// </summary>
        public int MaxBet = 1;

        public Vector2 ReelShapePosition = new Vector2(0, 0);

        /// <summary>
        /// The last win tick cue; Update disposes it once it stops playing. WinToneTimer paces
        /// payout ticks to one every 11 frames.
        /// </summary>
        private Cue WinTone;
        int WinToneTimer = 0;

        private Cue ButtonClick;

        public bool SpinTillWin;

        Vector2 TextLocation = Vector2.Zero;

        /// <summary>
        /// Static, so one looping jackpot cue is shared by all slot screens; it is null whenever no
        /// payout is running.
        /// </summary>
        public static Cue JackpotLoop = null;

        private Cue SlotStop;

        Vector2 NoTrialPosition = new Vector2(713, 168);

        /// <summary>
        /// Disposes any previous stop cue before fetching a fresh one from the shared sound bank,
        /// so only one SlotStop cue is held at a time and overlapping stops restart the sound.
        /// </summary>
        public void PlaySlotStopSound()
        {
            if (SlotStop != null)
            {
                SlotStop.Dispose();
                SlotStop = null;
            }

            SlotStop = Game1.soundBank.GetCue("SlotStop");
            SlotStop.Play();
        }

        public void PlayButtonClick()
        {
            if (ButtonClick != null)
            {
                ButtonClick.Dispose();
                ButtonClick = null;
            }
            
            ButtonClick = Game1.soundBank.GetCue("ButtonClick");
            ButtonClick.Play();
        }

        /// <summary>
        /// Loads the static textures and font only while they are still null, so repeated calls on
        /// any instance reuse the first load.
        /// </summary>
        public virtual void LoadContent(ContentManager Content)
        {
            if (LCDFontGlyphs == null)
            {
                LCDFontGlyphs = Content.Load<SpriteFont>("LCD30");
                // Characters the font lacks are drawn as spaces instead of failing.
                LCDFontGlyphs.DefaultCharacter = ' ';
                LCDFontGlyphs.Spacing -= .0f;
            }

            if (GameButtons == null)
            {
                GameButtons = Content.Load<Texture2D>("Buttons");
            }

            if (GameButtonsLocked == null)
            {
                GameButtonsLocked = Content.Load<Texture2D>("ButtonsLocked");
            }

            if (NoTrial == null)
            {
                NoTrial = Content.Load<Texture2D>("NoTrial");
            }
        }

        /// <summary>
        /// Static flags, so one slot screen can start a paytable slide on another; each instance
        /// moves only its own PaytablePosition.
        /// </summary>
        public static bool PayTableFadeIn = false;
        public static bool PayTableFadeOut = false;

        /// <summary>
        /// Shows the screen and puts each reel at rest on a random position 0 to 24, with current
        /// and target equal so UpdateSpin sees them as already stopped.
        /// </summary>
        public virtual void Start()
        {
            Visible = true;

            ReelStopPosition[0] = RandomReelPosition.Next(25);
            ReelStopPosition[1] = RandomReelPosition.Next(25);
            ReelStopPosition[2] = RandomReelPosition.Next(25);

            ReelPosition[0] = ReelStopPosition[0];
            ReelPosition[1] = ReelStopPosition[1];
            ReelPosition[2] = ReelStopPosition[2];
        }

        /// <summary>
        /// Draws three stacked symbols of one reel. ShapeNumber 1, 4 or 7 selects reels 0, 1 or 2
        /// and their X columns 727, 864 or 998. Position 0 to 25 is halved to a symbol slot 0 to
        /// 12, and its neighbours above and below wrap around within 0 to 12.
        /// </summary>
        void DrawReel(int ShapeNumber, int Position)
        {
            int ShapeM1, Shape, ShapeP1;
            int ReelOffset;
            int PosY;
            int ReelIndex;
            int PosXOffset;

            // Example: position 25 gives slot 12; the slot above is 11, and the slot below is 13,
            // which wraps to 0.
            Shape = Position / 2;
            ShapeM1 = Shape - 1;
            if (ShapeM1 < 0)
            {
                ShapeM1 = 12;
            }
            ShapeP1 = Shape + 1;
            if (ShapeP1 > 12)
            {
                ShapeP1 = 0;
            }

            ReelOffset = 0;
            // Even positions land on a symbol and shift the reel down 60 pixels, half of the
            // 120-pixel symbol height; odd positions are the blanks between symbols and show no
            // shift.
            if ((Position % 2) == 0)
            {
                ReelOffset = 60;
            }

            ReelIndex = 0;
            PosXOffset = 727;
            // Only reels still spinning get the SmoothSpin offset, so stopped reels sit still
            // while others scroll.
            if (ReelSpinning1 && ShapeNumber == 1)
            {
                ReelOffset += SmoothSpin;
            }
            if (ReelSpinning2 && ShapeNumber == 4)
            {
                ReelOffset += SmoothSpin;
            }
            if (ReelSpinning3 && ShapeNumber == 7)
            {
                ReelOffset += SmoothSpin;
            }
            if (ShapeNumber == 4)
            {
                ReelIndex = 1;
                PosXOffset = 864;
            }
            if (ShapeNumber == 7)
            {
                ReelIndex = 2;
                PosXOffset = 998;
            }

            // Converts slots back to strip columns (slot times 2) and then to symbol indices into
            // ReelShapes.
            ShapeM1 = (int)Order[ReelIndex, ShapeM1 * 2];
            Shape = (int)Order[ReelIndex, Shape * 2];
            ShapeP1 = (int)Order[ReelIndex, ShapeP1 * 2];

            // Works out to 357 plus ReelOffset, so the middle symbol is at Y 417 on an even
            // position and at 357 on an odd one; the others are 120 above and below.
            PosY = ReelOffset + 438 + 60 - 120 - 21;
            int ShapeHeight = 120;
            ReelShapePosition.X = PosXOffset;
            ReelShapePosition.Y = PosY - ShapeHeight;
            Game1.spriteBatch.Draw(ReelShapes[ShapeM1], ReelShapePosition + ScreenPosition, Color.White);
            ShapeNumber++;
            ReelShapePosition.X = PosXOffset;
            ReelShapePosition.Y = PosY;
            Game1.spriteBatch.Draw(ReelShapes[Shape], ReelShapePosition + ScreenPosition, Color.White);
            ShapeNumber++;
            ReelShapePosition.X = PosXOffset;
            ReelShapePosition.Y = PosY + ShapeHeight;
            Game1.spriteBatch.Draw(ReelShapes[ShapeP1], ReelShapePosition + ScreenPosition, Color.White);
        }

        /// <summary>
        /// Uses three sprite batches: reels first, then the minigame, paytable and SlotScreen
        /// frame, then the LCD text and buttons, so later layers cover earlier ones.
        /// </summary>
        public virtual void Draw()
        {
   #region Slots
            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            DrawReel(1, ReelPosition[0]);
            DrawReel(4, ReelPosition[1]);
            DrawReel(7, ReelPosition[2]);

            Game1.spriteBatch.End();

            #region PayTable & Minigame
            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            if (Minigame.Playing)
            {
                Minigame.Draw();
            }

            Game1.spriteBatch.Draw(Paytable, PaytablePosition + ScreenPosition, PayTableColor);
            // Drawn after the reels and paytable so the frame sits over them.
            Game1.spriteBatch.Draw(SlotScreen, ScreenPosition, Color.White);
            Game1.spriteBatch.End();
            #endregion

            #region TotalTickets
            Game1.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // Right-aligns each number by subtracting its measured width from a fixed right edge,
            // so the digits grow leftward.
            TextLocation.X = 879 - LCDFontGlyphs.MeasureString(Tickets.ToString()).X + ScreenPosition.X;
            TextLocation.Y = 561 + ScreenPosition.Y;
            Game1.spriteBatch.DrawString(LCDFontGlyphs, Tickets.ToString(), TextLocation, Color.Red);
            TextLocation.X = 975 - LCDFontGlyphs.MeasureString(LastWin.ToString()).X + ScreenPosition.X;
            TextLocation.Y = 561 + ScreenPosition.Y;
            Game1.spriteBatch.DrawString(LCDFontGlyphs, LastWin.ToString(), TextLocation, Color.Red);
            TextLocation.X = 1033 - LCDFontGlyphs.MeasureString(Bet.ToString()).X + ScreenPosition.X;
            TextLocation.Y = 561 + ScreenPosition.Y;
            Game1.spriteBatch.DrawString(LCDFontGlyphs, Bet.ToString(), TextLocation, Color.Red);

            // Buttons appear only while a spin can start; the locked texture is used when
            // Game1.IsLocked is set.
            if (CanSpin)
            {
                if (Game1.IsLocked)
                {
                    Game1.spriteBatch.Draw(GameButtonsLocked, GameButtonsPosition + ScreenPosition, Color.White);
                }
                else
                {
                    Game1.spriteBatch.Draw(GameButtons, GameButtonsPosition + ScreenPosition, Color.White);
                }
            }

            // The NoTrial overlay shows on every locked screen except the Intro game.
            if (Game1.IsLocked && Game1.CurrentGame != Game1.GameTypes.Intro)
            {
                Game1.spriteBatch.Draw(NoTrial, NoTrialPosition + ScreenPosition, Color.White);
            }


            Game1.spriteBatch.End();
            #endregion
   #endregion
        }

        /// <summary>
        /// Resets the win display and tone, locks input, sets all three reels spinning and picks
        /// reel 1's stop. Reels 2 and 3 get -1, which no position can equal, so they cannot stop
        /// before UpdateSpin assigns them.
        /// </summary>
        public void StartSpin()
        {
            WinToneTimer = 0;
            LastWin = 0;
            PlayReelSpinningSound();
            SmoothSpin = 0;
            CanSpin = false;
            ReelSpinning1 = true;
            ReelSpinning2 = true;
            ReelSpinning3 = true;
            ReelStopPosition[0] = GetReelStop(1);
            ReelStopPosition[1] = -1;
            ReelStopPosition[2] = -1;
            Multiplier = 1;
            // Between 12 and 23 free steps before any stop is checked, so every spin runs a random
            // minimum length.
            JustMoveCount = 12 + (RandomReelPosition.Next(12));
        }

        /// <summary>
        /// Scratch fields shared by GetReelStop and the Check* helpers; they hold nothing between
        /// calls.
        /// </summary>
        int Stop;
        ReelTypes Type;
        int Count;
        int WildCount;

        /// <summary>
        /// Picks a stop 0 to 24 for reel 1 to 3. Blanks are kept; a clown, wild or seven is kept
        /// only by chance and otherwise moves one step to the blank after it. Every other symbol is
        /// kept.
        /// </summary>
        private int GetReelStop(int reel)
        {
            Stop = RandomReelPosition.Next(25);
            Type = Order[reel - 1, Stop];

            // Odd columns are blanks and are returned as they are.
            if (Stop % 2 == 1) //BlankReel
            {
                return Stop;
            }

            // Kept one time in three. Type is not updated after Stop++, so none of the later
            // checks fire again.
            if (Type == ReelTypes.REEL_ClownMiniGame)
            {
                if (RandomReelPosition.Next(3) == 0)
                {
                    return Stop;
                }
                else
                {
                    Stop++;
                }
            }

            // Kept only when Next(3) is 1, one time in three. Example: stop 6 holds a WILD and the
            // roll is 0, so the reel lands on blank 7.
            if (Type == ReelTypes.REEL_WILD)
            {
                if (RandomReelPosition.Next(3) == 1)
                {
                    return Stop;
                }
                else
                {
                    Stop++;
                }
            }
            
            // Any seven is kept half the time; otherwise the reel lands on the next blank.
            if (Type == ReelTypes.REEL_REDSEVEN || Type == ReelTypes.REEL_WHITESEVEN || Type == ReelTypes.REEL_BLUESEVEN)
            {
                if (RandomReelPosition.Next(2) == 0)
                {
                    return Stop;
                }
                else
                {
                    Stop++;
                }
            }

            return Stop;
        }
        int JustMoveCount;
        /// <summary>
        /// Advances the reels by one position. Called from Update every second frame while reel 3
        /// spins. After the free steps run out, each reel stops on reaching its target, and only
        /// then is the next reel's target chosen.
        /// </summary>
        private void UpdateSpin()
        {
            JustSpin();

            // The reels keep moving during these steps because JustSpin has already run.
            if (JustMoveCount > 0)
            {
                JustMoveCount--;
                return;
            }

            if (ReelSpinning1)
            {
                if (ReelPosition[0] == ReelStopPosition[0])
                {
                    ReelSpinning1 = false;
                    PlaySlotStopSound();
                    ReelStopPosition[1] = GetReelStop(2);
                }
            }

            // Tested only after reel 1 has stopped; reel 2's target can be set and matched in the
            // same call.
            if (ReelSpinning2 && !ReelSpinning1)
            {
                if (ReelPosition[1] == ReelStopPosition[1])
                {
                    ReelSpinning2 = false;
                    PlaySlotStopSound();
                    ReelStopPosition[2] = GetReelStop(3);
                }
            }

            if (ReelSpinning3 && !ReelSpinning2)
            {
                if (ReelPosition[2] == ReelStopPosition[2])
                {
                    PlayReelStopSound();
                    ReelSpinning3 = false;
                    WinCoins = 0;
                    // WinCoins is cleared first so that a CheckWin override assigning nothing
                    // counts as no win.
                    CheckWin();

                    // A win ends a respin chain; the payout code in Update re-enables spinning
                    // when WinCoins runs out.
                    if (WinCoins > 0 && ReSpin)
                    {
                        ReSpin = false;
                    }

                    // With no win, spinning is re-enabled, or a 30-frame respin starts, only if
                    // neither the move-up pause nor the minigame is pending, since those paths set
                    // CanSpin themselves.
                    if (WinCoins == 0 && !MovingUp && !Minigame.Playing)
                    {
                        if (ReSpin)
                        {
                            RespinTimer = 30;
                        }
                        else
                        {
                            CanSpin = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steps every spinning reel back one position, wrapping from 0 to 25 so positions cycle
        /// through 26 values.
        /// </summary>
        private void JustSpin()
        {

            if (ReelSpinning1)
            {
                ReelPosition[0]--;
                if (ReelPosition[0] < 0)
                {
                    ReelPosition[0] = 25;
                }
            }

            if (ReelSpinning2)
            {
                ReelPosition[1]--;
                if (ReelPosition[1] < 0)
                {
                    ReelPosition[1] = 25;
                }
            }

            if (ReelSpinning3)
            {
                ReelPosition[2]--;
                if (ReelPosition[2] < 0)
                {
                    ReelPosition[2] = 25;
                }
            }
        }

        /// <summary>
        /// Empty here: no spin pays out unless an override sets WinCoins.
        /// </summary>
        public virtual void CheckWin()
        {

        }

        /// <summary>
        /// True when all three symbols equal Type after each WILD is replaced by Type and
        /// multiplies Multiplier by WildAmount. A RODEOWILD counts only on reel 3 and does not
        /// raise Multiplier.
        /// </summary>
        public bool Check3Kind(ReelTypes Type, ReelTypes Type1, ReelTypes Type2, ReelTypes Type3)
        {
            Multiplier = 1;
            if (Type1 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type1 = Type;
            }
            if (Type2 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type2 = Type;
            }
            if (Type3 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type3 = Type;
            }
            if (Type3 == ReelTypes.REEL_RODEOWILD)
            {
                Type3 = Type;
            }

            if (Type1 == Type && Type2 == Type && Type3 == Type)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any mix of BAR1, BAR2 and BAR3 matches; wilds, and a RODEOWILD on reel 3, count as bars,
        /// with only WILD raising Multiplier.
        /// </summary>
        public bool CheckAnyBars(ReelTypes Type1, ReelTypes Type2, ReelTypes Type3)
        {
            Multiplier = 1;
            if (Type1 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type1 = ReelTypes.REEL_BAR1;
            }
            if (Type2 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type2 = ReelTypes.REEL_BAR1;
            }
            if (Type3 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type3 = ReelTypes.REEL_BAR1;
            }
            if (Type3 == ReelTypes.REEL_RODEOWILD)
            {
                Type3 = ReelTypes.REEL_BAR1;
            }


            if (Type1 == ReelTypes.REEL_BAR2 || Type1 == ReelTypes.REEL_BAR3)
            {
                Type1 = ReelTypes.REEL_BAR1;
            }
            if (Type2 == ReelTypes.REEL_BAR2 || Type2 == ReelTypes.REEL_BAR3)
            {
                Type2 = ReelTypes.REEL_BAR1;
            }
            if (Type3 == ReelTypes.REEL_BAR2 || Type3 == ReelTypes.REEL_BAR3)
            {
                Type3 = ReelTypes.REEL_BAR1;
            }

            if (Type1 == ReelTypes.REEL_BAR1 && Type2 == ReelTypes.REEL_BAR1 && Type3 == ReelTypes.REEL_BAR1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any mix of red, white and blue sevens matches; wilds count as red sevens and raise
        /// Multiplier. RODEOWILD is not substituted here.
        /// </summary>
        public bool CheckAnySevens(ReelTypes Type1, ReelTypes Type2, ReelTypes Type3)
        {
            Multiplier = 1;
            if (Type1 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type1 = ReelTypes.REEL_REDSEVEN;
            }
            if (Type2 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type2 = ReelTypes.REEL_REDSEVEN;
            }
            if (Type3 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type3 = ReelTypes.REEL_REDSEVEN;
            }

            if (Type1 == ReelTypes.REEL_WHITESEVEN || Type1 == ReelTypes.REEL_BLUESEVEN)
            {
                Type1 = ReelTypes.REEL_REDSEVEN;
            }
            if (Type2 == ReelTypes.REEL_WHITESEVEN || Type2 == ReelTypes.REEL_BLUESEVEN)
            {
                Type2 = ReelTypes.REEL_REDSEVEN;
            }
            if (Type3 == ReelTypes.REEL_WHITESEVEN || Type3 == ReelTypes.REEL_BLUESEVEN)
            {
                Type3 = ReelTypes.REEL_REDSEVEN;
            }

            if (Type1 == ReelTypes.REEL_REDSEVEN && Type2 == ReelTypes.REEL_REDSEVEN)
            {
                if (Type3 == ReelTypes.REEL_REDSEVEN)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when exactly two of the three symbols equal Type after wild substitution; a
        /// RODEOWILD on reel 3 substitutes too. Example: WILD, Type, other gives a count of 2 and
        /// returns true, while three matches give 3 and return false.
        /// </summary>
        public bool Check2Kind(ReelTypes Type, ReelTypes Type1, ReelTypes Type2, ReelTypes Type3)
        {
            Count = 0;
            WildCount = 0;
            Multiplier = 1;

            if (Type1 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type1 = Type;
                WildCount++;
            }
            if (Type2 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type2 = Type;
                WildCount++;
            }
            if (Type3 == ReelTypes.REEL_WILD)
            {
                Multiplier *= WildAmount;
                Type3 = Type;
                WildCount++;
            }
            if (Type3 == ReelTypes.REEL_RODEOWILD)
            {
                Type3 = Type;
            }

            if (Type1 == Type)
            {
                Count++;
            }
            if (Type2 == Type)
            {
                Count++;
            }
            if (Type3 == Type)
            {
                Count++;
            }

            // Two or more wilds always fail, even when the count is 2.
            if (WildCount > 1)
            {
                return false;
            }
            else if (Count == 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when exactly one symbol equals Type; wilds substitute only when IncludeWild is set,
        /// so WILD, other, other passes with it and fails without it.
        /// </summary>
        public bool Check1Kind(ReelTypes Type, ReelTypes Type1, ReelTypes Type2, ReelTypes Type3, bool IncludeWild)
        {
            Count = 0;
            Multiplier = 1;

            if (IncludeWild)
            {
                if (Type1 == ReelTypes.REEL_WILD)
                {
                    Multiplier *= WildAmount;
                    Type1 = Type;
                }
                if (Type2 == ReelTypes.REEL_WILD)
                {
                    Multiplier *= WildAmount;
                    Type2 = Type;
                }
                if (Type3 == ReelTypes.REEL_WILD)
                {
                    Multiplier *= WildAmount;
                    Type3 = Type;
                }
            }

            if (Type1 == Type)
            {
                Count++;
            }
            if (Type2 == Type)
            {
                Count++;
            }
            if (Type3 == Type)
            {
                Count++;
            }

            if (Count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public virtual void PlayReelSpinningSound()
        {
        }

        public virtual void PlayReelStopSound()
        {
        }

        /// <summary>
        /// Per-frame logic, with order and early returns mattering. While a slide runs, nothing
        /// else updates. The move-up pause also returns early and holds back the payout section.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {

   #region Menu Slide
            // Leftward motion: SlideLeft moves this screen out until it passes -1280 and hides it;
            // SlideFromRight moves it in from the right.
            if (SlideLeft || SlideFromRight)
            {
                if (SlideLeft)
                {
                    ScreenPosition.X -= 20;
                    if (ScreenPosition.X < -1280)
                    {
                        Visible = false;
                        SlideLeft = false;
                    }
                }

                if (SlideFromRight)
                {
                    ScreenPosition.X -= 20;
                    // Stops only when X equals 0 exactly, so the slide must start on a multiple of
                    // 20, such as 1280, which takes 64 frames.
                    if (ScreenPosition.X == 0)
                    {
                        SlideFromRight = false;
                        // Arriving from the right advances CurrentGame from Intro to Rodeo, Rodeo
                        // to Fish and Fish to Cocktail.
                        if (Game1.CurrentGame == Game1.GameTypes.Intro)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Rodeo;
                        }
                        else if (Game1.CurrentGame == Game1.GameTypes.Rodeo)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Fish;
                        }
                        else if (Game1.CurrentGame == Game1.GameTypes.Fish)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Cocktail;
                        }
                    }
                }

                return;
            }
            if (SlideFromLeft || SlideRight)
            {
                if (SlideRight)
                {
                    ScreenPosition.X += 20;
                    if (ScreenPosition.X > 1280)
                    {
                        Visible = false;
                        SlideRight = false;
                    }
                }

                if (SlideFromLeft)
                {
                    ScreenPosition.X += 20;
                    // Arriving from the left uses a different sequence: Intro to Fish, Fish to
                    // Rodeo and Rodeo to Cocktail.
                    if (ScreenPosition.X == 0)
                    {
                        SlideFromLeft = false;
                        if (Game1.CurrentGame == Game1.GameTypes.Intro)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Fish;
                        }
                        else if (Game1.CurrentGame == Game1.GameTypes.Fish)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Rodeo;
                        }
                        else if (Game1.CurrentGame == Game1.GameTypes.Rodeo)
                        {
                            Game1.CurrentGame = Game1.GameTypes.Cocktail;
                        }
                    }
                }

                return;
            }
   #endregion

            #region PayTable Down
            // Raises the paytable 5 pixels per frame until it is above -400.
            if (PayTableFadeOut)
            {
                PaytablePosition.Y -= 5;
                if (PaytablePosition.Y < -400)
                {
                    PayTableFadeOut = false;
                }
            }
            #endregion

            #region PayTable Up
            // Lowers the paytable back to TableStopY; arriving there ends the minigame and
            // re-enables spinning.
            if (PayTableFadeIn)
            {
                PaytablePosition.Y += 5;
                if (PaytablePosition.Y >= TableStopY)
                {
                    PaytablePosition.Y = TableStopY;
                    PayTableFadeIn = false;
                    Minigame.Playing = false;
                    CanSpin = true;
                }
            }
            #endregion

   #region PlayingMiniGame
            if (Minigame.Playing)
            {
                Minigame.Update(gameTime);
            }
   #endregion

   #region Respin Timer
            // Counts down the delay set after a losing respin; StartSpin runs on the frame it hits
            // 0, and no bet is deducted.
            if (RespinTimer > 0)
            {
                RespinTimer--;
                if (RespinTimer == 0)
                {
                    StartSpin();
                }
            }
   #endregion

   #region Virtual Button States
   #region Memberships
	        // On a locked game, a fresh Start press while idle opens the marketplace; any
	        // exception it throws is swallowed.
	        if (Game1.IsLocked)
	        {
                if (CanSpin)
                {
                    if (Game1.CurrentGamePadState.Buttons.Start == ButtonState.Pressed)
                    {
                        if (Game1.LastGamePadState.Buttons.Start != ButtonState.Pressed)
                        {
                            PlayButtonClick();
                            try
                            {
                                Guide.ShowMarketplace(Game1.CurrentController);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
	        }
#endregion

            // Back is checked on the raw state rather than a new press, so holding it sets
            // ExitGame on every idle frame.
            if (CanSpin)
            {
                if (Game1.CurrentGamePadState.Buttons.Back == ButtonState.Pressed)
                {
                    Game1.ExitGame = true;
                    PlayButtonClick();
                }
            }
            // Betting input works only when the game is unlocked or on the Intro screen. Each
            // button reacts only to a new press (pressed now, not last frame).
            if (!Game1.IsLocked || Game1.CurrentGame == Game1.GameTypes.Intro)
            {
                if (CanSpin)
                {
                    if (Game1.CurrentGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        if (Game1.LastGamePadState.Buttons.A != ButtonState.Pressed)
                        {
                            // A spin pays Bet up front; if the balance goes negative, it is reset
                            // to 100. Example: 2 tickets and bet 3 give -1, which becomes 100.
                            Tickets -= Bet;
                            if (Tickets < 0) { Tickets = 100; }
                            PlayButtonClick();
                            StartSpin();
                        }
                    }
                }
                // StartSpin above clears CanSpin, so A and B cannot both start a spin in the same
                // frame.
                if (CanSpin)
                {
                    if (Game1.CurrentGamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        if (Game1.LastGamePadState.Buttons.B != ButtonState.Pressed)
                        {
                            PlayButtonClick();
                            Bet = MaxBet;
                            Tickets -= Bet;
                            if (Tickets < 0) { Tickets = 100; }
                            StartSpin();
                        }
                    }
                }
                if (CanSpin)
                {
                    if (Game1.CurrentGamePadState.Buttons.Y == ButtonState.Pressed)
                    {
                        if (Game1.LastGamePadState.Buttons.Y != ButtonState.Pressed)
                        {
                            PlayButtonClick();
                            // Y lowers the bet and wraps from 1 to MaxBet; X raises it and wraps
                            // from MaxBet to 1.
                            Bet--;
                            if (Bet < 1) { Bet = MaxBet; }
                        }
                    }
                }
                if (CanSpin)
                {
                    if (Game1.CurrentGamePadState.Buttons.X == ButtonState.Pressed)
                    {
                        if (Game1.LastGamePadState.Buttons.X != ButtonState.Pressed)
                        {
                            PlayButtonClick();
                            Bet++;
                            if (Bet > MaxBet) { Bet = 1; }
                        }
                    }
                }
            }
#endregion

   #region Spin & UpdateSpin
            // Adding 32 per frame reaches 64 on every second frame, so the reels step once every
            // two frames and are drawn with a 32-pixel offset in between.
            if (ReelSpinning3)
            {
                SmoothSpin += 32;
                if (SmoothSpin >= 47)
                {
                    SmoothSpin = 0;
                    UpdateSpin();
                }
            }
   #endregion

   #region Move Up
            // A 30-frame pause: frames return early until MoveUpStep reaches 30, then CheckWin
            // runs again and spinning is re-enabled if nothing is pending.
            if (MovingUp)
            {
                if (MoveUpStep == 0)
                {
                    MoveUpStep++;
                    return;
                }
                else if (MoveUpStep >= 30)
                {
                    MovingUp = false;
                    CheckWin();
                    if (WinCoins == 0 && !MovingUp && !Minigame.Playing)
                    {
                        CanSpin = true;
                    }
                }
                else
                {
                    MoveUpStep++;
                    return;
                }
            }
   #endregion

   #region WinCoins 
            // Frees the previous tick cue once it has finished so cues do not pile up.
            if (WinTone != null)
            {
                if (!WinTone.IsPlaying)
                {
                    WinTone.Dispose();
                    WinTone = null;
                }
            }

            // Pays WinCoins into Tickets and LastWin one chunk every 11 frames, with the jackpot
            // loop playing throughout.
            if (WinCoins > 0)
            {
                if (JackpotLoop == null)
                {
                    JackpotLoop = Game1.soundBank.GetCue("Jackpot");
                    JackpotLoop.Play();
                }

                WinToneTimer++;
                if (WinToneTimer > 10)
                {
                    WinToneTimer = 0;

                    // Chunks are 100 above 100 coins, 10 above 50 and 1 otherwise. Example: 160
                    // pays 100 to 60, then 10 to 50, then 50 single ticks, 52 ticks in all.
                    if (WinCoins > 100)
                    {
                        WinCoins -= 100;
                        LastWin += 100;
                        Tickets += 100;
                    }
                    else if (WinCoins > 50)
                    {
                        WinCoins -= 10;
                        LastWin += 10;
                        Tickets += 10;
                    }
                    else
                    {
                        WinCoins -= 1;
                        LastWin += 1;
                        Tickets += 1;
                    }
                    
                    WinTone = Game1.soundBank.GetCue("WinTone");
                    WinTone.Play();

                    // At the end of the payout, spinning resumes unless the minigame is running;
                    // in that case the paytable fade-in ends it and re-enables spinning instead.
                    if (WinCoins == 0)
                    {
                        CanSpin = !Minigame.Playing;
                        JackpotLoop.Stop(AudioStopOptions.AsAuthored);
                        JackpotLoop.Dispose();
                        JackpotLoop = null;

                        if (Minigame.Playing)
                        {
                            PayTableFadeIn = true;
                        }
                        // The new balance is saved each time a payout finishes.
                        Game1.SavedData.Tickets = Tickets;
                        Game1.SavedData.Save(Game1.Device);
                    }
                }
            }
   #endregion
        }
    }
}

/*
 * Sets up a three-reel slot game with a bonus round. The constructor attaches a cRodeoMinigame,
 * and Start fills the reel strips and bet settings before calling cSlotGame.Start. LoadContent
 * loads this game's art together with the minigame's. CheckWin scores the symbol under each reel's
 * ReelPosition: a minigame symbol starts the bonus round and sets PayTableFadeOut instead of
 * paying, and a spin-to-win symbol asks for a respin. The spin and stop sound overrides keep one
 * cue each.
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
    class cRodeoSlots : cSlotGame
    {
        Cue ReelsSpin = null;
        Cue SpinTillWinCue = null;
        Cue SlotStop = null;

        public cRodeoSlots()
            : base()
        {
            Minigame = new cRodeoMinigame();
        }

        /// <summary>
        /// PlayReelStopSound stops and disposes ReelsSpin without a null check, so this must run
        /// first.
        /// </summary>
        public override void PlayReelSpinningSound()
        {
            ReelsSpin = Game1.soundBank.GetCue("RS_Spinning");
            ReelsSpin.Play();
        }

        public override void PlayReelStopSound()
        {
            ReelsSpin.Stop(AudioStopOptions.Immediate);
            ReelsSpin.Dispose();
            ReelsSpin = null;

            // The previous stop cue is disposed, so only one is held.
            if (SlotStop != null) { SlotStop.Dispose(); SlotStop = null; }
            SlotStop = Game1.soundBank.GetCue("SlotStop");
            SlotStop.Play();
        }

        public override void Start()
        {
            GameButtonsPosition.X = 170;
            GameButtonsPosition.Y = 330;
            MaxBet = 3;
            MoveUpKind = true;

            int i1 = 0;
            // Clears all 26 stops on all three reels to blank; only the even stops then get
            // symbols, so every symbol is followed by a blank.
            for (i1 = 0; i1 < 3; i1++)
            {
                for (int i2 = 0; i2 < 26; i2++)
                {
                    Order[i1, i2] = ReelTypes.REEL_BLANK;
                }
            }

            i1 = 0;
            // Reels 0 and 1 share the same strip of bars and red sevens, with no wild or feature
            // symbols.
            for (i1 = 0; i1 < 2; i1++)
            {
                Order[i1, 0] = ReelTypes.REEL_BAR3;
                Order[i1, 2] = ReelTypes.REEL_BAR2;
                Order[i1, 4] = ReelTypes.REEL_REDSEVEN;
                Order[i1, 6] = ReelTypes.REEL_BAR1;
                Order[i1, 8] = ReelTypes.REEL_BAR2;
                Order[i1, 10] = ReelTypes.REEL_BAR1;
                Order[i1, 12] = ReelTypes.REEL_BAR3;
                Order[i1, 14] = ReelTypes.REEL_BAR1;
                Order[i1, 16] = ReelTypes.REEL_BAR2;
                Order[i1, 18] = ReelTypes.REEL_BAR3;
                Order[i1, 20] = ReelTypes.REEL_REDSEVEN;
                Order[i1, 22] = ReelTypes.REEL_BAR2;
                Order[i1, 24] = ReelTypes.REEL_BAR1;
            }

            // Only reel 2 carries the minigame, wild, rodeo wild and spin-to-win symbols, so those
            // symbols can only show as Type3.
            i1 = 2;
            Order[i1, 0] = ReelTypes.REEL_RodeoMiniGame;
            Order[i1, 2] = ReelTypes.REEL_BAR2;
            Order[i1, 4] = ReelTypes.REEL_RODEOWILD;
            Order[i1, 6] = ReelTypes.REEL_BAR1;
            Order[i1, 8] = ReelTypes.REEL_WILD;
            Order[i1, 10] = ReelTypes.REEL_BAR1;
            Order[i1, 12] = ReelTypes.REEL_BAR3;
            Order[i1, 14] = ReelTypes.REEL_SPINTOWIN;
            Order[i1, 16] = ReelTypes.REEL_REDSEVEN;
            Order[i1, 18] = ReelTypes.REEL_RODEOWILD;
            Order[i1, 20] = ReelTypes.REEL_REDSEVEN;
            Order[i1, 22] = ReelTypes.REEL_BAR2;
            Order[i1, 24] = ReelTypes.REEL_BAR1;

            WildAmount = 2;

            base.Start();
        }

        public override void LoadContent(ContentManager Content)
        {
            Paytable = Content.Load<Texture2D>("RodeoSlots\\Paytable");
            SlotScreen = Content.Load<Texture2D>("RodeoSlots\\RodeoSlotsScreen");

            //Reel Images;
            ReelShapes[21] = Content.Load<Texture2D>("RodeoSlots\\Reel_MiniGame");
            ReelShapes[12] = Content.Load<Texture2D>("RodeoSlots\\Reel_RedSeven");
            ReelShapes[8] = Content.Load<Texture2D>("RodeoSlots\\Reel_OneBar");
            ReelShapes[7] = Content.Load<Texture2D>("RodeoSlots\\Reel_2x");
            ReelShapes[10] = Content.Load<Texture2D>("RodeoSlots\\Reel_ThreeBars");
            ReelShapes[9] = Content.Load<Texture2D>("RodeoSlots\\Reel_TwoBars");
            ReelShapes[15] = Content.Load<Texture2D>("RodeoSlots\\Reel_Wild");
            ReelShapes[16] = Content.Load<Texture2D>("RodeoSlots\\Reel_SpinWin");

            // The minigame's content is loaded together with the slot's own.
            Minigame.LoadContent(Content);

            base.LoadContent(Content);
        }

        /// <summary>
        /// The checks run from the top payout down and each winning branch returns, so a line pays
        /// at most once. The first three branches set WinCoins outright, while the later ones add
        /// Bet times Multiplier times a per-symbol rate.
        /// </summary>
        public override void CheckWin()
        {
            Type1 = Order[0, ReelPosition[0]];
            Type2 = Order[1, ReelPosition[1]];
            Type3 = Order[2, ReelPosition[2]];

            if (Check1Kind(ReelTypes.REEL_RodeoMiniGame, Type1, Type2, Type3,false))
            {
                Minigame.Start();
                cSlotGame.PayTableFadeOut = true;
                return;
            }
            // Seven, seven, wild pays a fixed 500, 1000 or 2500 for a bet of 1 (or any other
            // value), 2 or 3, ignoring Multiplier, and it is checked before three sevens.
            if ((Type1 == ReelTypes.REEL_REDSEVEN && Type2 == ReelTypes.REEL_REDSEVEN && Type3 == ReelTypes.REEL_WILD))
            {
                //Special!
                cSlotGame.WinCoins = 500;
                if (cSlotGame.Bet == 2)
                {
                    cSlotGame.WinCoins = 1000;
                }
                else if (cSlotGame.Bet == 3)
                {
                    cSlotGame.WinCoins = 2500;
                }

                return;
            }
            if (Check3Kind(ReelTypes.REEL_REDSEVEN, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins = 250;

                if (cSlotGame.Bet == 2)
                {
                    cSlotGame.WinCoins = 500;
                }
                else if (cSlotGame.Bet == 3)
                {
                    cSlotGame.WinCoins = 1000;
                }

                return;
            }
            // Example: three triple bars at a bet of 3 with Multiplier 1 add 40 * 3 * 1 = 120. The
            // exact bar checks come before CheckAnyBars so they pay at their higher rates.
            if (Check3Kind(ReelTypes.REEL_BAR3, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 40 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check3Kind(ReelTypes.REEL_BAR2, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 20 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check3Kind(ReelTypes.REEL_BAR1, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 10 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (CheckAnyBars(Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 5 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check1Kind(ReelTypes.REEL_WILD, Type1, Type2, Type3, false))
            {
                cSlotGame.WinCoins += 4 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check1Kind(ReelTypes.REEL_RODEOWILD, Type1, Type2, Type3, false))
            {
                cSlotGame.WinCoins += 2 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check1Kind(ReelTypes.REEL_SPINTOWIN, Type1, Type2, Type3, false))
            {
                ReSpin = true;
                // 700 / 23 is integer division, so the timer is set to 30.
                RespinTimer = 700 / 23;

                if (SpinTillWinCue != null) { SpinTillWinCue.Dispose(); SpinTillWinCue = null; }
                SpinTillWinCue = Game1.soundBank.GetCue("SpinTillWin");
                SpinTillWinCue.Play();
            }
        }
    }
}

/*
 * Sets up the fish machine. The constructor creates its minigame. Start lays out three 26-stop
 * reel strips and then calls the base start. LoadContent puts each symbol texture at the index its
 * ReelTypes value names. CheckWin scores the symbols under the stopped reels. It tests
 * combinations in a fixed order and returns at the first match, so each call adds at most one
 * payout or starts the minigame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrideBex
{
    class cFishSlots : cSlotGame
    {
        public cFishSlots()
            : base()
        {
            // Created here, before Game1 calls LoadContent, because LoadContent loads the
            // minigame's content.
            Minigame = new cFishMinigame();
        }

        public override void Start()
        {
            GameButtonsPosition.X = 140;
            GameButtonsPosition.Y = 225;
            MaxBet = 3;

            int i1 = 0;
            for (i1 = 0; i1 < 3; i1++)
            {
                for (int i2 = 0; i2 < 26; i2++)
                {
                    // Every stop is cleared first. The loop below sets only the even stops 0 to
                    // 24, so the odd stops and stop 25 stay blank.
                    Order[i1, i2] = ReelTypes.REEL_BLANK;
                }
            }

            for (i1 = 0; i1 < 3; i1++)
            {
                Order[i1, 0] = ReelTypes.REEL_BAR3;
                Order[i1, 2] = ReelTypes.REEL_REDSEVEN;
                Order[i1, 4] = ReelTypes.REEL_BAR1;
                Order[i1, 6] = ReelTypes.REEL_WHITESEVEN;
                Order[i1, 8] = ReelTypes.REEL_BAR2;
                Order[i1, 10] = ReelTypes.REEL_WILD;
                Order[i1, 12] = ReelTypes.REEL_BAR1;
                Order[i1, 14] = ReelTypes.REEL_BLUESEVEN;
                Order[i1, 16] = ReelTypes.REEL_BAR2;
                Order[i1, 18] = ReelTypes.REEL_REDSEVEN;
                Order[i1, 20] = ReelTypes.REEL_BAR3;
                Order[i1, 22] = ReelTypes.REEL_WHITESEVEN;
                Order[i1, 24] = ReelTypes.REEL_BAR1;
            }
            // Only the third reel's stop 0 becomes the minigame symbol. This leaves that reel with
            // one BAR3, against two on each other reel.
            Order[2, 0] = ReelTypes.REEL_RodeoMiniGame;

            WildAmount = 2;

            base.Start();
        }

        public override void LoadContent(ContentManager Content)
        {
            Paytable = Content.Load<Texture2D>("FishSlots\\Paytable");
            SlotScreen = Content.Load<Texture2D>("FishSlots\\FishSlotsScreen");

            //Reel Images;
            ReelShapes[21] = Content.Load<Texture2D>("FishSlots\\Reel_MiniGame");
            // Each index equals the symbol's ReelTypes value, for example 12 for REEL_REDSEVEN and
            // 21 for REEL_RodeoMiniGame. REEL_BLANK gets no texture from this class.
            ReelShapes[12] = Content.Load<Texture2D>("FishSlots\\Reel_RedSeven");
            ReelShapes[13] = Content.Load<Texture2D>("FishSlots\\Reel_WhiteSeven");
            ReelShapes[14] = Content.Load<Texture2D>("FishSlots\\Reel_BlueSeven");
            ReelShapes[8] = Content.Load<Texture2D>("FishSlots\\Reel_OneBar");
            ReelShapes[9] = Content.Load<Texture2D>("FishSlots\\Reel_TwoBars");
            ReelShapes[10] = Content.Load<Texture2D>("FishSlots\\Reel_ThreeBars");
            ReelShapes[7] = Content.Load<Texture2D>("FishSlots\\Reel_Wild");

            Minigame.LoadContent(Content);

            base.LoadContent(Content);
        }

        public override void CheckWin()
        {
            // Each reel's symbol is the Order entry at that reel's stopped position.
            Type1 = Order[0, ReelPosition[0]];
            Type2 = Order[1, ReelPosition[1]];
            Type3 = Order[2, ReelPosition[2]];

            // Checked first and pays nothing. The minigame starts and the paytable fade-out flag
            // is set.
            if (Check1Kind(ReelTypes.REEL_RodeoMiniGame, Type1, Type2, Type3, false))
            {
                Minigame.Start();
                cSlotGame.PayTableFadeOut = true;
                return;
            }
            if (Check3Kind(ReelTypes.REEL_BLUESEVEN, Type1, Type2, Type3))
            {
                // Payouts scale with the bet and the multiplier and are added to WinCoins. For
                // example, three blue sevens at Bet 3 with Multiplier 1 add 100 * 3 * 1 = 300.
                cSlotGame.WinCoins += 100 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check3Kind(ReelTypes.REEL_WHITESEVEN, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 75 * cSlotGame.Bet * Multiplier;
                return;
            }
            if (Check3Kind(ReelTypes.REEL_REDSEVEN, Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 50 * cSlotGame.Bet * Multiplier;
                return;
            }
            // Follows the three triple-seven checks, so a mixed line of sevens pays 20, while
            // three matching sevens pay their own amount.
            if (CheckAnySevens(Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 20 * cSlotGame.Bet * Multiplier;
                return;
            }
            // Three BAR3s pay 40 only if no seven combination matched above. The order of the
            // checks, not the size of the payout, decides which one applies.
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
            // If nothing matches, WinCoins is left unchanged.
            if (CheckAnyBars(Type1, Type2, Type3))
            {
                cSlotGame.WinCoins += 5 * cSlotGame.Bet * Multiplier;
            }
        }
    }
}

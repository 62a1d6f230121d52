/*
 * Checks each machine's pay table on a fresh machine inside GameHost.Run, setting the three reel
 * stops by hand and calling CheckWin. Pays reads the win from the static WinCoins and zeroes it,
 * so wins from successive calls do not add up. OnNew puts back the static Bet and PayTableFadeOut
 * that the checks change, even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BrideBex.Tests
{
    /// <summary>The paytables, on machines of the running game's kinds, reels set by hand.</summary>
    [Collection("3 Paytables")]
    public class PaytableTests
    {
        static int Pays(cSlotGame Machine, int Bet, int Stop1, int Stop2, int Stop3)
        {
            cSlotGame.Bet = Bet;
            cSlotGame.WinCoins = 0;
            Machine.ReelPosition[0] = Stop1;
            Machine.ReelPosition[1] = Stop2;
            Machine.ReelPosition[2] = Stop3;
            Machine.CheckWin();
            int Won = cSlotGame.WinCoins;
            cSlotGame.WinCoins = 0;
            return Won;
        }

        static void OnNew(Func<cSlotGame> Create, Action<cSlotGame> Check)
        {
            GameHost.Run(() =>
            {
                int Bet = cSlotGame.Bet;
                cSlotGame Machine = Create();
                Machine.Start();
                try
                {
                    Check(Machine);
                }
                finally
                {
                    cSlotGame.Bet = Bet;
                    cSlotGame.PayTableFadeOut = false;
                }
            });
        }

        [Fact]
        public void CocktailPaytable()
        {
            OnNew(() => new cCocktailSlots(), Machine =>
            {
                Assert.Equal(80 * 2, Pays(Machine, 2, 4, 4, 4));
                // The same stops at bets 1 to 3: the third coin pays 2500, not 3 × 800 = 2400.
                Assert.Equal(new[] { 800, 1600, 2500 }, new[] { Pays(Machine, 1, 8, 8, 8), Pays(Machine, 2, 8, 8, 8), Pays(Machine, 3, 8, 8, 8) });
                // Changing reels 2 and 3 one at a time from stops 10, 11, 11 raises the pay from 2
                // to 5 to 10 per coin.
                Assert.Equal(new[] { 2, 5, 10 }, new[] { Pays(Machine, 1, 10, 11, 11), Pays(Machine, 1, 10, 16, 11), Pays(Machine, 1, 10, 16, 10) });
                Assert.Equal(5 * 3, Pays(Machine, 3, 6, 12, 22));
                Assert.Equal(0, Pays(Machine, 3, 11, 11, 11));
            });
        }

        [Fact]
        public void CocktailBlankAboveAMoveUpBarMovesTheReelUpAndPaysAfterTheMove()
        {
            OnNew(() => new cCocktailSlots(), Machine =>
            {
                // Stops 13, 6, 6 pay nothing and step reel 1 up to 14. With MovingUp cleared,
                // CheckWin scores 14, 6, 6 at 10 per coin, which is 20 at bet 2.
                Assert.Equal(0, Pays(Machine, 2, 13, 6, 6));
                Assert.True(Machine.MovingUp);
                Assert.Equal(14, Machine.ReelPosition[0]);
                Machine.MovingUp = false;
                Machine.CheckWin();
                Assert.Equal(10 * 2, cSlotGame.WinCoins);
                cSlotGame.WinCoins = 0;
            });
        }

        [Fact]
        public void RodeoPaytable()
        {
            OnNew(() => new cRodeoSlots(), Machine =>
            {
                // As on the cocktail table, bet 3 pays more than three times bet 1: 2500 against
                // 1500.
                Assert.Equal(new[] { 500, 1000, 2500 }, new[] { Pays(Machine, 1, 4, 4, 8), Pays(Machine, 2, 4, 4, 8), Pays(Machine, 3, 4, 4, 8) });
                // Twice 40 per coin at bet 3: 240.
                Assert.Equal(40 * 3 * 2, Pays(Machine, 3, 0, 0, 8));
                Assert.Equal(10 * 3, Pays(Machine, 3, 6, 10, 4));
                Assert.Equal(2 * 3, Pays(Machine, 3, 1, 1, 4));
                // This losing stop also sets a respin with its timer running.
                Assert.Equal(0, Pays(Machine, 3, 1, 1, 14));
                Assert.True(Machine.ReSpin);
                Assert.True(Machine.RespinTimer > 0);
            });
        }

        [Fact]
        public void FishPaytable()
        {
            OnNew(() => new cFishSlots(), Machine =>
            {
                Assert.Equal(100 * 2, Pays(Machine, 2, 14, 14, 14));
                Assert.Equal(20 * 2, Pays(Machine, 2, 2, 6, 14));
                Assert.Equal(5 * 2, Pays(Machine, 2, 0, 4, 8));
                Assert.False(Machine.Minigame.Playing);
                // Stops 1, 1, 0 pay nothing but start the minigame and fade the paytable; they are
                // the same 1, 1, 0 that the fish minigame test passes to GameHost.Show.
                Assert.Equal(0, Pays(Machine, 2, 1, 1, 0));
                Assert.True(Machine.Minigame.Playing);
                Assert.True(cSlotGame.PayTableFadeOut);
            });
        }
    }
}

/*
 * Plays each machine's bonus through GameHost as iterator scripts. StartBonus bets and spins into
 * the bonus, the test drives the minigame with pad taps, and PaidOut waits for the count, spins
 * once more and checks that the bonus paid once. The instance fields carry values between these
 * steps, so the ticket check after GameHost.Run can add the win to AfterBet and take off the
 * second bet. Tickets, WinCoins and PayTableFadeOut are static on cSlotGame, so every machine
 * shares them.
 */
using System;
using System.Collections;
using System.Reflection;
using Xunit;

namespace BrideBex.Tests
{
    /// <summary>Each machine's bonus symbol on reel 3 starts its minigame, played here through the controller to its payout.</summary>
    [Collection("4 Minigames")]
    public class MinigameTests
    {
        int Bet = 2, AfterBet, WinAmount;
        cSlotGame Machine;

        /// <summary>
        /// An iterator: its body runs only as GameHost.Run enumerates it, so Machine and AfterBet
        /// are set then. AfterBet is read once the third reel spins, and it is the base that the
        /// final ticket checks add the win to.
        /// </summary>
        IEnumerable StartBonus(int Index, Game1.GameTypes Type, int Stop1)
        {
            Machine = GameHost.Show(Index, Type, false, Bet, Stop1, Stop1, 0);
            yield return GameHost.Until(() => Machine.ReelSpinning3, Pad.A);
            AfterBet = cSlotGame.Tickets;
            yield return GameHost.Until(() => Machine.Minigame.Playing);
            Assert.True(cSlotGame.PayTableFadeOut);
        }

        /// <summary>
        /// Counts the payout, then at once presses right and A while the paytable slides back, with reel stops
        /// that would end a spin before it is back; once it is back, the bonus has paid once and A spins again.
        /// </summary>
        IEnumerable PaidOut()
        {
            yield return GameHost.Until(() => cSlotGame.WinCoins > 0);
            WinAmount = Machine.Minigame.WinAmount;
            // Set before the count ends, so the spin that A starts below draws these stops: 12
            // past reel 1, 10 past reel 2, and 9 on reel 3.
            Machine.RandomReelPosition = new ScriptedRandom(new[] { Machine.ReelPosition[0] + 12, Machine.ReelPosition[1] + 10, 9 });
            yield return GameHost.Until(() => cSlotGame.WinCoins == 0);
            yield return Pad.Tap(Pad.DPadRight);
            yield return Pad.Tap(Pad.A);
            yield return GameHost.Until(() => !Machine.Minigame.Playing && !Machine.ReelSpinning3);
            // The paytable is back at rest and WinAmount is unchanged, so the A press did not
            // replay the bonus.
            Assert.Equal(Machine.TableStopY, Machine.PaytablePosition.Y);
            Assert.Equal(WinAmount, Machine.Minigame.WinAmount);
            Assert.True(cSlotGame.CanSpin);
            // Starts one more spin, which takes another Bet; the ticket checks after Run subtract
            // it.
            yield return GameHost.Until(() => Machine.ReelSpinning1, Pad.A);
        }

        /// <summary>
        /// Reads a non-public instance field of the running minigame by name through reflection. A
        /// wrong name makes GetField return null, and GetValue then throws. For an array field, the
        /// minigame's own array comes back, so writing to it changes the game.
        /// </summary>
        T Glasses<T>(string Name)
        {
            return (T)Machine.Minigame.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Machine.Minigame);
        }

        /// <summary>Moves the marker right to glass Column of the current row and opens it.</summary>
        IEnumerable Open(int Column)
        {
            yield return GameHost.Until(() => Glasses<int>("MarkerNumber") == Column, Pad.DPadRight);
            yield return Pad.Tap(Pad.A);
        }

        [Fact]
        public void FishThreeChestsPayTheirSumTimesTheBet()
        {
            IEnumerable Script()
            {
                yield return StartBonus(2, Game1.GameTypes.Fish, 1);
                yield return Pad.Tap(Pad.A);
                int First = Machine.Minigame.WinAmount;
                Assert.True(First > 0);
                // Opening the same chest again leaves WinAmount as it was.
                yield return Pad.Tap(Pad.A);
                Assert.Equal(First, Machine.Minigame.WinAmount);
                yield return Pad.Tap(Pad.DPadRight);
                yield return Pad.Tap(Pad.A);
                int Second = Machine.Minigame.WinAmount;
                Assert.True(Second > First);
                yield return Pad.Tap(Pad.DPadLeft);
                yield return Pad.Tap(Pad.A);
                Assert.True(Machine.Minigame.WinAmount > Second);
                // WinAmount counts per coin: for example, chests summing to 15 give 30 coins at
                // bet 2.
                Assert.Equal(Machine.Minigame.WinAmount * Bet, cSlotGame.WinCoins);
                yield return PaidOut();
            }
            GameHost.Run(Script());
            // The bonus win times Bet, less the Bet of the spin PaidOut starts: for example, 100 +
            // 15 × 2 − 2 = 128.
            Assert.Equal(AfterBet + WinAmount * Bet - Bet, cSlotGame.Tickets);
        }

        [Fact]
        public void CocktailThreeRowsWithoutAnEndPayTheirGlassesTimesTheBet()
        {
            int Total = 0;
            IEnumerable Script()
            {
                yield return StartBonus(0, Game1.GameTypes.Intro, 11);
                int[] Amounts = Glasses<int[]>("ShotGlassAmount");
                for (int Row = 0; Row < 3; Row++)
                {
                    // FindIndex searches only this row's five glasses but returns an index in the
                    // whole array. For example, in row 1 a first positive glass at index 7 gives
                    // column 2.
                    int Column = Array.FindIndex(Amounts, Row * 5, 5, Amount => Amount > 0) - Row * 5;
                    Total += Amounts[Row * 5 + Column];
                    yield return Open(Column);
                }
                Assert.Equal(Total * Bet, cSlotGame.WinCoins);
                yield return PaidOut();
            }
            GameHost.Run(Script());
            Assert.Equal(AfterBet + Total * Bet - Bet, cSlotGame.Tickets);
        }

        [Fact]
        public void CocktailRowGlassPaysItsRowsAmountsAndAnEndGlassPaysWhatWasWon()
        {
            IEnumerable Script()
            {
                yield return StartBonus(0, Game1.GameTypes.Intro, 11);
                int[] Amounts = Glasses<int[]>("ShotGlassAmount");
                for (int Draw = 0; Draw < 50; Draw++)
                {
                    ((cCocktailMinigame)Machine.Minigame).SetupAmounts();
                    Assert.Contains(0, new ArraySegment<int>(Amounts, 5, 5));
                }
                // Writes row 1 straight into the minigame's array. First is the first positive
                // glass anywhere in the array, and its index is used as a column, so it is taken
                // to lie in row 0. Opening row 1's 0 glass then adds that row's positive amounts,
                // 60 + 100 = 160.
                new[] { 0, 60, -2, -2, 100 }.CopyTo(Amounts, 5);
                int First = Array.Find(Amounts, Amount => Amount > 0);
                yield return Open(Array.IndexOf(Amounts, First));
                yield return Open(0);
                Assert.Equal(First + 160, Machine.Minigame.WinAmount);
                // Takes the first −2 glass of row 2, left by the last draw. Opening it pays what
                // was won, for example (20 + 160) × 2 = 360 coins at bet 2.
                yield return Open(Array.IndexOf(Amounts, -2, 10) - 10);
                Assert.Equal((First + 160) * Bet, cSlotGame.WinCoins);
                yield return PaidOut();
            }
            GameHost.Run(Script());
            Assert.Equal(AfterBet + WinAmount * Bet - Bet, cSlotGame.Tickets);
        }

        [Fact]
        public void RodeoLassoCatchesSteersUntilItStopsOnACaughtOne()
        {
            IEnumerable Script()
            {
                yield return StartBonus(1, Game1.GameTypes.Rodeo, 1);
                yield return GameHost.Until(() => cSlotGame.WinCoins > 0, Pad.A);
                yield return PaidOut();
            }
            GameHost.Run(Script(), 240);
            Assert.True(WinAmount > 0);
            // Unlike the other bonuses, the rodeo WinAmount is expected to be added as it is, not
            // times Bet.
            Assert.Equal(AfterBet + WinAmount - Bet, cSlotGame.Tickets);
        }
    }
}

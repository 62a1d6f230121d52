using System.Collections;
using Xunit;

namespace BrideBex.Tests
{
    /// <summary>Each machine's bonus symbol on reel 3 starts its minigame, played here through the controller to its payout.</summary>
    [Collection("4 Minigames")]
    public class MinigameTests
    {
        int Bet = 2, AfterBet, WinAmount;
        cSlotGame Machine;

        IEnumerable StartBonus(int Index, Game1.GameTypes Type, int Stop1)
        {
            Machine = GameHost.Show(Index, Type, false, Bet, Stop1, Stop1, 0);
            yield return GameHost.Until(() => Machine.ReelSpinning3, Pad.A);
            AfterBet = cSlotGame.Tickets;
            yield return GameHost.Until(() => Machine.Minigame.Playing);
            Assert.True(cSlotGame.PayTableFadeOut);
        }

        IEnumerable PaidOut()
        {
            yield return GameHost.Until(() => cSlotGame.WinCoins > 0);
            WinAmount = Machine.Minigame.WinAmount;
            yield return GameHost.Until(() => !Machine.Minigame.Playing);
            Assert.Equal(Machine.TableStopY, Machine.PaytablePosition.Y);
            Assert.True(cSlotGame.CanSpin);
            yield return GameHost.Until(() => Machine.ReelSpinning1, Pad.A);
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
                yield return Pad.Tap(Pad.A);
                Assert.Equal(First, Machine.Minigame.WinAmount);
                yield return Pad.Tap(Pad.DPadRight);
                yield return Pad.Tap(Pad.A);
                int Second = Machine.Minigame.WinAmount;
                Assert.True(Second > First);
                yield return Pad.Tap(Pad.DPadLeft);
                yield return Pad.Tap(Pad.A);
                Assert.True(Machine.Minigame.WinAmount > Second);
                Assert.Equal(Machine.Minigame.WinAmount * Bet, cSlotGame.WinCoins);
                yield return PaidOut();
            }
            GameHost.Run(Script());
            Assert.Equal(AfterBet + WinAmount * Bet - Bet, cSlotGame.Tickets);
        }

        [Fact]
        public void CocktailGlassesPayWhatWasWonTimesTheBet()
        {
            IEnumerable Script()
            {
                yield return StartBonus(0, Game1.GameTypes.Intro, 11);
                yield return GameHost.Until(() => cSlotGame.WinCoins > 0, Pad.A);
                yield return PaidOut();
            }
            GameHost.Run(Script());
            Assert.True(WinAmount > 0);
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
            Assert.Equal(AfterBet + WinAmount - Bet, cSlotGame.Tickets);
        }
    }
}

/*
 * Checks the machines end to end through GameHost scripts that run on the game thread and press
 * buttons on the virtual pad. All tests share one running game, so ticket counts are measured
 * against a Before value read inside the script, not a fixed number. Each script starts with Show
 * to reset the machines. An Assert that fails inside a script throws on the game thread and
 * reaches the test through the driver. Locals assigned by a script are read after Run, which
 * blocks until the script ends.
 */
using System.Collections;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace BrideBex.Tests
{
    [Collection("2 Machines")]
    public class MachineTests
    {
        /// <summary>Taps a spin button, then waits for the reels to stop and any win to be counted.</summary>
        internal static IEnumerable Spin(cSlotGame Machine, int Button)
        {
            // Taps Button until the third reel is spinning, then waits without pressing until
            // CanSpin is true again.
            yield return GameHost.Until(() => Machine.ReelSpinning3, Button);
            yield return GameHost.Until(() => cSlotGame.CanSpin);
        }

        [Fact]
        public void CocktailSpinTakesTheBetPaysTheWinAndSavesTheTickets()
        {
            int Before = 0, AfterBet = 0;
            cSlotGame Machine = null;
            IEnumerable Script()
            {
                // Cocktail machine, trial on, bet 3, stops 10, 11, 11. The test expects the bet to
                // be taken when the reels start, and a win of 6 to be added and saved.
                Machine = GameHost.Show(0, Game1.GameTypes.Intro, true, 3, 10, 11, 11);
                Before = cSlotGame.Tickets;
                yield return GameHost.Until(() => Machine.ReelSpinning3, Pad.A);
                AfterBet = cSlotGame.Tickets;
                yield return GameHost.Until(() => cSlotGame.CanSpin);
            }
            GameHost.Run(Script());

            Assert.Equal(Before - 3, AfterBet);
            Assert.Equal(6, Machine.LastWin);
            Assert.Equal(Before - 3 + 6, cSlotGame.Tickets);
            Assert.Contains("<Tickets>" + cSlotGame.Tickets + "</Tickets>", File.ReadAllText(GameHost.SaveFile));
            // Runs on the test thread and reads the save back through the game's own loader.
            Assert.Equal(cSlotGame.Tickets, cPlayerSavedData.Load(Game1.Device).Tickets);
        }

        [Fact]
        public void XRaisesAndYLowersTheBetWithinOneToMaxBetAndBSpinsAtMaxBet()
        {
            IEnumerable Script()
            {
                // The asserts expect X to raise the bet 2 to 3 and then wrap to 1, and Y to wrap
                // from 1 to 3 and then lower it to 2.
                cSlotGame Machine = GameHost.Show(0, Game1.GameTypes.Intro, true, 2, 11, 11, 11);
                yield return Pad.Tap(Pad.X);
                Assert.Equal(3, cSlotGame.Bet);
                yield return Pad.Tap(Pad.X);
                Assert.Equal(1, cSlotGame.Bet);
                yield return Pad.Tap(Pad.Y);
                Assert.Equal(3, cSlotGame.Bet);
                yield return Pad.Tap(Pad.Y);
                Assert.Equal(2, cSlotGame.Bet);

                int Before = cSlotGame.Tickets;
                // B is expected to raise the bet to 3 before spinning. Stops 11, 11, 11 are
                // expected to pay nothing back.
                yield return GameHost.Until(() => Machine.ReelSpinning3, Pad.B);
                Assert.Equal(3, cSlotGame.Bet);
                Assert.Equal(Before - 3, cSlotGame.Tickets);
                yield return GameHost.Until(() => cSlotGame.CanSpin);
                Assert.Equal(Before - 3, cSlotGame.Tickets);
            }
            GameHost.Run(Script());
        }

        [Fact]
        public void ShouldersSlideTheNextMachineInFromTheRightAndThePreviousFromTheLeftAndTrialStillPlaysTheFirst()
        {
            IEnumerable Script()
            {
                GameHost.Show(0, Game1.GameTypes.Intro, true, 1, 11, 11, 11);
                cSlotGame Cocktail = GameHost.Game.Machines[0], Rodeo = GameHost.Game.Machines[1];

                // Just after the press, both machines are visible: the old one moving off left and
                // the new one coming in from the right.
                yield return GameHost.Until(() => Rodeo.Visible, Pad.RightShoulder);
                Assert.True(Cocktail.Visible && Cocktail.ScreenPosition.X < 0 && Rodeo.ScreenPosition.X > 0);
                yield return GameHost.Until(() => !Cocktail.Visible);
                Assert.Equal(0, Rodeo.ScreenPosition.X);
                Assert.Equal(Game1.GameTypes.Rodeo, Game1.CurrentGame);

                yield return GameHost.Until(() => Cocktail.Visible, Pad.LeftShoulder);
                Assert.True(Rodeo.Visible && Rodeo.ScreenPosition.X > 0 && Cocktail.ScreenPosition.X < 0);
                yield return GameHost.Until(() => !Rodeo.Visible);
                Assert.Equal(0, Cocktail.ScreenPosition.X);
                // This holds on machine 0 because Cocktail has Intro's value.
                Assert.Equal(Game1.GameTypes.Cocktail, Game1.CurrentGame);

                int Before = cSlotGame.Tickets;
                // In trial mode, the cocktail machine still spins and takes the 1-ticket bet.
                // Below, A on the rodeo machine starts nothing and takes nothing.
                yield return Pad.Tap(Pad.A);
                Assert.True(Cocktail.ReelSpinning3);
                Assert.Equal(Before - 1, cSlotGame.Tickets);
                yield return GameHost.Until(() => cSlotGame.CanSpin);

                yield return GameHost.Until(() => Rodeo.Visible, Pad.RightShoulder);
                yield return GameHost.Until(() => !Cocktail.Visible);
                Assert.Equal(Game1.GameTypes.Rodeo, Game1.CurrentGame);
                yield return Pad.Tap(Pad.A);
                Assert.False(Rodeo.ReelSpinning1);
                Assert.Equal(Before - 1, cSlotGame.Tickets);
            }
            GameHost.Run(Script());
        }

        [Fact]
        public void TrialLocksEveryMachineButTheIntroAndStartOpensTheMarketplace()
        {
            IEnumerable Script()
            {
                cSlotGame Rodeo = GameHost.Show(1, Game1.GameTypes.Rodeo, true, 1, 1, 1, 1);
                // Cleared first, so the later IsVisible check passes only if Start opened the
                // Guide.
                Guide.IsVisible = false;
                int Before = cSlotGame.Tickets;
                yield return Pad.Tap(Pad.A);
                yield return Pad.Tap(Pad.X);
                Assert.False(Rodeo.ReelSpinning1);
                Assert.Equal(Before, cSlotGame.Tickets);
                Assert.Equal(1, cSlotGame.Bet);

                yield return Pad.Tap(Pad.Start);
                Assert.True(Guide.IsVisible);

                Guide.SimulateTrialMode = false;
                yield return MachineTests.Spin(Rodeo, Pad.A);
                Assert.Equal(Before - 1, cSlotGame.Tickets);
            }
            GameHost.Run(Script());
        }

        [Fact]
        public void RodeoSpinTillWinSpinsAgainByItselfUntilAWin()
        {
            cSlotGame Rodeo = null;
            int Before = 0, BeforeRespin = 0;
            IEnumerable Script()
            {
                // Six stops serve two spins: 1, 1, 14 for the paid spin and 1, 1, 4 for the
                // automatic respin.
                Rodeo = GameHost.Show(1, Game1.GameTypes.Rodeo, false, 1, 1, 1, 14, 1, 1, 4);
                Before = cSlotGame.Tickets;
                yield return GameHost.Until(() => Rodeo.ReelSpinning3, Pad.A);
                yield return GameHost.Until(() => !Rodeo.ReelSpinning3);
                Assert.True(Rodeo.ReSpin);
                BeforeRespin = cSlotGame.Tickets;
                yield return GameHost.Until(() => Rodeo.ReelSpinning3);
                yield return GameHost.Until(() => cSlotGame.CanSpin);
            }
            GameHost.Run(Script());

            Assert.Equal(Before - 1, BeforeRespin);
            Assert.False(Rodeo.ReSpin);
            // One ticket is taken for the first spin only, and 2 are won on the respin, so the
            // respin is expected to cost nothing.
            Assert.Equal(Before - 1 + 2, cSlotGame.Tickets);
        }
    }
}

/*
 * Boots the game through its splash and checks that A was taken at 2 s or later, that player one
 * and a device are set, that the saved tickets are loaded and that machine 0 is shown.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace BrideBex.Tests
{
    [Collection("1 Start")]
    public class StartTests
    {
        [Fact]
        public void SplashTakesAOnceItsCueEndsAndLoadsTheSavedTickets()
        {
            GameHost.Start();
            Assert.True(GameHost.SplashSeconds >= 2.0, "the splash took A after " + GameHost.SplashSeconds + " s, before its 2 s cue ended");
            Assert.Equal(PlayerIndex.One, Game1.CurrentController);
            Assert.NotNull(Game1.Device);
            Assert.Equal(GameHost.SavedTickets, cSlotGame.Tickets);
            Assert.True(GameHost.Game.Machines[0].Visible);
        }
    }
}

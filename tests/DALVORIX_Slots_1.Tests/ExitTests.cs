/*
 * Holds Back on the cocktail machine and expects the game thread to end within 30 s with
 * Game1.ExitGame set.
 */
using Xunit;

namespace BrideBex.Tests
{
    [Collection("9 Exit")]
    public class ExitTests
    {
        [Fact]
        public void BackExitsTheGame()
        {
            GameHost.Run(() => GameHost.Show(0, Game1.GameTypes.Intro, true, 1));
            GameHost.Run(() => Pad.Set(Pad.Back, true));
            Assert.True(GameHost.GameThread.Join(30000), "the game did not exit");
            Assert.True(Game1.ExitGame);
        }
    }
}

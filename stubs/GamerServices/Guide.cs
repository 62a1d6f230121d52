// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks.
// There is no store here: the game is always in trial unless a test's own call sets SimulateTrialMode = false,
// and ShowMarketplace opens nothing; it only marks the Guide as shown.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode = true;

        public static bool IsVisible;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static void ShowMarketplace(PlayerIndex Player)
        {
            IsVisible = true;
        }
    }
}

namespace BrideBex
{
    /// <summary>
    /// The reel symbols; each number is the symbol's index in cSlotGame.ReelShapes.
    /// </summary>
    enum ReelTypes
    {
        /// <summary>
        /// No symbol uses the values 1 to 6. Each value must match the ReelShapes slot the machines
        /// load its texture into.
        /// </summary>
        REEL_BLANK = 0,
        REEL_WILD = 7,
        REEL_BAR1 = 8,
        REEL_BAR2 = 9,
        REEL_BAR3 = 10,
        REEL_CHERRY = 11,
        REEL_REDSEVEN = 12,
        REEL_WHITESEVEN = 13,
        REEL_BLUESEVEN = 14,
        REEL_RODEOWILD = 15,
        REEL_SPINTOWIN = 16,
        REEL_MOVEUP1BAR = 17,
        REEL_MOVEUP2BAR = 18,
        REEL_MOVEUP3BAR = 19,
        REEL_ClownMiniGame = 20,
        REEL_RodeoMiniGame = 21
    }
}

/*
 * Runs a three-reel slot machine with a bonus round, a maximum bet of 3 and its own reel sounds,
 * on top of cSlotGame. Start lays out each reel's symbols in Order, and LoadContent loads the
 * textures and the bonus round's content. CheckWin reads the symbol under each ReelPosition. It
 * may nudge one reel up onto a move-up symbol and return early, or it scores the line through one
 * chain of pay checks. The stop sound assumes the spin sound was started first, because it stops
 * and disposes that cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BrideBex
{
     class cCocktailSlots : cSlotGame
     {
        /// <summary>
        /// Cue for the spin loop, created in PlayReelSpinningSound and released in
        /// PlayReelStopSound.
        /// </summary>
        Cue ReelsSpin;
        Cue ReelsStop;
        Cue MoveUp;
        /// <summary>
        /// Scratch values for CheckWin: the symbol on the next stop and that stop's index.
        /// </summary>
        ReelTypes NextType;
        int CheckReel;
        public cCocktailSlots()
          : base()
        {
            // The bonus round here is a cCocktailMinigame; CheckWin starts it through this field.
            Minigame = new cCocktailMinigame();
            base.PaytablePosition = new Vector2(698.0f, 24.0f);
            // Same value as the paytable's Y position above.
            TableStopY = 24;
        }

        public override void PlayReelSpinningSound()
        {
            ReelsSpin = Game1.soundBank.GetCue("CS_Spinning");
            ReelsSpin.Play();
        }


        public override void PlayReelStopSound()
        {
            // Assumes PlayReelSpinningSound ran since the last stop; otherwise ReelsSpin is null
            // here.
            ReelsSpin.Stop(AudioStopOptions.Immediate);
            ReelsSpin.Dispose();
            ReelsSpin = null;

            // A cue from an earlier stop is disposed before a new one replaces it, so cues don't
            // pile up across spins.
            if (ReelsStop != null)
            {
                ReelsStop.Dispose();
                ReelsStop = null;
            }
            ReelsStop = Game1.soundBank.GetCue("CS_Finished");
            ReelsStop.Play();
        }

        public override void Start()
        {
            base.MaxBet = 3;
            base.MoveUpKind = true;
            // Every stop starts blank, then symbols go on even stops 0 to 24, giving 13 symbols
            // per reel with blanks between and after them.
            int i = 0;
            for (i = 0; i < 3; i++)
                for (int j = 0; j < 26; j++)
                    Order[i, j] = ReelTypes.REEL_BLANK;

            // The first two reels share one layout.
            for (i = 0; i < 2; i++)
            {
                Order[i, 0] = ReelTypes.REEL_MOVEUP3BAR;
                Order[i, 2] = ReelTypes.REEL_MOVEUP2BAR;
                Order[i, 4] = ReelTypes.REEL_REDSEVEN;
                Order[i, 6] = ReelTypes.REEL_BAR1;
                Order[i, 8] = ReelTypes.REEL_WILD;
                Order[i, 10] = ReelTypes.REEL_CHERRY;
                Order[i, 12] = ReelTypes.REEL_BAR3;
                Order[i, 14] = ReelTypes.REEL_MOVEUP1BAR;
                Order[i, 16] = ReelTypes.REEL_CHERRY;
                Order[i, 18] = ReelTypes.REEL_MOVEUP3BAR;
                Order[i, 20] = ReelTypes.REEL_REDSEVEN;
                Order[i, 22] = ReelTypes.REEL_BAR2;
                Order[i, 24] = ReelTypes.REEL_MOVEUP1BAR;
            }

            // The third reel matches the others except stop 0, which holds the bonus-round symbol
            // instead of a three-bar move-up. So the bonus symbol can only land on the last reel.
            i = 2;
            Order[i, 0] = ReelTypes.REEL_RodeoMiniGame;
            Order[i, 2] = ReelTypes.REEL_MOVEUP2BAR;
            Order[i, 4] = ReelTypes.REEL_REDSEVEN;
            Order[i, 6] = ReelTypes.REEL_BAR1;
            Order[i, 8] = ReelTypes.REEL_WILD;
            Order[i, 10] = ReelTypes.REEL_CHERRY;
            Order[i, 12] = ReelTypes.REEL_BAR3;
            Order[i, 14] = ReelTypes.REEL_MOVEUP1BAR;
            Order[i, 16] = ReelTypes.REEL_CHERRY;
            Order[i, 18] = ReelTypes.REEL_MOVEUP3BAR;
            Order[i, 20] = ReelTypes.REEL_REDSEVEN;
            Order[i, 22] = ReelTypes.REEL_BAR2;
            Order[i, 24] = ReelTypes.REEL_MOVEUP1BAR;

            base.WildAmount = 1;
            base.GameButtonsPosition.X = 140.0f;
            base.GameButtonsPosition.Y = 225.0f;
            // Runs after the reels and bet settings are filled in.
            base.Start();
        }

        public override void LoadContent(ContentManager Content)
        {
            Paytable = Content.Load<Texture2D>("CocktailSlots\\Paytable");
            SlotScreen = Content.Load<Texture2D>("CocktailSlots\\CocktailSlotsScreen");

            // Each reel texture goes into a fixed ReelShapes slot.
            ReelShapes[21] = Content.Load<Texture2D>("CocktailSlots\\Reel_MiniGame");
            ReelShapes[18] = Content.Load<Texture2D>("CocktailSlots\\Reel_TwoBarsMovesUp");
            ReelShapes[12] = Content.Load<Texture2D>("CocktailSlots\\Reel_RedSeven");
            ReelShapes[8] = Content.Load<Texture2D>("CocktailSlots\\Reel_OneBar");
            ReelShapes[7] = Content.Load<Texture2D>("CocktailSlots\\Reel_Wild");
            ReelShapes[11] = Content.Load<Texture2D>("CocktailSlots\\Reel_Cherry");
            ReelShapes[10] = Content.Load<Texture2D>("CocktailSlots\\Reel_ThreeBars");
            ReelShapes[17] = Content.Load<Texture2D>("CocktailSlots\\Reel_OneBarMovesUp");
            ReelShapes[19] = Content.Load<Texture2D>("CocktailSlots\\Reel_ThreeBarsMovesUp");
            ReelShapes[9] = Content.Load<Texture2D>("CocktailSlots\\Reel_TwoBars");
            ReelShapes[20] = Content.Load<Texture2D>("CocktailSlots\\Reel_PrizeWheel");
            // The bonus round's content is loaded before the base class loads its own.
            Minigame.LoadContent(Content);
            base.LoadContent(Content);
        }

        void PlayMoveUp()
        {
            // Disposes the previous move-up cue before replacing it.
            if (MoveUp != null)
            {
                MoveUp.Dispose();
                MoveUp = null;
            }
            MoveUp = Game1.soundBank.GetCue("MoveUp");
            MoveUp.Play();
        }

        /// <summary>
        /// The result is put into the Type fields and into cSlotGame.WinCoins, or the method sets
        /// MovingUp to start a move-up and returns.
        /// </summary>
        public override void CheckWin()
        {
            Type1 = Order[0, ReelPosition[0]];
            Type2 = Order[1, ReelPosition[1]];
            Type3 = Order[2, ReelPosition[2]];

            NextType = ReelTypes.REEL_BLANK;
            CheckReel = 0;
            // Blank on this reel with a move-up symbol on the next stop (wrapping to stop 0 past
            // 24): the reel steps forward one stop. MoveUpStep and MovingUp are reset and set, and
            // the method returns before scoring. For example, reel 1 stopping on blank stop 13
            // moves to stop 14, a one-bar move-up.
            if (Type1 == ReelTypes.REEL_BLANK)
            {
                CheckReel = ReelPosition[0] + 1;
                if (CheckReel > 24) CheckReel = 0;
                NextType = Order[0, CheckReel];
                if (NextType == ReelTypes.REEL_MOVEUP1BAR || NextType == ReelTypes.REEL_MOVEUP2BAR  || NextType == ReelTypes.REEL_MOVEUP3BAR)
                {
                    ReelPosition[0] += 1;
                    Type1 = Order[0, ReelPosition[0]];
                    MoveUpStep = 0; MovingUp = true; PlayMoveUp();
                    return;
                }
            }
            // The reels are tested in order, and the first one that moves up ends the call. At
            // most one reel is nudged per call.
            if (Type2 == ReelTypes.REEL_BLANK)
            {
                CheckReel = ReelPosition[1] + 1;
                if (CheckReel > 24) CheckReel = 0;
                NextType = Order[1, CheckReel];
                if (NextType == ReelTypes.REEL_MOVEUP1BAR || NextType == ReelTypes.REEL_MOVEUP2BAR  || NextType == ReelTypes.REEL_MOVEUP3BAR)
                {
                    ReelPosition[1] += 1;
                    Type2 = Order[1, ReelPosition[1]];
                    MoveUpStep = 0; MovingUp = true; PlayMoveUp();
                    return;
                }
            }
            if (Type3 == ReelTypes.REEL_BLANK)
            {
                CheckReel = ReelPosition[2] + 1;
                if (CheckReel > 24) CheckReel = 0;
                NextType = Order[2, CheckReel];
                if (NextType == ReelTypes.REEL_MOVEUP1BAR || NextType == ReelTypes.REEL_MOVEUP2BAR  || NextType == ReelTypes.REEL_MOVEUP3BAR)
                {
                    ReelPosition[2] += 1;
                    Type3 = Order[2, ReelPosition[2]];
                    MoveUpStep = 0; MovingUp = true; PlayMoveUp();
                    return;
                }
            }

            // A move-up symbol that is left showing pays as its plain bar: 1, 2 or 3 bars.
            if (Type1 == ReelTypes.REEL_MOVEUP1BAR)
                Type1 = ReelTypes.REEL_BAR1;
             if (Type1 == ReelTypes.REEL_MOVEUP2BAR)
                Type1 = ReelTypes.REEL_BAR2;
             if (Type1 == ReelTypes.REEL_MOVEUP3BAR )
                Type1 = ReelTypes.REEL_BAR3;

            if (Type2 == ReelTypes.REEL_MOVEUP1BAR)
                Type2 = ReelTypes.REEL_BAR1;
            if (Type2 == ReelTypes.REEL_MOVEUP2BAR)
                 Type2 = ReelTypes.REEL_BAR2;
             if (Type2 == ReelTypes.REEL_MOVEUP3BAR )
                 Type2 = ReelTypes.REEL_BAR3;

             if (Type3 == ReelTypes.REEL_MOVEUP1BAR)
                Type3 = ReelTypes.REEL_BAR1;
             if (Type3 == ReelTypes.REEL_MOVEUP2BAR)
                Type3 = ReelTypes.REEL_BAR2;
             if (Type3 == ReelTypes.REEL_MOVEUP3BAR )
                Type3 = ReelTypes.REEL_BAR3;


             // The checks below are one else-if chain, so only the first match pays. The bonus
             // symbol starts the round and fades out the paytable instead of paying coins.
             if (Check1Kind(ReelTypes.REEL_RodeoMiniGame,  Type1, Type2, Type3, false))
             {
                 Minigame.Start();
                 cSlotGame.PayTableFadeOut = true;
             }
             else
                 if (Check1Kind(ReelTypes.REEL_ClownMiniGame, Type1, Type2, Type3, false))
                 {
                 }
                 else
                     if (Type1 == ReelTypes.REEL_WILD && Type2 == ReelTypes.REEL_WILD && Type3 == ReelTypes.REEL_WILD)
                     {
                         cSlotGame.WinCoins = 800;
                         if (cSlotGame.Bet == 2)
                             cSlotGame.WinCoins = 1600;
                         else
                             if (cSlotGame.Bet == 3)
                                 cSlotGame.WinCoins = 2500;
                     }
                     else
                         if (Check3Kind(ReelTypes.REEL_REDSEVEN,  Type1, Type2, Type3))
                             cSlotGame.WinCoins += 80 * cSlotGame.Bet * Multiplier;
                         else
                             if (Check3Kind(ReelTypes.REEL_BAR3, Type1, Type2, Type3))
                                 cSlotGame.WinCoins += 40 * cSlotGame.Bet * Multiplier;
                             else
                                 if (Check3Kind( ReelTypes.REEL_BAR2, Type1, Type2, Type3))
                                     cSlotGame.WinCoins += 25 * cSlotGame.Bet * Multiplier;
                                 else
                                     if (Check3Kind( ReelTypes.REEL_BAR1, Type1, Type2, Type3))
                                         cSlotGame.WinCoins += 10 * cSlotGame.Bet * Multiplier;
                                     else
                                         if (CheckAnyBars(Type1, Type2, Type3))
                                             cSlotGame.WinCoins += 5 * cSlotGame.Bet * Multiplier;
                                         else
                                             if (Check3Kind(ReelTypes.REEL_CHERRY,  Type1, Type2, Type3))
                                                 cSlotGame.WinCoins += 10 * cSlotGame.Bet * Multiplier;
                                             else
                                                 if (Check2Kind(ReelTypes.REEL_CHERRY, Type1, Type2, Type3))
                                                     cSlotGame.WinCoins += 5 * cSlotGame.Bet * Multiplier;
                                                 else
                                                     if (Check1Kind(ReelTypes.REEL_CHERRY,  Type1, Type2, Type3, false))
                                                         cSlotGame.WinCoins += 2 * cSlotGame.Bet * Multiplier;


        }

     }

}

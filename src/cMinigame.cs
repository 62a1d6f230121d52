/*
 * Base for bonus rounds, which an owning slot game creates, loads and starts. Start marks the
 * round as playing, takes a fresh gamepad snapshot and resets the shared draw offset. LoadContent
 * and Update do nothing here, and Draw only opens and closes a sprite batch, so subclasses supply
 * the real behaviour.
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
     class cMinigame
     {
         public Texture2D Background;

         /// <summary>
         /// Static, so every bonus round shares this offset; Start sets it back to the same value.
         /// </summary>
         public static Vector2 OffsetPosition = new Vector2(699.0f, 18.0f);

         public Cue BackgroundMusic;



        public int WinAmount = 0; // How much the player has won so far.
        public bool Playing = false;
        public Vector2 Position;
        /// <summary>
        /// Read once when the object is built; Start takes a new reading each time a round begins.
        /// </summary>
        public GamePadState LastGamePadState = GamePad.GetState(Game1.CurrentController);

        public cMinigame()
        {
        }

        public virtual void LoadContent(ContentManager Content)
        {
        }

        public virtual void Start()
        {
            Playing = true;
            LastGamePadState = GamePad.GetState(Game1.CurrentController);
            // Set the Offset of what Drawn up.
            OffsetPosition = new Vector2(699.0f, 18.0f);
        }

        public virtual void Draw()
        {
            Game1.spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            Game1.spriteBatch.End();
        }

        public virtual void Update(GameTime gameTime)
        {
        }


    }
}

// Stand-in for the ProjectMercury particle engine (no registry serves it): draws an emitter's live particles.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    public class SpriteBatchRenderer
    {
        public IGraphicsDeviceService GraphicsDeviceService;

        SpriteBatch Batch;

        public void LoadContent(ContentManager Content)
        {
            if (Batch == null)
            {
                Batch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
            }
        }

        public void RenderEmitter(Emitter Emitter)
        {
            Texture2D Texture = Emitter.ParticleTexture;
            Vector2 Origin = new Vector2(Texture.Width / 2f, Texture.Height / 2f);
            Batch.Begin(SpriteSortMode.Deferred, Emitter.BlendMode == EmitterBlendMode.Add ? BlendState.Additive : BlendState.AlphaBlend);
            for (int i = 0; i < Emitter.ActiveParticlesCount; i++)
            {
                Particle P = Emitter.Particles[i];
                Batch.Draw(Texture, P.Position, null, new Color(P.Colour) * P.Opacity, P.Rotation, Origin,
                           P.Scale / Texture.Width, SpriteEffects.None, 0);
            }
            Batch.End();
        }
    }
}

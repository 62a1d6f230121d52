// Stand-in for the ProjectMercury particle engine (no registry serves it): modifiers applied to each live particle.
using Microsoft.Xna.Framework;

namespace ProjectMercury.Modifiers
{
    public abstract class Modifier
    {
        /// <param name="Life">Share of the particle's term already lived, 0 to 1.</param>
        public abstract void Process(Particle P, float Life, float Seconds);
    }

    public class OpacityModifier : Modifier
    {
        public float Initial;
        public float Ultimate;

        public override void Process(Particle P, float Life, float Seconds)
        {
            P.Opacity = MathHelper.Lerp(Initial, Ultimate, Life);
        }
    }

    public class LinearGravityModifier : Modifier
    {
        public Vector2 Gravity;

        public override void Process(Particle P, float Life, float Seconds)
        {
            P.Velocity += Gravity * Seconds;
        }
    }
}

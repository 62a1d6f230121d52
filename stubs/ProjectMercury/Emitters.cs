// Stand-in for the ProjectMercury particle engine (no registry serves it): emitters that release,
// age, move and retire particles.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Modifiers;

namespace ProjectMercury.Emitters
{
    public enum EmitterBlendMode
    {
        Alpha,
        Add
    }

    public abstract class Emitter
    {
        protected static readonly Random Random = new Random();

        public int Budget;
        public float Term;
        public int ReleaseQuantity;
        public VariableFloat3 ReleaseColour;
        public VariableFloat ReleaseOpacity;
        public VariableFloat ReleaseRotation;
        public VariableFloat ReleaseScale;
        public VariableFloat ReleaseSpeed;
        public EmitterBlendMode BlendMode;
        public List<Modifier> Modifiers = new List<Modifier>();
        public Texture2D ParticleTexture;
        public string ParticleTextureAssetName;

        internal Particle[] Particles = new Particle[0];
        internal int ActiveParticlesCount;

        public void Initialise()
        {
            Particles = new Particle[Budget];
            for (int i = 0; i < Budget; i++)
            {
                Particles[i] = new Particle();
            }
            ActiveParticlesCount = 0;
        }

        public void Initialise(int Budget, float Term)
        {
            this.Budget = Budget;
            this.Term = Term;
            Initialise();
        }

        protected abstract void GenerateOffsetAndForce(out Vector2 Offset, out Vector2 Force);

        public void Trigger(Vector2 Position)
        {
            for (int i = 0; i < ReleaseQuantity && ActiveParticlesCount < Particles.Length; i++)
            {
                Vector2 Offset, Force;
                GenerateOffsetAndForce(out Offset, out Force);
                Particle P = Particles[ActiveParticlesCount++];
                P.Age = 0;
                P.Position = Position + Offset;
                P.Velocity = Force * ReleaseSpeed.Sample(Random);
                P.Colour = ReleaseColour.Sample(Random);
                P.Opacity = ReleaseOpacity.Sample(Random);
                P.Rotation = ReleaseRotation.Sample(Random);
                P.Scale = ReleaseScale.Sample(Random);
            }
        }

        public void Update(float Seconds)
        {
            int i = 0;
            while (i < ActiveParticlesCount)
            {
                Particle P = Particles[i];
                P.Age += Seconds;
                if (P.Age >= Term)
                {
                    ActiveParticlesCount--;
                    Particles[i] = Particles[ActiveParticlesCount];
                    Particles[ActiveParticlesCount] = P;
                    continue;
                }
                P.Position += P.Velocity * Seconds;
                foreach (Modifier M in Modifiers)
                {
                    M.Process(P, P.Age / Term, Seconds);
                }
                i++;
            }
        }
    }

    /// <summary>Releases along a horizontal line centred on the trigger point, moving up from it (or both ways).</summary>
    public class LineEmitter : Emitter
    {
        public float Length;
        public bool EmitBothWays;

        protected override void GenerateOffsetAndForce(out Vector2 Offset, out Vector2 Force)
        {
            Offset = new Vector2(((float)Random.NextDouble() - 0.5f) * Length, 0);
            Force = -Vector2.UnitY;
            if (EmitBothWays && Random.Next(2) == 0)
            {
                Force = Vector2.UnitY;
            }
        }
    }

    /// <summary>Releases on (Ring) or in a circle round the trigger point, outward (Radiate) or in any direction.</summary>
    public class CircleEmitter : Emitter
    {
        public float Radius;
        public bool Ring;
        public bool Radiate;

        protected override void GenerateOffsetAndForce(out Vector2 Offset, out Vector2 Force)
        {
            double Angle = Random.NextDouble() * MathHelper.TwoPi;
            Vector2 Direction = new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle));
            Offset = Direction * (Ring ? Radius : Radius * (float)Random.NextDouble());
            Force = Direction;
            if (!Radiate)
            {
                Angle = Random.NextDouble() * MathHelper.TwoPi;
                Force = new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle));
            }
        }
    }
}

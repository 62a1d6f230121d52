// Stand-in for the ProjectMercury particle engine (no registry serves it): its released values and its particle.
using System;
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    public struct VariableFloat
    {
        public float Value;
        public float Variation;

        internal float Sample(Random Random)
        {
            return Value + Variation * (float)(Random.NextDouble() * 2 - 1);
        }
    }

    public struct VariableFloat3
    {
        public Vector3 Value;
        public Vector3 Variation;

        public static implicit operator VariableFloat3(Vector3 Value)
        {
            return new VariableFloat3 { Value = Value };
        }

        internal Vector3 Sample(Random Random)
        {
            return new Vector3(new VariableFloat { Value = Value.X, Variation = Variation.X }.Sample(Random),
                               new VariableFloat { Value = Value.Y, Variation = Variation.Y }.Sample(Random),
                               new VariableFloat { Value = Value.Z, Variation = Variation.Z }.Sample(Random));
        }
    }

    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector3 Colour;
        public float Opacity;
        public float Rotation;
        public float Scale;
        public float Age;
    }
}

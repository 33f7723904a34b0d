/*
 * Extension methods that read and set a particle system's emission rate and shape radius through
 * its modules.
 */
using UnityEngine;

public static class ParticleSystemExtensions
{
    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        // For a constant curve constantMax is that constant; for a range it is the upper bound.
        return particleSystem.emission.rateOverTime.constantMax;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        // The module is a handle onto the particle system, so setting a property on this local
        // copy still changes the system.
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(emissionRate);
    }

    public static void SetShapeRadius(this ParticleSystem particleSystem, float radius)
    {
        ParticleSystem.ShapeModule shape = particleSystem.shape;
        shape.radius = radius;
    }
}

/*
 * Keeps the list of enabled particles and the pairwise force laws between them, reading all tuning
 * from the shared Settings component. Particles add and remove themselves as they are enabled and
 * disabled, and each asks for its summed forces every fixed step. Each law returns a scalar that
 * is multiplied by the raw, unnormalized vector from the other particle to this one, so positive
 * values push apart, negative ones pull together, and the magnitude also grows with distance.
 * GetFieldVector applies the electromagnetic law to a unit test charge at any point.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Physics {

    public const float PI = 3.14159f;

    /// <summary>
    /// Filled and emptied by Particle's OnEnable and OnDisable.
    /// </summary>
    static List<Particle> ActiveParticles = new List<Particle> ();
    /// <summary>
    /// Assigned in PhysicsSettings.Start; every force method dereferences it.
    /// </summary>
    public static PhysicsSettings Settings = null;


    // Simulation functions
    public static void AddParticleToSimulation (Particle particle) {
        ActiveParticles.Add (particle);
    }
    public static void RemoveParticleFromSimulation (Particle particle) {
        ActiveParticles.Remove (particle);
    }

    // Physics calculations

    public static Vector3 CalculateElectroMagneticForces (Particle particle) {
        Vector3 force_vector = Vector3.zero;
        foreach (Particle other_particle in ActiveParticles) {
            // The other particle's flag mutes only its effect on this one; this particle's own
            // flag does not stop it receiving force. The particle itself is in the list, but its
            // zero displacement adds nothing.
            if(!other_particle.FreezeElectroMagneticForce)
                force_vector += ElectroMagneticForce (particle, other_particle) * (particle.transform.position - other_particle.transform.position);
        }
        return force_vector;
    }

    public static Vector3 CalculateStrongNuclearForces (Particle particle) {
        Vector3 force_vector = Vector3.zero;
        foreach (Particle other_particle in ActiveParticles) {
            if(!other_particle.FreezeStrongNuclearForce)
                force_vector += StrongNuclearForce (particle, other_particle) * (particle.transform.position - other_particle.transform.position);
        }
        return force_vector;
    }

    static float ElectroMagneticForce (Particle x, Particle y) {
        return ElectroMagneticForce (x.transform.position, x.Charge, y.transform.position, y.Charge);
    }
    /// <summary>
    /// Distances are measured in the x-y plane because the positions arrive as Vector2.
    /// Settings.Time is applied here and again by Particle on the summed force, so force scales
    /// with Time squared.
    /// </summary>
    static float ElectroMagneticForce (Vector2 q1pos, int q1, Vector2 q2pos, int q2) {
        if (!Settings.ElectroMagneticForce)
            return 0;
        float r = Vector2.Distance (q1pos, q2pos);
        // Coincident positions return zero instead of dividing by zero.
        if (r == 0)
            return 0;
        // Charges 1 and -1 two units apart with constant 1 and Time 1 give -0.25, which times the
        // displacement of length 2 pulls them together.
        return Settings.CoulombConstant * ((q1 * q2) / Mathf.Pow (r, 2)) * Settings.Time;
    }

    // MAGIC NUMBERS WARNING!
    static float StrongNuclearForce (Particle x, Particle y) {
        if(!Settings.StrongNuclearForce)
            return 0;
        float r = Vector2.Distance (x.transform.position, y.transform.position);
        float force = 0;
        // Zero beyond 5, repulsion rising from 5 to 35 as r falls to just above 2, strong
        // attraction between 1 and 2, and strong repulsion at 1 or less; a boundary value such as
        // exactly 5 takes the next band in.
        if (r > 5)
            force = 0;
        else if (r > 4.5f)
            force = 5;
        else if (r > 4)
            force = 10;
        else if (r > 3.5f)
            force = 15;
        else if (r > 3)
            force = 25;
        else if (r > 2.5f)
            force = 30;
        else if (r > 2f)
            force = 35;
        else if (r > 1.5f)
            force = -400;
        else if (r > 1f)
            force = -200;
        else
            force = 500;
        return Settings.StrongNuclearForceMultiplier * force * Settings.Time;
    }

    public static Vector2 GetFieldVector (Vector3 position) {
        Vector3 force_vector = Vector3.zero;
        foreach (Particle other_particle in ActiveParticles) {
            // The sum is narrowed to Vector2 on return, dropping z.
            if(!other_particle.FreezeElectroMagneticForce)
                force_vector += ElectroMagneticForce (position, 1, other_particle.transform.position, other_particle.Charge) * (position - other_particle.transform.position);
        }
        return force_vector;
    }
}

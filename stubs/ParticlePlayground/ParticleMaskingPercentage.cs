// Stand-in for the particle package's global ParticleMaskingPercentage add-on: holds the share of masked particles (no rendering).
using UnityEngine;

/// <summary>Hides a percentage of a particle system's particles.</summary>
public class ParticleMaskingPercentage : MonoBehaviour
{
    /// <summary>The masked share, 0 to 100.</summary>
    public float maskingPercentage;
}

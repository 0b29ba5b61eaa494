using UnityEngine;

/// <summary>
/// Fixed values of the game world.
/// </summary>
public class GameConstConfig
{
    /// <summary>
    /// The Earth's centre in world space; the globe sits at the origin.
    /// </summary>
    public static readonly Vector3 earthcenter = Vector3.zero;
}

namespace Sabresaurus.SabreCSG.Volumes
{
    /// <summary>
    /// Used to select how the force direction is applied.
    /// </summary>
    public enum PhysicsVolumeForceSpace
    {
        Relative,
        World,
    }
}

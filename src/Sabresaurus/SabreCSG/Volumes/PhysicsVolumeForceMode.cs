namespace Sabresaurus.SabreCSG.Volumes
{
    /// <summary>
    /// Used to select the mode of applying raw force to a rigidbody, taken from Unity's ForceMode for convenience.
    /// </summary>
    public enum PhysicsVolumeForceMode
    {
        None,
        Force,
        Impulse,
        VelocityChange,
        Acceleration
    }
}

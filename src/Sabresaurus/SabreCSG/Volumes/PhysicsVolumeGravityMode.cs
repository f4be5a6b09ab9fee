/*
 * Names five gravity modes; None has value zero and so is the default.
 */
namespace Sabresaurus.SabreCSG.Volumes
{
    public enum PhysicsVolumeGravityMode
    {
        None,
        Enable,
        Disable,
        ZeroGravity,
        ZeroGravityRestore
    }
}

/*
 * A serializable enum with one member, UnityEvent, which has value zero and is the default.
 */
namespace Sabresaurus.SabreCSG.Volumes
{
    [System.Serializable]
    public enum TriggerVolumeTriggerType
    {
        UnityEvent
    }
}

/*
 * Carries a broadcast control type and an optional untyped payload.
 */
namespace ValraNia
{
    public class BroadcastControlData
    {
        public BroadcastControlType Type;
        public object? ExternInfo;
    }
}

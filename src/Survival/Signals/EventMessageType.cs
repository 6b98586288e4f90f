/*
 * Kinds of event message, from start and finish to swimming changes.
 */
namespace Survival.Signals
{
    public enum EventMessageType
    {
        Start,
        Finish,
        Timer,
        Alert,
        Status,
        SwimmingOn,
        SwimmingOut
    }
}

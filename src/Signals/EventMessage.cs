/*
 * Declares a Zenject signal carrying a string and an EventMessageType.
 */
using Survival.Windows;

namespace Survival.Signals
{
    public class EventMessage : Zenject.Signal<string, EventMessageType, EventMessage>
    {
    }
}

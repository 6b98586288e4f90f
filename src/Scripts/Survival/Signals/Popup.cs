/*
 * Zenject message signals: one carries two strings, the other a thing type and an int.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class AddMessage : Signal<string, string, AddMessage> { }
    public class AddItemMessage : Signal<ThingType, int, AddItemMessage> { }
}

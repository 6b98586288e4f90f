/*
 * Declares a Zenject signal whose single payload is an ItemAdd.
 */
using Survival.Views.PrimitiveView.Models;

namespace Survival.Signals
{
    public class ScreenMessage : Zenject.Signal<ItemAdd, ScreenMessage>
    {
    }
}

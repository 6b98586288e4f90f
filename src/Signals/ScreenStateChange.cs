/*
 * Declares two Zenject signals: ScreenStateChange carries a ScreenState, and BackpackClose carries
 * nothing.
 */
using Survival.Windows;

namespace Survival.Signals
{
    public class ScreenStateChange : Zenject.Signal<ScreenState, ScreenStateChange>
    {
    }

    public class BackpackClose : Zenject.Signal<BackpackClose>
    {
    }
}

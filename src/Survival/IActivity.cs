/*
 * An activity with an icon and priority, relevant per screen state, that can be checked and acted
 * on.
 */
using Survival.Windows;

namespace Survival
{
    public interface IActivity
    {
        string Icon { get; }
        int Priority { get; }
        bool IsActual(ScreenState state);
        void Act();
        bool Check();
    }
}

using Survival.Windows;

namespace Statistics.Signals
{
    public interface IActivityLerp
    {
        bool IsActual(ScreenState state);

        void Act();

        bool Check();

        bool IsUse();

        float Press();

        void Release();

        void NotActual();
    }
}

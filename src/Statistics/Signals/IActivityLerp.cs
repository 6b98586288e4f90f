/*
 * An IActivity that can also be pressed for a float value, released and marked not actual.
 */
using Survival;

namespace Statistics.Signals
{
    public interface IActivityLerp : IActivity
    {
        bool IsUse();

        float Press();

        void Release();

        void NotActual();
    }
}

/*
 * Anything that can be paused or resumed through a write-only flag.
 */
namespace Survival.Ai.Components
{
    public interface IPause
    {
        bool Pause { set; }
    }
}

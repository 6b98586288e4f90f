/*
 * Exposes whether an AI agent is still alive.
 */
namespace Survival.Ai.Components.Behaviour
{
    public interface IAlive
    {
        bool Alive { get; }
    }
}

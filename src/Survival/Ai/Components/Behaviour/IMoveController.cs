/*
 * Receives the moving flag and a move activity check call.
 */
namespace Survival.Ai.Components.Behaviour
{
    public interface IMoveController
    {
        bool InMove { set; }
        void CheckMoveActity();
    }
}

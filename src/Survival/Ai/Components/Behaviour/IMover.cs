/*
 * Pausable movement component given a target point, controller and speed.
 */
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public interface IMover
    {
        bool Pause { set; }
        Vector3 Point { set; }
        void Initialize(IMoveController controller, float speed);
    }
}

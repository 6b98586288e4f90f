/*
 * A map location with a uid, listening, a selection state and a world position.
 */
using UnityEngine;

namespace Survival.Map
{
    public interface ILocation
    {
        string Uid { get; }
        void Listen();
        void Unlisten();
        void SetState(bool state);
        Vector3 GetPosition();
    }
}

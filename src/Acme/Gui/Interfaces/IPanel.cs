using UnityEngine;

namespace Acme.Gui.Interfaces
{
    /// <summary>
    /// Listen pairs with Unlisten, and Attach pairs with Detach under a parent transform.
    /// </summary>
    public interface IPanel
    {
        string Uid { get; }
        void Listen();
        void Unlisten();
        void Attach(Transform parent);
        void Detach();
    }
}

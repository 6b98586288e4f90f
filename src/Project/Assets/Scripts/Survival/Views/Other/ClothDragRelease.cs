/*
 * Holds a nested Zenject signal type, PutCloth, that carries no arguments.
 */
#region

using Zenject;

#endregion

namespace Survival.Views.Other {
    public class ClothDragRelease : UnityEngine.MonoBehaviour {
        public class PutCloth : Signal<PutCloth> { }
    }
}

/*
 * Zenject factory that creates the bound prefab through UiFactory under the first UIHudController
 * found in the scene, so one must exist when Create runs.
 */
using Zenject;
using Object = UnityEngine.Object;

namespace Acme.Gui
{
    public class UiControllerFactory<T> : IFactory<T> where T : Object
    {
        private readonly DiContainer _container;
        private readonly T _prefab;

        public UiControllerFactory(DiContainer container, T prefab)
        {
            _container = container;
            _prefab = prefab;
        }

        public T Create()
        {
            return UiFactory.Create(_container, _prefab, Object.FindObjectOfType<UIHudController>().transform);
        }
    }
}

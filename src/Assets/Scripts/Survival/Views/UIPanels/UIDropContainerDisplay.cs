/*
 * Pools cell views under this object's own transform. Initialize deactivates every slot, then
 * activates and clears one slot per storage cell, reusing inactive slots before instantiating new
 * ones. Refresh fills a slot by its list index.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Containers.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIDropContainerCell _prefab;
        public readonly List<UIDropContainerCell> Cells = new List<UIDropContainerCell>();
        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            // The parent for new slots. It is set here, so Initialize must run before any slot is
            // created.
            _container = transform;
            Build(storage.Length);
        }

		private void Build(int count)
		{
			// Deactivating everything first lets Get hand out slots in list order, which keeps
			// active slots at indexes 0 to count-1 as Refresh expects. For example, with 5 pooled
			// and 3 cells the first 3 are reused and 2 stay hidden. With 7 cells, all 5 are reused
			// and 2 are instantiated.
			foreach (UIDropContainerCell uiDropContainerCell in Cells) {
				uiDropContainerCell.Deactivate();
			}
			for (int i = 0; i < count; i++)
			{
				UIDropContainerCell cell = Get();
				cell.Clear();
				cell.Activate();
			}
		}

        private UIDropContainerCell Get()
        {
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIDropContainerCell Create()
        {
            var obj = Instantiate(_prefab, _container, false);
            // Runs Zenject injection on the new instance so its [Inject] members are filled.
            _di.InjectGameObject(obj.gameObject);
            Cells.Add(obj);
            return obj;
        }

        public void Refresh(int number, Cell cell, string name, Color color)
        {
            Cells[number].Set(cell, name, color);
        }
    }
}

/*
 * Shows a storage as a pooled list of item cells. Initialize stores the storage and sizes the pool
 * to its length. Refresh copies each storage cell's contents and selection onto the display cell
 * at the same index, and Listen wires click callbacks by index. Initialize has to run before
 * Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Containers.Models;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIItemCell _prefab;
        
        /// <summary>
        /// Pool of every cell created so far, active or not. Its order matches storage indices,
        /// because Build reactivates cells from the front.
        /// </summary>
        public readonly List<UIItemCell> _cells = new List<UIItemCell>();
        
        private IStorage _storage;

        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            _storage = storage;
            _container = transform;

            Build(storage.Length);
        }

        private void Build(int count)
        {
            // Get picks free cells by activeSelf, so deactivating all of them first returns them
            // to the pool. Afterwards the first count cells are active, and extra cells from
            // earlier builds stay hidden.
            foreach (var cell in _cells)
            {
                cell.Deactivate();
            }

            for (int i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }

        private UIItemCell Get()
        {
		    return _cells.FirstOrDefault (x => !x.gameObject.activeSelf)
                ?? Create();
        }

        private UIItemCell Create ()
        {
            var instance = Instantiate(_prefab, _container, false).GetComponent<UIItemCell>();

            _di.InjectGameObject(instance.gameObject);
            _cells.Add(instance);

            return instance;
        }

        public void Refresh()
        {
            for (int i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                var display = _cells[i];

                if (display == null) continue;

                if (cell.Thing == null)
                {
                    display.Clear();
                    display.Deselect();
                    continue;
                }

                display.Set(cell);
                
                if(cell.Selected){
                    display.Select();
                } else {
                    display.Deselect();
                }
            }
        }

        public void Listen(Action<int> onClick)
        {
            // Every pooled cell gets a listener, including the hidden ones.
            for (var i = 0; i < _cells.Count; i++)
                _cells[i].Listen(i, onClick);
        }

        public void Unlisten()
        {
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }
    }
}

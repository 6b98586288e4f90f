/*
 * Shows a storage as pooled draggable item cells, each paired with an ItemObjectDescription added
 * when the cell is created. Cells and _descriptions grow together in Create, so index i in both
 * lists refers to the same cell, and Refresh uses that index for storage cell i. Initialize must
 * come before Refresh and Listen. Listen hands each cell its index, the click and drag callbacks,
 * the shared drag item and the storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Containers.Models;
using InteractableDescription;
using InteractableDescription.Views;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIDragContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIDragItemCell _prefab;
        
        public readonly List<UIDragItemCell> Cells = new List<UIDragItemCell>();

        private IStorage _storage;
        [Inject] private DiContainer _di;
        private Transform _container;

        /// <summary>
        /// Runs parallel to Cells; entries are added only in Create.
        /// </summary>
        private List<ItemObjectDescription> _descriptions = new List<ItemObjectDescription>();
        
        public void Initialize(IStorage storage)
        {
            _storage = storage;
            _container = transform;

            Build(storage.Length);
        }

        /// <summary>
        /// Deactivating all cells returns them to the pool, so the first count cells in list order
        /// become the active ones.
        /// </summary>
        private void Build(int count)
        {
            foreach (var cell in Cells)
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

        private UIDragItemCell Get()
        {
		    return Cells.FirstOrDefault (x => !x.gameObject.activeSelf)
                ?? Create();
        }

        private UIDragItemCell Create()
        {
            // Builds the object's path for the log from this object upward, stopping before the
            // root. For C under B under root A, the path is "B.C.".
            if (_prefab == null)
            {
                var parent = this.gameObject;
                string path = string.Empty;
                do
                {
                    path = parent.name + "." + path;
                            
                    parent = parent.transform.parent.gameObject;
                } while (parent.transform.parent != null);

			    Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab in null", GetType(), path);
                return null;
            }

            var instance = Instantiate(_prefab, _container, false);

            var itemObjectDescription = instance.gameObject.AddComponent<ItemObjectDescription>();
            _descriptions.Add(itemObjectDescription);
            
            _di.InjectGameObject(instance.gameObject);
            Cells.Add(instance);

            return instance;
        }

        public void Refresh()
        {
            for (int i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];

                // An empty storage cell clears the icon, the background and the description.
                if (cell.Thing == null)
                {
                    Cells[i].Clear();
				    Cells[i].ClearBackground ();
                    _descriptions[i].SetItem(null);

                    continue;
                }

                if (Cells[i] == null) continue;
                
                _descriptions[i].SetItem(cell.Thing);

                Cells[i].Set(cell);
			    Cells[i].SetBackground (cell.Thing.BackgroundIcon);
                
                if(cell.Selected){
                    Cells[i].Select();
                } else {
                    Cells[i].Deselect();
                }
            }
        }

        /// <summary>
        /// Passing _storage lets the callbacks tell which storage the index belongs to.
        /// </summary>
        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            for (var i = 0; i < Cells.Count; i++)
            {
                var index = i;
                Cells[index].Listen(index, onClick, onDrag, dragItem, _storage);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in Cells)
            {
                cell.Unlisten();
            }
        }
    }
}

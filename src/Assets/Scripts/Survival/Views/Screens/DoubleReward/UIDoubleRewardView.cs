/*
 * Reward window in which every drag container shows the same storage, with one video button and
 * any number of close buttons. SetInventory binds the containers to a storage and puts a
 * find-description component on each cell. FillContainers, ClearContainers and Refresh then update
 * all containers together.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
	public class UIDoubleRewardView : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        /// <summary>
        /// Each container is bound to the same storage, so it needs at least as many cells as that
        /// storage.
        /// </summary>
        [SerializeField] private UIDragContainerDisplay[] _containers;
        [SerializeField] private UISimpleButton[] _closeButtons;
        [SerializeField] private UISimpleButton _videoButton;
        [Inject] private DiContainer _di;

        #endregion
        #region PUBLIC API

        public void Listen(System.Action onVideo, System.Action onClose)
        {
            _videoButton.Listen(onVideo);
            foreach (var close in _closeButtons)
            {
                close.Listen(onClose);
            }
        }

        public void ShowVideoButton(bool show) {
            _videoButton.gameObject.SetActive(show);
        }

        public override void Unlisten(){
            _videoButton.Unlisten();
            foreach (var close in _closeButtons)
            {
                close.Unlisten();
            }
        }

        public void SetInventory(Containers.IStorage storage) {
            foreach(var container in _containers) {
                container.Initialize(storage);
                // The loop runs over storage.Cells.Length, not container.Cells, so a container
                // with fewer cells makes the index go out of range.
                for(int i = 0; i < storage.Cells.Length; i++) {
                    var cell = container.Cells[i];
                    // The normal item description is turned off on each cell, and a
                    // find-description component is reused or added in its place.
                    cell.gameObject.GetComponent<InteractableDescription.Views.ItemObjectDescription>().enabled = false;
                    InteractableDescription.Views.ItemObjectFindDescription description = cell.gameObject.GetComponent<
                        InteractableDescription.Views.ItemObjectFindDescription>();
                    // added is true only when the component is created here; calling SetInventory
                    // again reuses the existing one.
                    var added = description == null;
                    if (added)
                        description = cell.gameObject.AddComponent<InteractableDescription.Views.ItemObjectFindDescription>();
                    description.SetItem(storage.Cells[i].Thing);
                    // Only components made by AddComponent are injected by hand, because Zenject
                    // does not inject them on its own; the item is set before injection.
                    if (added)
                        _di.Inject(description);
                }
            }
        }

        /// <summary>
        /// Copies storage cell i into cell i of every container, so all containers show the same
        /// contents.
        /// </summary>
        public void FillContainers(Containers.Models.Storage storage) {
            var cells = storage.Cells;
            foreach (var container in _containers)
            {
                for (int i = 0; i < cells.Length; i++)
                {
                    container.Cells[i].Set(cells[i]);
                }
            }
        }

        public void ClearContainers() {
            foreach (var container in _containers)
            {
                foreach(var cell in container.Cells) {
                    cell.Clear();
                }
            }
        }

        public void Refresh() {
            foreach (var container in _containers) {
                container.Refresh();
            }
        }
        #endregion

    }
}

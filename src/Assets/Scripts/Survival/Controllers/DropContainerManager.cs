/*
 * Tracks the drop container objects in the scene and the loot generated for each one, and drives
 * opening them. CreateContainer rolls entries from the DropContainers asset into a Container keyed
 * by its GameObject. A pickup signal calls Open, which walks the player over first if the object
 * is too far away, optionally plays an opening animation, then sets Current and opens the window
 * that matches the container type. Panels read Current and later call Destroy or Break. _forOpen
 * carries the target object across the deferred move and animation callbacks. A level unload
 * clears the map.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Adrvertise;
using DropContainers;
using DropContainers.Models;
using LoadLevelManager.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class DropContainerManager
    {
        #region ========== Transitions ==========

        /// <summary>
        /// Window openers. Backpack takes a panel uid string, MainBox takes the container to show,
        /// and ArmyBox takes no argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<ArmyBoxOpenManager> ArmyBox;
            public readonly OpenSignal<MainBoxOpenManager, Container> MainBox;

            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                ArmyBox = windows.Window<ArmyBoxOpenManager>();
                MainBox = windows.Window<MainBoxOpenManager, Container>();
            }
        }

        #endregion

        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        private readonly Survival.Models.DropContainers _dropContainers;
        private readonly Items _items;
        private readonly UnloadLevel _unloadLevel;
        private readonly Installers.OnPickupDropContainer _onPickupDropContainer;
        private readonly Installers.DestroyDropContainer _destroyDropContainer;
        private readonly Movement _movement;
        private readonly Survival.Signals.AutoMove _autoMove;
        private readonly Other.Opening _opening;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly AddSpecialItem _addSpecialItem;

        /// <summary>
        /// Maps each scene object to its generated loot. Dictionary.Add throws on a duplicate key,
        /// so each object can be registered only once until it is removed or the level unloads.
        /// </summary>
        private Dictionary<GameObject, Container> _containers = new Dictionary<GameObject, Container>();
        /// <summary>
        /// The object being opened. It is set in Open and read later inside callbacks, so starting
        /// a new Open before those callbacks run retargets them.
        /// </summary>
        private GameObject _forOpen;
        private Container _current;
        /// <summary>
        /// Numbers the first three Open-type containers collected, for tutorial analytics. It
        /// starts at 1.
        /// </summary>
        private int _currentBoxInTutorial = 1;

        public Container Current => _current;


        public DropContainerManager(
            Transitions transitions,
            Items items,
            Survival.Models.DropContainers dropContainers,
            UnloadLevel unloadLevel,
            ScreenStateChange stateChange,
            Installers.OnPickupDropContainer onPickupDropContainer,
            Installers.DestroyDropContainer destroyDropContainer,
            Movement movement,
            AutoMove autoMove,
            Other.Opening opening,
            AnalyticsRaft analyticsRaft,
            AddSpecialItem addSpecialItem)
        {
            _transitions = transitions;
            _stateChange = stateChange;
            _items = items;
            _dropContainers = dropContainers;
            _unloadLevel = unloadLevel;
            _onPickupDropContainer = onPickupDropContainer;
            _destroyDropContainer = destroyDropContainer;
            _movement = movement;
            _autoMove = autoMove;
            _opening = opening;
            _analyticsRaft = analyticsRaft;
            _addSpecialItem = addSpecialItem;

            // OnUnloadLevel removes only the unload listener. The pickup and destroy listeners
            // stay attached for the life of this object.
            _unloadLevel.Listen(OnUnloadLevel);
            _onPickupDropContainer.Listen(Open);
            _destroyDropContainer.Listen(DestroyCurrent);
        }

        public void Open(DropContainerComponent container)
        {
            if (container == null || container.gameObject == null)
            {
                Debug.LogError("[DropContainerManager] can't open container == null. Container uid = " + container);
                return;
            }

            _forOpen = container.gameObject;

            var sqrMagnitude = 0f;

            // Unity's object bool check also treats a destroyed Movement as missing. The fallback
            // value 1.5 is below the 2.25 limit, so the container opens on the spot.
            if (!_movement)
            {
                sqrMagnitude = 1.5f;
                Debug.LogError("[DropContainerManager] Movement == null !!! Container uid = " + container);
            }
            else
            {
                sqrMagnitude = (_forOpen.transform.position - _movement.transform.position).sqrMagnitude;
            }

            // Distances are compared squared, and 2.25 is 1.5 squared. For example, an object 2
            // units away gives 4, which is over 2.25, so the player is auto-moved and ShowOpening
            // runs as the completion callback. An object 1 unit away gives 1 and opens at once.
            if (sqrMagnitude > 2.25f)
            {
                _autoMove.Fire(_forOpen.transform, 1.5f, 0.2f, ShowOpening);
            }
            else
            {
                ShowOpening();
            }
        }

        private void ShowOpening()
        {
            // The object may have been removed from the map while the move ran, for example by a
            // level unload. In that case nothing opens.
            if (!_containers.TryGetValue(_forOpen, out Container container)) return;

            if (container.IsOpenAnimation)
            {
                _opening.Run(OpenContainer);
            }
            else
            {
                OpenContainer();
            }
        }

        private void OpenContainer()
        {
            // Checked again because this can run after the opening animation, which is deferred in
            // the same way.
            if (!_containers.TryGetValue(_forOpen, out Container container)) return;

            // Current is set before the special check, so a special pickup still replaces Current
            // even though no window opens.
            _current = container;

            var pickable = _forOpen.GetComponent<PickableComponent>();
            // Special pickables only fire AddSpecialItem with the pickable's own uid. They change
            // no screen state and open no window.
            if (pickable != null && pickable.Special)
            {
                _addSpecialItem.Fire(pickable.Uid);
                return;
            }

            _stateChange.Fire(ScreenState.Backpack);

            // Sends "island.drop.collect.1" through ".3". After the third, the counter stops and
            // further Open containers send nothing.
            if (_current.Type == DropContainers.Type.Open && _currentBoxInTutorial <= 3)
            {
                _analyticsRaft.OnTutorialEvent("island.drop.collect." + _currentBoxInTutorial);
                _currentBoxInTutorial++;
            }

            if (_current.Type == Type.Enemy)
            {
                _analyticsRaft.OnTutorialEvent("island.spider.drop.collect");
            }

            // The uid strings match the Uid properties of the open and closed backpack panels. Any
            // type without a case leaves the screen state at Backpack but opens no window.
            switch (_current.Type)
            {
                case DropContainers.Type.Enemy:
                case DropContainers.Type.Open:
                    _transitions.Backpack.Fire("DropContainer");
                    break;

                case DropContainers.Type.Close:
                    _transitions.Backpack.Fire("DropContainerClosed");
                    break;

                case DropContainers.Type.Close2:
                    _transitions.ArmyBox.Fire();
                    break;
                
                case DropContainers.Type.Main:
                    _transitions.MainBox.Fire(_current);
                    break;
            }
        }

        /// <summary>
        /// Removes the map entry and destroys the whole GameObject, whatever its tag.
        /// </summary>
        public void FullDestroy(DropContainerComponent dcc)
        {
            if (dcc == null || dcc.gameObject == null)
            {
                return;
            }

            _containers.Remove(dcc.gameObject);
            Object.Destroy(dcc.gameObject);
        }

        public void Destroy(Container container)
        {
            // Reverse lookup by reference with a linear scan. When nothing matches, FirstOrDefault
            // yields a default pair whose key is null.
            var obj = _containers.FirstOrDefault(kvp => kvp.Value == container).Key;

            if (obj == null) return;

            _containers.Remove(obj);
            // Only the component is always destroyed. The GameObject itself goes only when it is
            // tagged DropContainer or Enemy, so other objects stay in the scene without the
            // container component.
            Object.Destroy(obj.GetComponent<DropContainerComponent>());

            if (obj.CompareTag("DropContainer") || obj.CompareTag("Enemy"))
            {
                Object.Destroy(obj);
            }
        }

        public void DestroyCurrent()
        {
            Destroy(_current);
        }

        /// <summary>
        /// Changes the type in place. Every holder of this Container, including Current, sees it as
        /// Open from then on, and a later reopen routes to the open panel.
        /// </summary>
        public void Break(Container container)
        {
            container.Type = DropContainers.Type.Open;
        }

        public void CreateContainer(GameObject go)
        {
            var uidContainer = go.GetComponent<DropContainerComponent>();
            if (uidContainer == null)
            {
                Debug.LogError("Нет компонента на объекте!");
                return;
            }

            CreateContainer(uidContainer);
        }

        /// <summary>
        /// Looks the model up by the component, then rolls fresh entries. Each call produces a new
        /// random set of loot.
        /// </summary>
        public void CreateContainer(DropContainerComponent cont)
        {
            var model = _dropContainers.Get(cont);

            var itemsToDrop = model.Content.GetEntries();
            var container = new Container(itemsToDrop, _items, cont.Uid, model.Content.Icon, model.Name, cont.Type,model.IsAnimation);
            _containers.Add(cont.gameObject, container);
        }

        /// <summary>
        /// Same as the overload above, but only a Main-type container gets the extra item, added as
        /// one more cell of quantity 1. For other types specialItemUid is ignored.
        /// </summary>
        public void CreateContainer(DropContainerComponent cont, string specialItemUid)
        {
            var model = _dropContainers.Get(cont);
            
            var itemsToDrop = model.Content.GetEntries();
            var container = new Container(itemsToDrop, _items, cont.Uid, model.Content.Icon, model.Name, cont.Type,model.IsAnimation);

            if (cont.Type == DropContainers.Type.Main)
            {
                var item = _items.Get(specialItemUid);
                container.AddItem(item);
            }
            
            _containers.Add(cont.gameObject, container);
        }

        /// <summary>
        /// Drops every tracked container when the level unloads and stops listening for further
        /// unloads.
        /// </summary>
        private void OnUnloadLevel()
        {
            _containers.Clear();
            _unloadLevel.Unlisten(OnUnloadLevel);
        }
    }
}

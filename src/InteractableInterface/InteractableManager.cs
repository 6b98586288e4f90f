/*
 * Keeps the set of highlighted interactable uids and applies it to every InteractableComponent
 * found in the scene. A new selection replaces the set, a click removes one uid, and an
 * interface-tree update signal reapplies the set.
 */
using System;
using System.Collections.Generic;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using UnityEngine;
using Zenject;

namespace InteractableInterface
{
    public class InteractableManager : IInitializable, IDisposable
    {
        private readonly UpdateInterfaceTree _updateTree;
        private readonly List<string> _selected = new List<string>();

        public InteractableManager(UpdateInterfaceTree updateTree)
        {
            _updateTree = updateTree;
        }

        public void Initialize()
        {
            _updateTree.Listen(Refresh);
        }

        public void Dispose()
        {
            _updateTree.Unlisten(Refresh);
        }

        public void Select(IEnumerable<string> uids)
        {
            _selected.Clear();
            _selected.AddRange(uids);
            Refresh();
        }

        public void Click(string uid)
        {
            if (_selected.Remove(uid)) Refresh();
        }

        private void Refresh()
        {
            // FindObjectsOfType returns only active components. Components in the set get Select
            // again even when already selected, and only selected components outside the set are
            // deselected.
            foreach (var component in UnityEngine.Object.FindObjectsOfType<InteractableComponent>())
            {
                if (_selected.Contains(component.ComponentUid)) component.Select();
                else if (component.IsSelected) component.Deselect();
            }
        }
    }
}

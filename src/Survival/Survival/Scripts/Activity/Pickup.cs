/*
 * Collects pickable objects found by a sphere cast in front of the player or requested through the
 * DoPickup signal. Normal pickables are taken through the pickables manager and special ones are
 * added by signal. In both cases a GetPickable signal carries the object's instance id and the
 * object is destroyed. A request for an object farther than two units first starts an auto-move
 * toward it, and the pickup runs when that move calls back.
 */
using System;
using Installers;
using Survival.Components;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Activities
{
    public class Pickup : IActivity
    {
        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly PickablesManager _pickables;
        private readonly AddSpecialItem _addSpecialItem;
        private readonly GetPickable _getPickable;
        private readonly DoPickup _doPickup;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;
        private PickableComponent _current;
        /// <summary>
        /// Target held during auto-move, read by AutoPickup when the move completes.
        /// </summary>
        private PickableComponent _autoPickup;
        private bool _isCheck;

        public Pickup(
            Settings settings,
            Caster caster,
            PickablesManager pickables,
            AddSpecialItem addSpecialItem,
            GetPickable getPickable,
            DoPickup doPickup,
            Movement movement,
            AutoMove autoMove
        )
        {
            _settings = settings;
            _caster = caster;
            _pickables = pickables;
            _addSpecialItem = addSpecialItem;
            _getPickable = getPickable;
            _doPickup = doPickup;
            _movement = movement;
            _autoMove = autoMove;
            _doPickup.Listen(ActPickup);
        }

        public string Icon { get { return "function_icon_06"; } }

        public int Priority { get { return 1000; } }

        private void AutoPickup()
        {
            Act(_autoPickup);
        }

        private void ActPickup(PickableComponent component)
        {
            var distance = (component.gameObject.transform.position - _movement.transform.position).sqrMagnitude;
            // Squared distance, so 4 means two units: an object 3 units away is walked to first,
            // one 1.5 units away is taken at once.
            if (distance > 4f)
            {
                _autoPickup = component;
                _autoMove.Fire(component.gameObject.transform, 2f, 0.2f, AutoPickup);
            }
            else
            {
                Act(component);
            }
        }

        public bool IsActual(ScreenState state)
        {
            if (state != ScreenState.Game) return false;
            // The cast result replaces _current on each call, so Act takes whatever was found
            // last.
            _current = _caster.SphereCast<PickableComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            return _isCheck;
        }

        private void Act(PickableComponent component)
        {
            // Overrides the cast result so that the requested object is taken.
            _current = component;
            Act();
        }

        public void Act()
        {
            // Returns when there is no target or the target was already destroyed.
            if (!_current) return;
            
            if (!_current.Special)
            {
                _pickables.Take(_current.Uid);
            }
            else
            {
                _addSpecialItem.Fire(_current.Uid);
            }

            // Fired before Destroy, while the object still exists.
            _getPickable.Fire(_current.gameObject.GetInstanceID());
            _current.Destroy();
        }

        public bool Check() { return _isCheck; }

        #region Settinngs

        [Serializable]
        public class Settings
        {
            public float Distance = 2.0f;
            public LayerMask RayCastLayer;
        }

        #endregion
    }
}

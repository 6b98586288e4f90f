/*
 * Activity for picking up a drop container. In the normal screen state, IsActual casts for a
 * DropContainerComponent within the configured distance and layers, and it stores both the hit and
 * whether the hit counts. Act fires the pickup signal with that stored container, so IsActual must
 * run first. The action is withheld during one named tutorial.
 */
namespace Survival.Activities
{
    using Installers;
    using Quests;
    using Survival.Components;
    using Survival.Helpers;
    using Survival.Windows;
    using System;
    using UnityEngine;

    public class PickupContainer : IActivity
    {
        [Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            public float Distance = 2F;
        }

        private DropContainerComponent _current;

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly TutorialManager _tutorialManager;

        private bool _isCheck;

        public PickupContainer(Settings settings, Caster caster, OnPickupDropContainer onPickupDropContainer, TutorialManager tutorialManager) {
            _settings = settings;
            _caster = caster;
            _onPickupDropContainer = onPickupDropContainer;
            _tutorialManager = tutorialManager;
        }

        public string Icon => "function_icon_06";
        public int Priority => 598;

        public bool IsActual(ScreenState state)
        {
            // Returning early leaves _current and _isCheck from the previous call in place.
            if (state != ScreenState.Normal)
                return false;
            _current = _caster.Cast<DropContainerComponent>(_settings.Distance, _settings.RayCastLayer);
            // A container that is found still does not count while that tutorial is current.
            _isCheck = _current != null && _tutorialManager.CurrentTutorialName() != "Tutorial36_IslandZombie";
            return _isCheck;
        }

        public void Act()
        {
            _onPickupDropContainer.Fire(_current);
        }

        public bool Check()
        {
            return _isCheck;
        }
    }
}

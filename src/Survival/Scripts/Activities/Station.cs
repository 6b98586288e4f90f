/*
 * Activity that opens a station UI. In the normal screen state, IsActual casts for a
 * UIStationComponent within the configured distance and layers and stores it. Act fires the open
 * signal with that component, and Check reports the result of the last cast.
 */
namespace Survival.Activities
{
    using Survival.Components;
    using Survival.Helpers;
    using Survival.Signals;
    using Survival.Windows;
    using System;
    using UnityEngine;

    public class Station : IActivity
    {
        [Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            public float Distance = 2F;
        }

        private UIStationComponent _current;

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OpenStation _open;

        private bool _isCheck;

        public Station(Settings settings, Caster caster, OpenStation open)
        {
            _settings = settings;
            _caster = caster;
            _open = open;
        }

        public string Icon => "function_icon_06";
        public int Priority => 500;

        public bool IsActual(ScreenState state)
        {
            // Returning early keeps the previous cast result, so Check can still report true from
            // an earlier call.
            if (state != ScreenState.Normal)
                return false;
            _current = _caster.Cast<UIStationComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            return _isCheck;
        }

        public void Act()
        {
            _open.Fire(_current);
        }

        public bool Check()
        {
            return _isCheck;
        }
    }
}

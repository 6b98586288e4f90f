/*
 * Controls a popup telling the player they lack water or food, and offers to open the station that
 * produces it. Open stores the parent window's close action and asks the view which station to
 * point at. OnOk then searches the scene's station components for that name, closes this popup and
 * the parent, and fires the open-station signal. Listen wires the view's close and confirm
 * buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Components;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class NeedWaterFoodWindowManager : AbstractWindowManager, IOpen<NeedWaterFoodWindowManager.Model>, IPopUp
    {
        private readonly NeedWaterFoodWindow _view;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;

        private Action _closeParent;
        private string _stationName;

        /// <summary>
        /// If both flags are set, food wins because Open applies it second and overwrites the
        /// station name.
        /// </summary>
        public class Model
        {
            public Action CloseParent;
            public bool NeedWater;
            public bool NeedFood;
        }
        
        public NeedWaterFoodWindowManager(NeedWaterFoodWindow view, OnBack onBack, OpenStation openStation) :
            base(view)
        {
            _view = view;
            _onBack = onBack;
            _openStation = openStation;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }

        private void OnOk()
        {
            // Scans the scene for station components on every press, and the first one whose
            // Station matches is used.
            var stations = GameObject.FindObjectsOfType<UIStationComponent>();
            foreach (UIStationComponent station in stations)
            {
                if (station.Station != _stationName)
                {
                    continue;
                }

                // Closes this popup, then the parent window, then opens the station, so the
                // station opens with both windows gone.
                OnClose();
                _closeParent();
                _openStation.Fire(station);
                return;
            }

            // With no matching station, neither window closes and only an error is logged.
            Debug.LogError($"[NeedWaterWindowManager] Can't find station {_stationName}");
        }
        
        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// If neither flag is set, the station name from an earlier Open is kept.
        /// </summary>
        public void Open(Model value)
        {
            _closeParent = value.CloseParent;
            if (value.NeedWater)
            {
                _stationName = _view.SetNeedWater();
            }

            if (value.NeedFood)
            {
                _stationName = _view.SetNeedFood();
            }
        }
    }
}

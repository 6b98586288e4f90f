/*
 * Bridges marker signals to the HUD marker view. The constructor subscribes CreateMarker and
 * RemoveMarker to the listen and unlisten signals, which pass each marker to the view, and
 * subscribes UnLoad to the level-unload signal. UnLoad removes all three subscriptions, including
 * its own. LateStep drives the view's LateUpdate, and IsPaused reports true while the view's game
 * object is inactive in the hierarchy.
 */
using Markers;
using Markers.Signals;
using Survival;
using UnityEngine;
using Zenject;
using Survival.Views.Panels;
using Acme.Gui.Interfaces;
using Spreadsheets.Stepables;
using LoadLevelManager.Signals;
using Markers.Models;

namespace Markers
{
	public class HudMarkerManager : IHud, ILateStepable, IPanel
	{
		readonly UIHudMarkerView _view;

		readonly ListenMarker _listen;

		readonly UnlistenMarker _unlisten;

		readonly UnloadLevel _unloadLevel;

        readonly UiPointer _uiPointer;

        readonly DiContainer _container;

        private Vector2 _firstVector2;

        private Vector2 _secondVector2;

        private float _angle;

        Transform _parent;

		public HudMarkerManager(UIHudMarkerView view, ListenMarker listen, UnlistenMarker unlisten, UnloadLevel unloadLevel)
		{
			_view = view;
			_listen = listen;
			_unlisten = unlisten;
			_unloadLevel = unloadLevel;

            _listen.Listen(CreateMarker);
            _unlisten.Listen(RemoveMarker);
            _unloadLevel.Listen(UnLoad);
        }

        private void CreateMarker(Marker marker)
        {
            _view.OnCreate(marker);
        }

        private void RemoveMarker(Marker marker)
        {
            _view.OnRemove(marker);
        }

        public void ChangeMarker(string uid, string newRomb)
        {
            _view.ChangeMarker(uid, newRomb);
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            _view.ChangeMarkerColor(uid, color);
        }

		public string Uid => "Markers";

		/// <summary>
		/// Only attaching is forwarded to the view. Detach, Listen and Unlisten leave the signal
		/// subscriptions untouched, because those are tied to construction and level unload.
		/// </summary>
		public void Attach(Transform parent)
		{
			_view.Attach(parent);
		}

		public void Detach()
		{
		}

		public void Listen()
		{
		}

		public void Unlisten()
		{
		}

		private void UnLoad()
		{
            _listen.Unlisten(CreateMarker);
            _unlisten.Unlisten(RemoveMarker);
            _unloadLevel.Unlisten(UnLoad);
        }

		public bool IsPaused => !_view.gameObject.activeInHierarchy;

		public void LateStep()
		{
			_view.LateUpdate();
		}
	}
}

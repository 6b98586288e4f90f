/*
 * Controllers for the map's fixed locations, each wrapping one LocationView that the container
 * injects by an id equal to the controller's Uid. They forward attach, listen, position and state
 * calls to that view. MapManager listens to a location only while zoomed into it, so a location's
 * button responds only then. Only the raft's button does anything: it reports the map window time
 * and loads the "Game" scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Acme.Gui.Interfaces;
using Diagnostics.Extensions;
using Other;
using Zenject;

namespace Survival.Map
{
    using MapEvents;

    /// <summary>
    /// The Inject Id and Uid are the same string. MarkerManager finds locations by Uid and
    /// MapManager refocuses by Uid, so the two must stay matched.
    /// </summary>
    public class BoatLocationController: ILocation , IPanel
    {
        private readonly LocationView _view;

        public BoatLocationController([Inject(Id = "BoatIsland")]LocationView view)
        {
            _view = view;
        }
        
        public string Uid => "BoatIsland";
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        /// <summary>
        /// MapManager passes true when zooming into this location and false on zoom-out.
        /// </summary>
        public void SetState(bool state)
        {
            _view.SetState(state);
        }

        /// <summary>
        /// Wired to the view in Listen, but pressing the button has no effect.
        /// </summary>
        public void OnButton()
        {
        }
    }

    public class HouseLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;

        public HouseLocationController([Inject(Id = "House")] LocationView view)
        {
            _view = view;
        }

        /// <summary>
        /// This uid also selects the location's event in EventPanelManager and its "House.Name" and
        /// "House.Description" localization keys.
        /// </summary>
        public string Uid => "House";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        public void OnButton()
        {
        }

        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }

    public class IslandsLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;

        public IslandsLocationController([Inject(Id = "Islands")]LocationView view)
        {
            _view = view;
        }
        
        public string Uid => "Islands";
        
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        /// <summary>
        /// Empty handler; the Islands button is wired but does nothing.
        /// </summary>
        public void OnButton()
        {

        }
        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }

    /// <summary>
    /// Raft is the location MapManager focuses when nothing has been zoomed into yet.
    /// </summary>
    public class RaftLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;
        private readonly Loading _loading;
        private readonly Acme.Analytics.AnalyticsManager _analitics;
        private readonly Statistics.StatisticsManager _statistics;

        public RaftLocationController([Inject(Id = "Raft")]LocationView view, Loading loading, 
            Acme.Analytics.AnalyticsManager analitics, Statistics.StatisticsManager statistics)
        {
            _view = view;
            _loading = loading;
            _analitics = analitics;
            _statistics = statistics;
        }

        public string Uid => "Raft";
        
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);

            // The button label is set every time the controller starts listening, from the fixed
            // uid "StartNewGame".
            var uid = SetButtonUid();
            // The cast throws InvalidCastException unless the view bound under "Raft" is a
            // RaftLocationView.
            var raftView = (RaftLocationView) _view;
            raftView.SetButtonName(uid);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        private string SetButtonUid()
        {
            return "StartNewGame";
        }

        public void OnButton()
        {
            // CloseWindow pairs with TimeManager.OpenWindow in the MapManager constructor. Its
            // string result is sent as the "Time" parameter of the window event.
            string time = TimeManager.CloseWindow();

            Dictionary<string, object> windowParams = new Dictionary<string, object>()
            {
                {"Time", time}
            };
            _analitics.Event("window.look.Map", windowParams);
            // The "playbutton" tag separates this start from the home button in
            // MapCameraManager.StartGame, which sends the same window event.
            _analitics.Event("game.session.start.playbutton");
            // Loading "Game" leaves the map, and EventPanelManager.Refresh stops touching its view
            // outside the "Map" scene.
            _loading.LoadScene("Game");
        }
        
        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }

    public class TempleLocationController: ILocation, IPanel
    {
        private readonly LocationView _view;

        public TempleLocationController([Inject(Id = "Temple")]LocationView view)
        {
            _view = view;
        }

        public string Uid => "Temple";
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        /// <summary>
        /// Empty handler; the Temple button is wired but does nothing.
        /// </summary>
        public void OnButton()
        {
        }
        
        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }

}

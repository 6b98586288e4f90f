/*
 * Holds island map state as a partial class: a uid, camera and timeline references, and a list of
 * location panels that can be searched by uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Survival.Map.Model;
using Survival.MapEvents;
using Other;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;
using WindowsController = Acme.Gui.Controllers.WindowsController;

namespace Survival.Map
{
    using Controllers;
    using Utils;
    using Views;
    using Acme.Helpers;
    using Acme.Plugins.Extensions;
    using DG.Tweening;

    public partial class IslandsManager: IPanel
    {
        public string Uid { get; private set; }
        
        private CameraShot _currentShot;
        private readonly TimelineAsset[] _timelineAssets;
        private readonly PlayableDirector _playableDirector;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly Dummy _dummy;
        private readonly PlayerManager _playerManager;
        private readonly JoysPlayer _joys;
        private readonly MarkerManager _locations;

        private readonly List<ILocation> _panels = new List<ILocation>();

        /// <summary>
        /// Single throws InvalidOperationException when no panel, or more than one panel, has the
        /// uid, so uids in _panels must be unique.
        /// </summary>
        private ILocation Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }
        
        public IslandsManager()
        {
        }
    }
}

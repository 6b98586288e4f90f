/*
 * Runs the popup that offers to leave an island and return to the raft. Show refreshes the tree,
 * then fills the counts of seen objects and generated containers when an island model exists.
 * Confirming disables the scene exit component, shows island markers and starts shading. The
 * shading's callback OnReturn moves the player onto the raft and tears down the island's spawned
 * objects; a tutorial island is also deleted outright. It then saves the generator, renews
 * floating items, updates position and island state, and may show an interstitial ad.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Adrvertise;
using Construct;
using Construct.Model;
using DefaultNamespace;
using InteractableInterface.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Windows
{
    public class BackToRaftPopupManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackToRaftPopup _view;
        private readonly OnBack _onBack;
        private readonly StatisticsInc _statisticsInc;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly SpawingObjectsManagerForIsland _spawing;
        private readonly Builder _builder;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly AdvertiseShow _advertise;
        private readonly RenewSpawnFloatingItems _renew;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Shading _shading;
        private readonly GlobalMap.PlayerPositionManager _playerPositionManager;

        public BackToRaftPopupManager(
            UIBackToRaftPopup view,
            OnBack onBack,
            StatisticsInc statisticsInc,
            IslandsGenerator islandsGenerator,
            SpawingObjectsManagerForIsland spawing,
            Builder builder,
            Shading shading, UpdateInterfaceTree updateTree,
            AdvertiseShow advertise, RenewSpawnFloatingItems renew, Adrvertise.AnalyticsRaft analyticsRaft, PlayerOnIsland playerOnIsland, GlobalMap.PlayerPositionManager playerPositionManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _islandsGenerator = islandsGenerator;
            _spawing = spawing;
            _builder = builder;
            _shading = shading;
            _advertise = advertise;
            _renew = renew;
            _analyticsRaft = analyticsRaft;
            _playerOnIsland = playerOnIsland;
            _updateTree = updateTree;
            _advertise = advertise;
            _playerPositionManager = playerPositionManager;
        }

        public override void Listen()
        {
            // Both close actions of the view lead to the same OnClose.
            _view.Listen(OnClose, OnClose, OnBackToRaft);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _updateTree.Fire();
        }

        public override void Show()
        {
            base.Show();
            
            _updateTree.Fire();
            IslandModel islandModel = _spawing.GetModel();
            // Without a current island model the popup stays shown, but its counts and the open
            // analytics event are skipped.
            if (islandModel == null)
                return;

            _view.SetCount(_spawing.GetSeeObjects(), _spawing.GetGeneratedCountContainers());
            _analyticsRaft.OnTutorialEvent("island.goback.window.open");
        }
        
        /// <summary>
        /// Counts returns to the raft during this manager's lifetime and is used to thin out
        /// interstitials.
        /// </summary>
        private int _countInterstitial;
        private void OnBackToRaft()
        {
            _analyticsRaft.OnTutorialEvent("island.goback.window.click");
            _analyticsRaft.OnIslandGoBack();
            Debug.Log("back");
            _onBack.Fire();
            MonoBehaviour.FindObjectOfType<ExitFromScene>().enabled = false;
            _islandsGenerator.ShowMarkers(true);
            // The teleport and cleanup wait for the shading callback, so they happen behind the
            // shading rather than at once.
            _shading.ShowShading(OnReturn, false);
        }

        private void OnReturn()
        {
            var movement = UnityEngine.Object.FindObjectOfType<Movement>();
            // The player's Movement object is placed one unit above a free air section that the
            // builder finds at ground level, centre.
            movement.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            _statisticsInc.Fire("click.return.raft");
            _spawing.Destroy();
            
            
            var island = _spawing.GetModel();
            // A tutorial island is destroyed and dropped from the generator's manager list before
            // Save, so it is not kept; other islands stay in the list.
            if (island.Index == Survival.Islands.Data.Index.GetTutorial())
            {
                var manager = _islandsGenerator.IslandManagers.Find(i => i.GetModel().id == island.id);
                manager.DestroyIsland();
                _islandsGenerator.IslandManagers.Remove(manager);
            }
            
            _islandsGenerator.Save();
            _renew.Fire();
            _analyticsRaft.OnTutorialEvent("raft.return");
            _playerPositionManager.BackToRaft();
            _playerOnIsland.Fire(false);
            ShowInterstitial();
        }

        private void ShowInterstitial()
        {

            var islandModel= _spawing.GetModel();
            _countInterstitial++;
            // Ads show on the first and second return, then only on even counts: returns 1, 2, 4
            // and 6 show one, while returns 3, 5 and 7 do not.
            if (_countInterstitial <= 2 || _countInterstitial % 2 == 0)
                _advertise.ShowInterstitial("islandreturn", OnShowInterstitial);
        }

        private void OnShowInterstitial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.second");
        }
    }
}

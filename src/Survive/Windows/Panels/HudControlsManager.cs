/*
 * Runs the controls HUD: on-screen buttons, the context action button, and a timed special-item
 * offer. The constructor wires long-lived signals (unload, pause, replace init/reset,
 * player-on-island, item popups) and registers two observables. Listen and Unlisten add and remove
 * the per-display subscriptions. Button callbacks, registered with the view through
 * EnableMovement, open windows through Transitions and publish a ScreenState, each gated by flags
 * that signal handlers keep current. Step refreshes button visibility and picks the
 * highest-priority actual activity. The offer timer advances only when IsPaused is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Localization.Controllers;
using Advertising.Enums;
using DefaultNamespace;
using DG.Tweening;
using Other.UISupport;
using Spreadsheets.Stepables;
using Statistics;
using LoadLevelManager.Signals;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.Signals;
using Survival.Views;
using Survival.Views.PrimitiveView.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Object = System.Object;
using ReplaceCondition = Construct.Replace.ReplaceCondition;

namespace Survival.Windows.Panels
{
    public class HudControlsManager: IHud, IStepable, IPanel
    {
        private readonly JoysPlayer                            _player;
        private readonly Views.UIView.UIHudControlsPanel _view;
        private readonly IActivity[]                            _activities;
        private readonly AnalyticsManager                       _analytics;
        private readonly Transitions                           _transitions;
        private readonly ScreenStateChange                               _screenState;
        private readonly Swimming                              _onSwimming;
        private readonly AddSpecialItem                       _addSpecial;
        private readonly RemoveSpecialItem                    _removeSpecial;
        private readonly AdvertiseShow _advertise;
        private readonly LocalizationManager          _localization;
        private readonly StatisticsAdd                       _statisticsAdd;
        private readonly StatisticsManager _statisticsManager;
        private readonly LockInput _lockInput;
        private readonly Quests.TutorialManager _tutorialManager;
        private readonly Acme.Gui.Signals.Pause _pauseInGame;
        private readonly SharkAttacked _sharkAttacked;
        private readonly EventMessage _eventMessage;
        private readonly MovementController _movement;
        private readonly UnloadLevel _unloadLevel;
        private readonly Construct.Replace.Signals.ReplaceSignals _replaceSignals;
        private          bool                                  _listen;
        /// <summary>
        /// True from OnAddSpecial("Dublon") until the reward is granted or the timer runs out.
        /// </summary>
        private          bool                                  _dublonActive;
        /// <summary>
        /// Deadline set two minutes after the offer appears; DublonTick counts down to it.
        /// </summary>
        private          DateTime                              _dublonTimeOut;
        /// <summary>
        /// True when no "player.collected.dublon" statistic has been recorded yet; it makes the
        /// offer also show its description.
        /// </summary>
        private          bool                                  _firstChest;
        private          bool                                  _isSwim;
        private          bool                                  _isPauseInGame;

        /// <summary>
        /// Created under the key "ScreenState" and registered in the constructor so the current
        /// state can be observed outside this class; the _state setter publishes through SetValue.
        /// </summary>
        private Observer.Models.Observable<ScreenState> _observableScreenState = new Observer.Models.Observable<ScreenState>("ScreenState", true);

        private ScreenState          _state
        {
            get => _observableScreenState.Value;
            set => _observableScreenState.SetValue(value);
        }
        
        /// <summary>
        /// Mirrors whether a hold-to-use activity is in use; while true, Pause, Backpack and
        /// Crafting are ignored.
        /// </summary>
        private Observer.Models.Observable<bool> _observableIsUseActivity = new Observer.Models.Observable<bool>("UseActivity", true);
        
        private bool                 _isUseActivity
        {
            get => _observableIsUseActivity.Value;
            set => _observableIsUseActivity.SetValue(value);
        }
        
        private ScreenState          _opened;
        /// <summary>
        /// Plain activity chosen by the last Step; it acts when the press is released.
        /// </summary>
        private IActivity            _activity;
        /// <summary>
        /// Hold-type activity: Act on press down, Press every Step while held, Release once after
        /// letting go.
        /// </summary>
        private IActivityLerp        _currentLerp;
        private bool                 _pressed;
        /// <summary>
        /// Remembers that the last Step saw the button held, so Release and the power reset happen
        /// exactly once.
        /// </summary>
        private bool                 _lastPressed;
        private SaveGameManager      _saveGame;
        private bool _isSharkAttacked;
        private bool _isPlayerOnIsland;
        private bool _isReplace;
        /// <summary>
        /// Read by OnReplace; a value of 0 starts replace mode, any other value ends it.
        /// </summary>
        private Observer.Interfaces.IObserver<ReplaceCondition> _replaceCondition;

        public HudControlsManager(Views.UIView.UIHudControlsPanel view, JoysPlayerSettings playerSettings, 
            AnalyticsManager analytics, List<IActivity> activities, Swimming onSwimming,  
            Transitions transitions, ScreenStateChange screenState, SaveGameManager saveGame, AddSpecialItem getSpecial,
            RemoveSpecialItem useSpecial, AdvertiseShow advertise, LocalizationManager localization, StatisticsAdd statisticsAdd,
            StatisticsManager statisticsManager, Observer.ObserverManager observerManager, 
            ScreenMessage addItemToScreen, LockInput lockInput, Quests.TutorialManager tutorialManager,
            MovementController movement, UnloadLevel unloadLevel, Acme.Gui.Signals.Pause pauseInGame, SharkAttacked sharkAttacked, EventMessage eventMessage, 
            Construct.Replace.Signals.ReplaceSignals replaceSignals, PlayerOnIsland playerOnIsland)
        {
            _view          = view;
            _player        = playerSettings.Joys;
            _analytics     = analytics;
            _onSwimming    = onSwimming;
            _transitions   = transitions;
            _screenState   = screenState;
            _saveGame      = saveGame;
            _addSpecial    = getSpecial;
            _removeSpecial = useSpecial;
            _advertise     = advertise;
            _localization  = localization;
            _statisticsAdd = statisticsAdd;
            _statisticsManager = statisticsManager;
            _lockInput = lockInput;
            _tutorialManager = tutorialManager;
            _pauseInGame = pauseInGame;
            _sharkAttacked = sharkAttacked;
            _eventMessage = eventMessage;
            _movement = movement;
            _unloadLevel = unloadLevel;
            _replaceSignals = replaceSignals;
            // Descending priority, so Step's first actual match is the highest. Example:
            // priorities 1, 5, 3 become 5, 3, 1.
            activities.Sort((a, b) =>
            {
                return -a.Priority.CompareTo(b.Priority);
            });
            _activities    = activities.ToArray();
            // Passed by ref so the manager can register these instances; both stay published for
            // the object's lifetime.
            observerManager.RegisterObservable(ref _observableIsUseActivity);
            observerManager.RegisterObservable(ref _observableScreenState);
            _replaceCondition = observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");
            addItemToScreen.Listen(_view.ShowItemGet);
            // These subscriptions are removed only on level unload (unload and pause); the rest
            // stay for the object's lifetime.
            _unloadLevel.Listen(UnloadLevel);
            _pauseInGame.Listen(PauseInGame);
            _replaceSignals.InitReplace.Listen(OnInitReplace);
            _replaceSignals.ResetReplace.Listen(OnResetReplace);
            playerOnIsland.Listen(ChangePlacePlayer);
        }


        public string Uid => "Controls";
        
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
            // Runs on every call, before the repeat guard, so the anchor is shown even when
            // already listening.
            ShowSwimAnchor(true);
            if(_listen) return;
            try
            {
                _screenState.Listen(_view.OnScreenStateChange);
                // Resets to None and broadcasts it, so the freshly subscribed view starts with no
                // window state.
                _state = ScreenState.None;
                _screenState.Fire(_state);
                _lockInput.Listen(OnPlayerLookAt);
                EnableMovement();

                _onSwimming.Listen(OnSwimming);
                _addSpecial.Listen(OnAddSpecial);
                _statisticsAdd.Listen(OnStatisticsAdd);
                _sharkAttacked.Listen(OnSharkAttacked);

                // Set only after every subscription succeeds; a ZenjectException is logged instead
                // of propagated and leaves _listen false.
                _listen = true;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated listen");
                Debug.LogError(e.Message);
            }
        }

        public void Unlisten()
        {
            
            if(!_listen) return;
            
            // Ends an active replace mode first; the constructor's ResetReplace subscription then
            // clears _isReplace.
            if (_isReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            
            try
            {
                if (_currentLerp != null)
                {
                    // The activity is told it is no longer actual, but the reference is kept; Step
                    // or OnSwimming clear it later.
                    _currentLerp.NotActual();
                }
                _lockInput.Unlisten(OnPlayerLookAt);
                    
                _view.Unlisten();
                _screenState.Unlisten(_view.OnScreenStateChange);
                _onSwimming.Unlisten(OnSwimming);
                _addSpecial.Unlisten(OnAddSpecial);
                _statisticsAdd.Unlisten(OnStatisticsAdd);
                _sharkAttacked.Unlisten(OnSharkAttacked);
                _listen = false;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated unlisten");
                Debug.LogError(e.Message);
            }
        }

        private void OnStatisticsAdd(string name, double count)
        {
            // Names are dot-separated; only "show.damage.<anything>" is handled. Example:
            // "show.damage.bite" with 12.7 shows 12, since the cast truncates. Names with fewer
            // than three parts are ignored.
            var key = name.Split('.');
            if (key.Length < 3)
            {
                return;
            }

            if (key[0] == "show" && key[1] == "damage")
            {
                Debug.Log("SHOW DAMAGE " + key[2]);
                _view.ShowEnemyDamage((int)count);
            }
        }

        private void UnloadLevel()
        {
            // Also removes the unload and pause subscriptions. The replace, island and item-popup
            // subscriptions stay.
            Unlisten();
            _unloadLevel.Unlisten(UnloadLevel);
            _pauseInGame.Unlisten(PauseInGame);
        }
        
        private void PauseInGame(bool pause)
        {
            _isPauseInGame = pause;
        }

        private void ChangePlacePlayer(bool playerOnIsland)
        {
            _isPlayerOnIsland = playerOnIsland;
        }

        public void ShowSwimAnchor(bool show)
        {
            _view.ShowSwimAnchor(show);
        }

        private void OnMap()
        {
            // The map never opens while the player is on an island or in replace mode.
            if (_isPlayerOnIsland || _isReplace) return;
            _transitions.MapWindow.Fire();
        }

        private bool IsNeedLevelForMap()
        {
            // The map button is available once tutorial progress reaches 12; Step also requires
            // being off the island.
            return  _tutorialManager.CurrentTutorial() >= 12;
        }

        private bool IsNeedlevelForHome()
        {
            // The home button needs the named tutorial step reached, the player on an island and
            // the game not paused.
            return _tutorialManager.CurrentTutorial() >= _tutorialManager.GetTutorialNumber("Tutorial38_ReturnToRaft") && _movement.IsOnIsland() && !_isPauseInGame;
        }
        
        private bool IsNeedlevelForReplace()
        {
            return !_movement.IsOnIsland();
        }

        private void OnPlayerLookAt(float time)
        {
            // Removes the button callbacks for the given time. The trailing true makes the DOTween
            // delayed call ignore time scale, so input comes back even while time is stopped.
            _view.Unlisten();
            DOVirtual.DelayedCall(time, EnableMovement, true);
        }

        private void EnableMovement()
        {
            // Callback order must match the parameter order of the view's Listen.
            _view.Listen(_player, OnPause, OnMap, OnBackpack, OnCrafting, OnAction, OnPress, OnDubli, OnHome, OnReplace, OnExitGame);
        }

        private void OnReplace()
        {
            // Ignored while swimming; otherwise it toggles replace mode based on the observed
            // condition.
            if (_isSwim) return;
            if (_replaceCondition.Value == 0)
            {
                _replaceSignals.InitReplace.Fire();
            }
            else
            {
                _replaceSignals.ResetReplace.Fire();
            }
        }

        private void OnInitReplace()
        {
            _isReplace = true;
        }
        
        private void OnResetReplace()
        {
            _isReplace = false;
        }

        private void OnAddSpecial(string obj)
        {
            // Only the "Dublon" special starts the offer; other names are ignored.
            if (obj != "Dublon")
            {
                return;
            }
            
            var entry =  _statisticsManager.GetEntry("player.collected.dublon");
            _firstChest = entry == null || entry.Total == 0;
            
            _dublonActive = true;
            _dublonTimeOut = DateTime.Now.AddMinutes(2);
            _view.SetDublonButton(true);

            if (_firstChest)
            {
                _view.ShowDublonDescription();
            }
        }

        private void OnDubli()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            if(_isPauseInGame) return;
            
            // The "box" video's result goes to OnComplete; a shark attack shows an alert instead,
            // and a pause blocks silently.
            _advertise.ShowVideo("box", OnComplete, null);
        }

        private void OnComplete(Result result)
        {
            // Any result other than Finished closes the offer view but keeps _dublonActive and the
            // deadline, so the timer keeps running.
            if (result != Result.Finished)
            {
                _view.DublonClose();
                return;
            }

            var dublonItem = _saveGame.GetPlayer().Dublon;
            const int double_count = 3;
            // Grants a fixed 3, e.g. 10 becomes 13. The statistic below rises by 3 too, so later
            // offers no longer count as the first chest.
            var add = dublonItem + double_count;
            _saveGame.GetPlayer().Dublon  = add;
            _statisticsAdd.Fire("player.collected.dublon", double_count);
            _removeSpecial.Fire("Dublon"); 
            _analytics.Event("special.item.dublon", new Dictionary<string, object>
            {
                {"button", "click"}
            });
            _dublonActive = false;
            _view.SetDublonButton(false);
            _view.ShowItemGet(new ItemAdd(UISupport.GetSprite("coins_chest_01"), $"+{double_count} {_localization.Get("Dublon", "Name")}"));
        }
        
        private void OnPause()
        {
            // Pause is blocked only while an activity is in use; swimming or a shark attack does
            // not stop it.
            if (_isUseActivity) return;
            _state = ScreenState.Pause;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, Object>
            {
                {"name", "pause.open"},
            });
            _transitions.Pause.Fire();
        }

        private void OnBackpack()
        {
   
            if (_isUseActivity || _isSwim || _isPauseInGame) return;
            
            // Backpack and crafting both end replace mode before opening their window.
            if (_isReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            
            _state = ScreenState.Backpack;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, Object>
            {
                {"name", "backpack.open"},
            });
            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        /// <summary>
        /// Public entry opening crafting with a preselected item; the shark check runs here as well
        /// as in the button overload.
        /// </summary>
        public void OnCrafting(string item)
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            if (_isUseActivity || _isSwim || _isPauseInGame) return;
            
            if (_isReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            
            _state = ScreenState.Crafting;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, Object>
            {
                {"name", "crafting.open"},
            });
            _transitions.Crafting.Fire(item);
        }

        private void OnCrafting()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }

            OnCrafting(String.Empty);
        }
        
        public void Step()
        {
            // Recomputed every Step: map off-island with enough tutorial progress, home on the
            // island, replace off the island.
            _view.ShowButtons(IsNeedLevelForMap() && _movement.IsOnIsland() == false, IsNeedlevelForHome(), IsNeedlevelForReplace());
            _isUseActivity = _currentLerp != null && _currentLerp.IsUse();
            if (_isUseActivity)
            {
                // Blink is only updated while no window is open.
                if(_state == ScreenState.None) _view.SetBlink(_currentLerp.Check());
                if (_pressed)
                {
                    // Press returns the charge value shown as power while held.
                    float t = _currentLerp.Press();
                    _view.SetPower(t);
                    _lastPressed = true;
                }
                else
                {
                    if (_lastPressed)
                    {
                        _currentLerp.Release();
                        _lastPressed = false;
                        _view.SetPower(0f);
                    }
                }
                
                // Once the hold activity stops being actual, it is notified and dropped, and the
                // next Step searches again.
                if (_currentLerp.IsActual(_opened) == false)
                {
                    _currentLerp.NotActual();
                    _currentLerp = null;
                }
            }
            else
            {
                // If no activity is actual, _activity stays null and the icon keeps its last
                // value.
                _activity = null;
                foreach (var activity in _activities)
                {
                    if (activity.IsActual(_opened))
                    {
                        _activity = activity;
                        // A different winner replaces a stale hold activity, which is notified
                        // first.
                        if (_currentLerp != null && _activity != _currentLerp)
                        {
                            _currentLerp.NotActual();
                            _currentLerp = null;
                        }

                        _view.SetAction(activity.Icon);
                        if(_state == ScreenState.None) _view.SetBlink(activity.Check());
                        break;
                    }
                }

                // A hold activity moves into _currentLerp and leaves _activity null, so releasing
                // the button does not call Act on it a second time.
                if (_activity is IActivityLerp)
                {
                    _currentLerp = (IActivityLerp) _activity;
                    _activity = null;
                }
            }

        }

        private void DublonTick()
        {
            if (!_dublonActive) return;
            // Whole remaining seconds decide expiry, so the offer ends once under one second is
            // left. Example: 90.4 s left shows "01:30".
            var delta = _dublonTimeOut - DateTime.Now;
            if ((int) delta.TotalSeconds > 0)
            {
                _view.SetDublonTime($"{(int)delta.TotalMinutes:00}:{delta.Seconds:00}");
            }
            else
            {
                // Expiry withdraws the special and logs a "fail" event, mirroring the "click"
                // event in OnComplete.
                _removeSpecial.Fire("Dublon");
                _analytics.Event("special.item.dublon", new Dictionary<string, object>
                {
                    {"button", "fail"}
                });
                _dublonActive = false;
                _view.SetDublonButton(false);
            }
        }

        private void OnSwimming(bool obj)
        {
            // Any swim change drops the hold activity and clears the held-power display.
            if (_currentLerp != null)
            {
                _currentLerp.NotActual();
                _currentLerp = null;
            }
            _isSwim = obj;
            _lastPressed = false;
            _view.SetPower(0f);
            
        }
        
        private void OnAction()
        {
           
        }
        
        private void OnPress(bool press, PointerEventData eventData)
        {
            // Ignored while paused, so _pressed also keeps its value.
            if (_isPauseInGame) return;
            
            _pressed = press;
            // Forwards the touch to the look touchpad with a factor of 0.4.
            _view.LookTouchpad.OnActivityPresed(eventData, 0.4f);
            if (press)
            {
                // Hold activities act on press down; plain activities act on release.
                if (_currentLerp != null) _currentLerp.Act();
            }
            else
            {
                if(_activity != null) _activity.Act();
            }
        }
        
        private void OnHome()
        {
            _transitions.BackToRaft.Fire();
        }

        private void OnSharkAttacked(bool isAttack)
        {
            _isSharkAttacked = isAttack;
        }

        private void ShowSharkMessage()
        {
            _eventMessage.Fire("SharkAttack", EventMessageType.Alert);
        }
        
        private void OnExitGame()
        {
            Debug.Log($"Current state = {_state}");
            // Exit is offered only when no window state is set.
            if (_state != ScreenState.None)
            {
                return;
            }
            
            _transitions.ExitFromGame.Fire();
        }

        /// <summary>
        /// Reading this property also advances the offer timer, so the countdown updates only as
        /// often as IsPaused is read.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                DublonTick();
                return _isPauseInGame;
            }
        }

        /// <summary>
        /// One open-signal per window this HUD can launch, taken from the windows controller;
        /// Crafting and Backpack carry a string argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PauseManager>       Pause;
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<ExitFromGameManager> ExitFromGame;
            public readonly OpenSignal<BackToRaftPopupManager> BackToRaft;
            public readonly OpenSignal<MapWindowInterfaceManager> MapWindow;
            
            public Transitions( Acme.Gui.Controllers.WindowsController window)
            {
                Pause   = window.Window<PauseManager>();
                Crafting = window.Window<CraftingStudiedManager, string>();
                Backpack = window.Window<BackpackManager, string>();
                ExitFromGame = window.Window<ExitFromGameManager>();
                BackToRaft = window.Window<BackToRaftPopupManager>();
                MapWindow = window.Window<MapWindowInterfaceManager>();
            }
        }
    }
}

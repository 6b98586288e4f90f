/*
 * Decides, once a game timer started at construction ends, whether to show the special-offer HUD
 * icon and whether to open the offer window. The icon and the window are checked separately
 * against a purchase flag, a game-start count, the tutorial index and a daily history kept in the
 * data service. Each time the window check passes, today's date is appended to that history and
 * saved. BuyOffer stores the purchase flag and hides the icon, and a Tutorial44_Research quest
 * start re-checks the icon.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Installers;
using Quests;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferStarter
    {
        public static string GAME_STARTED_COUNT = "game.started.count";
        /// <summary>
        /// Only the presence of this key is checked, so any stored value counts as purchased.
        /// </summary>
        public static string OFFER_PURCHASED = "specialoffer.purchased";
        
        private const float DELAY_BEFORE_SHOW = 2.5f;
        /// <summary>
        /// Cap on recorded showing days; once the list holds this many entries, neither the icon
        /// nor the window is offered.
        /// </summary>
        private const int MAX_DAY_SHOW = 10;
        private const string DAILY_SAVE = "daily.specialoffer";
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly SpecialOfferIconManager _specialOfferIconManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly TutorialManager _tutorialManager;
        private readonly TutorialQuestStart _questStart;

        /// <summary>
        /// Starts empty and is replaced by the saved copy whenever CheckNeedShow finds one;
        /// SaveEventsShow appends to whichever instance is current.
        /// </summary>
        private DailyShow _dailyShow = new DailyShow();
        private int _specialOfferTimer;

        public SpecialOfferStarter(GameTimer gameTimer, EndGameTimer endGameTimer, IDataService dataService,
            Transitions transitions, SpecialOfferIconManager specialOfferIconManager, AnalyticsRaft analyticsRaft,
            TutorialManager tutorialManager, TutorialQuestStart questStart)
        {
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _dataService = dataService;
            _transitions = transitions;
            _specialOfferIconManager = specialOfferIconManager;
            _analyticsRaft = analyticsRaft;
            _tutorialManager = tutorialManager;
            _questStart = questStart;
            
            // Lets a Tutorial44_Research quest start re-check the icon after the timer has already
            // run.
            _questStart.Listen(OnQuestStart);
            
            Run();
        }

        private void Run()
        {
            ShowWindow();
        }

        private void ShowWindow()
        {
            _specialOfferTimer = _gameTimer.StartWithoutSave(DELAY_BEFORE_SHOW, true, false);
            _endGameTimer.Listen(EndTimerSpecialOffer);
        }

        private void EndTimerSpecialOffer(int id)
        {
            // EndGameTimer reports every finishing timer, so ends of timers other than the one
            // started in ShowWindow are ignored.
            if (id != _specialOfferTimer)
            {
                return;
            }

            // Unsubscribing on the matching id makes this handler run only once per starter.
            _endGameTimer.Unlisten(EndTimerSpecialOffer);
            // The icon is evaluated first and on its own rules, so it can appear while the window
            // is refused, e.g. with a start count of 0 and a tutorial index of 8 or more.
            ShowButton();
            if (!CheckNeedShow(CheckType.Window))
            {
                return;
            }

            OpenWindow();
            SaveEventsShow();
        }

        private void OpenWindow()
        {
            // Clicks on the icon also come through here, so they too are refused while the game
            // timer is paused or a SwimIslandWindow or Shading object is active and enabled.
            if (!IsNeedOpen())
            {
                return;
            }

            _analyticsRaft.OpenSpecialOffer();
            _transitions.SpecialOffer.Fire();
        }

        private bool IsNeedOpen()
        {
            if (_gameTimer.IsPause ||
                UnityEngine.Object.FindObjectOfType<SwimIslandWindow>() != null &&
                UnityEngine.Object.FindObjectOfType<SwimIslandWindow>().isActiveAndEnabled ||
                UnityEngine.Object.FindObjectOfType<Shading>() != null &&
                UnityEngine.Object.FindObjectOfType<Shading>().isActiveAndEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and the first failing one wins. Example: not purchased, start count
        /// 3, tutorial index 8 or more and no DAILY_SAVE key gives true for both types. A saved
        /// list of 4 days that includes today gives true for Button but false for Window, and 10
        /// saved days gives false for both.
        /// </summary>
        private bool CheckNeedShow(CheckType checkType)
        {
            if (IsOfferPurchased())
            {
                return false;
            }

            // The start-count rule applies only to the window; the icon skips it.
            if (GetGameStart() < 1 && checkType == CheckType.Window)
            {
                return false;
            }

            // The tutorial rule applies only to the icon; the window ignores the tutorial index.
            if (_tutorialManager.CurrentTutorial() < 8 && checkType == CheckType.Button)
            {
                return false;
            }


            if (_dataService.Has(DAILY_SAVE) == false)
            {
                return true;
            }

            LoadEventsShow();

            if (_dailyShow.Days.Count >= MAX_DAY_SHOW)
            {
                return false;
            }

            if (_dailyShow.IsTodayShow() && checkType == CheckType.Window)
            {
                return false;
            }

            return true;
        }

        private void SaveEventsShow()
        {
            // Appends without checking. This path runs only after CheckNeedShow(Window) has
            // refused a day already listed, so it adds at most one entry per day and month.
            _dailyShow.Days.Add(new Date());
            _dataService.SetObject(DAILY_SAVE, _dailyShow);
            _dataService.Save();
        }

        private void LoadEventsShow()
        {
            _dailyShow = _dataService.GetObject<DailyShow>(DAILY_SAVE);
        }

        private int GetGameStart()
        {
            return _dataService.Has(GAME_STARTED_COUNT) ? _dataService.GetInt(GAME_STARTED_COUNT) : 0;
        }

        private bool IsOfferPurchased()
        {
            return _dataService.Has(OFFER_PURCHASED);
        }

        private void ShowButton()
        {
            // ListenButton(OpenWindow) shows the icon and routes clicks to OpenWindow; null hides
            // the icon and drops the handler.
            if (CheckNeedShow(CheckType.Button))
            {
                _specialOfferIconManager.ListenButton(OpenWindow);
            }
            else
            {
                _specialOfferIconManager.ListenButton(null);
            }
        }

        private void OnQuestStart(string quest)
        {
            switch (quest)
            {
                case "Tutorial44_Research":
                    ShowButton();
                    break;
            }
        }

        public void BuyOffer()
        {
            // Makes IsOfferPurchased true, so every later CheckNeedShow returns false.
            _dataService.SetBool(OFFER_PURCHASED, true);
            _specialOfferIconManager.ListenButton(null);
        }

        [Serializable]
        private class DailyShow
        {
            public System.Collections.Generic.List<Date> Days = new System.Collections.Generic.List<Date>();

            /// <summary>
            /// Compares only Day and Month, because Date stores no year.
            /// </summary>
            public bool IsTodayShow()
            {
                var now = new Date();
                return Days != null && Days.Exists(x => x.Day == now.Day && x.Month == now.Month);
            }
        }

        [Serializable]
        private class Date
        {
            public int Day;
            public int Month;

            /// <summary>
            /// Each new Date captures the current local day and month, which is how SaveEventsShow
            /// records today.
            /// </summary>
            public Date()
            {
                Day = DateTime.Now.Day;
                Month = DateTime.Now.Month;
            }
        }

        private enum CheckType
        {
            Window,
            Button
        }

        public class Transitions
        {
            public readonly OpenSignal<SpecialOfferManager> SpecialOffer;

            public Transitions(WindowsController window)
            {
                SpecialOffer = window.Window<SpecialOfferManager>();
            }
        }
    }
}

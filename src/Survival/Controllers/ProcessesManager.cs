/*
 * Tracks how many timed processes the player runs against a slot limit, and persists the counts
 * and timer ids through the data service under a single key. Starting a process uses a slot and
 * starts a game timer. When a timer ends, its slot is freed, whether the end is reported by
 * EndGameTimer or found already expired at construction. If the ended timer belonged to a
 * purchased extra slot, the limit drops back. Extra slots are bought with dublons through a signal
 * whose success callback raises Max. Every Save also refreshes the status bar.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Dublons.Signals;
using Installers;
using ModestTree;
using Observer.Models;
using Survival;
using Survival.Controllers;
using Survival.Controllers.Windows;
using Survival.Controllers.Windows.NeedMore;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Views.Panels;
using Survival.Windows;
using Survival.Widgets.UI;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class ProcessesManager
    {
        /// <summary>
        /// Single data-service key under which the whole Data object is stored and loaded.
        /// </summary>
        private const string SAVE_CURRENT = "data.processes";

        private readonly IDataService _dataService;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly UIHudStatusBar _statusBar;
        private readonly ProcessesSettings _settings;
        private readonly Transitions _transitions;
        private readonly SharkAttacked _sharkAttacked;
        private readonly DublonSignals _dublonSignals;
        private readonly OnBack _onBack;
        private readonly BankManager _bankManager;

        /// <summary>
        /// After the constructor's Load, this holds either the saved object or a fresh Data built
        /// with MaxStart.
        /// </summary>
        private Data _data;
        /// <summary>
        /// Remembers which timer is being bought, because the OnEnough callback takes no arguments.
        /// A second BuyProcess before the callback fires overwrites it.
        /// </summary>
        private int _index;
        /// <summary>
        /// Time in seconds when a shark attack started; zero means no attack has been recorded.
        /// </summary>
        private long _currentTime;

        public ProcessesManager(IDataService dataService, GameTimer gameTimer, EndGameTimer endGameTimer,
            UIHudStatusBar statusBar, ProcessesSettings settings, Observer.ObserverManager observerManager,
            DublonSignals dublonSignals, OnBack onBack, BankManager bankManager, Transitions transitions,
            SharkAttacked sharkAttacked)
        {
            _dataService = dataService;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _statusBar = statusBar;
            _settings = settings;
            _transitions = transitions;
            _sharkAttacked = sharkAttacked;

            _dublonSignals = dublonSignals;
            _onBack = onBack;
            _bankManager = bankManager;
            // Load must come first, because the expired-timer sweep below reads _data.
            Load();
            // timers that ended before the Game scene loaded (in the Splash or on the Map) had no listener
            _data.ProcessesIds.FindAll(id => _gameTimer.GetRemainingTime(id) <= 0).ForEach(OnEndTimer);
            // An expired purchase timer goes through OnEndTimer with its TimerId, which lowers Max
            // again in RemovePurchasing.
            _data.PurchasedIds.FindAll(p => _gameTimer.GetRemainingTime(p.TimerId) <= 0).ForEach(p => OnEndTimer(p.TimerId));

            _endGameTimer.Listen(OnEndTimer);
            _sharkAttacked.Listen(OnSharkAttacked);
            _statusBar.ListenButtonProcesses(ShowNeedMore, OnBank);
            observerManager.RegisterObservable(ref _observableIsUseActivity);
        }

        private bool _isUseActivity => _observableIsUseActivity.Value;

        /// <summary>
        /// Field initializers run before the constructor body, so this exists by the time it is
        /// registered by reference. It defaults to true, and while true, ShowNeedMore and OnBank do
        /// nothing.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);
        
        public bool IsLimit()
        {
            D.Log("[ProcessesManager.IsLimit] islimit=" + (_data.Count >= _data.Max));
            // Uses >= because Count can exceed Max: RemovePurchasing lowers Max without touching
            // Count.
            return _data.Count >= _data.Max;
        }

        public bool StartProcess(float time)
        {
            D.Plain("Start Process").Blue.Italic.Log();
            if (IsLimit())
            {
                ShowNeedMore();
                return false;
            }

            // Count and ProcessesIds grow together here, so Count normally equals the number of
            // running process timers.
            _data.Count++;
            var id = _gameTimer.Start(time, useStop: false, useTick: false);
            _data.ProcessesIds.Add(id);
            Save();

            // Only logs each remaining time; no state changes.
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                float remainingTime = _gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                Debug.Log("timer="+remainingTime);
            }

            return true;
        }

        public void ShowNeedMore()
        {
            if (_isUseActivity)
                return;
            // The first window is used when there are no purchased slots; NeedMore2 lists the
            // slots already bought.
            if (_data.PurchasedIds.IsEmpty())
                _transitions.NeedMore.Fire();
            else
                _transitions.NeedMore2.Fire();
        }

        public void RemoveProcessByTime(float time)
        {
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                float remainingTime = _gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                // For each process in list order, the tolerance widens from 0 to 2 seconds, so the
                // first process within ±2 wins, not the closest one. For example, with time 100,
                // remaining times of 98.5 and 100 in that order select the 98.5 one. Only one
                // process is removed per call.
                for (int j = 0; j < 3; j++)
                {
                    if (remainingTime >= (time - j) && remainingTime <= (time + j))//Учитываем округление в конструкции разность между временем в таймере и временем, заданным в таймере
                    {
                        _gameTimer.StopTimer(_data.ProcessesIds[i]);
                        RemoveProcess(_data.ProcessesIds[i]);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Purchased slots and Max are left as they are; only running processes and Count are
        /// reset.
        /// </summary>
        public void RemoveAllProcesses()
        {
            D.Plain("[ProcessManager] Clear All Processes").Blue.Bold.Log();
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                _gameTimer.StopTimer(_data.ProcessesIds[i]);
            }
            _data.ProcessesIds.Clear();
            _data.Count = 0;
            Save();
        }

        /// <summary>
        /// Count is incremented and a new timer added whether or not RemoveProcessByTime found a
        /// matching process.
        /// </summary>
        public void DecreaseProcessByTime(long remainingTime, long newTime)
        {
            RemoveProcessByTime(remainingTime);
            _data.Count++;
            var id = _gameTimer.Start(newTime, useStop: false, useTick: false);
            _data.ProcessesIds.Add(id);
            Save();
        }

        private void RemoveProcess(int id)
        {
            // Ids not in ProcessesIds are ignored. This lets OnEndTimer pass purchase-timer ids
            // without changing Count.
            if (_data.ProcessesIds.IndexOf(id) == -1)
                return;
            _data.ProcessesIds.RemoveAll(x => x == id);
            // Count never goes below zero; at zero the method returns before Save.
            if (_data.Count == 0)
                return;
            _data.Count--;
            Save();
        }

        public void BuyProcess(int index)
        {
            // Max never rises past MaxFinish through purchases.
            if (_data.Max >= _settings.MaxFinish)
                return;

            _index = index;
            // The cost comes from the settings timer at index. OnEnough is passed as the callback
            // that runs the purchase.
            _dublonSignals.DublonSubtract.Fire(_settings.GetTimer(index).Cost, new System.Action(OnEnough), null,
                "buy_process");
        }

        private void OnEnough()
        {
            // The bought slot lasts only as long as its own timer: when that timer ends,
            // RemovePurchasing takes the slot back.
            _data.Max++;
            int id = _gameTimer.Start(_settings.GetTimer(_index).Time, useStop: false, useTick: false);
            PurchasedProcesses process = new PurchasedProcesses(_index, id);
            _data.PurchasedIds.Add(process);
            _onBack.Fire();
            Save();
        }

        public ProcessesSettings.ProcessTimer GetTimer(int index)
        {
            return _settings.GetTimer(index);
        }

        #region Timer

        /// <summary>
        /// Receives both process-timer and purchase-timer ids; each helper ignores ids it does not
        /// hold.
        /// </summary>
        private void OnEndTimer(int id)
        {
            RemovePurchasing(id);
            RemoveProcess(id);
        }

        private void RemovePurchasing(int id)
        {
            if (_data.PurchasedIds.FindIndex(x => x.TimerId == id) == -1)
                return;
            // Max is not lowered below MaxStart. For example, with MaxStart 3 and Max 4, it
            // becomes 3.
            if (_data.Max > _settings.MaxStart)
                _data.Max--;
            _data.PurchasedIds.RemoveAll(x => x.TimerId == id);
            Save();
        }

        #endregion

        #region Save Loader

        private void Save()
        {
            // ShowProcesses below dereferences _data, so saving is skipped while it is null.
            if (_data == null)
                return;
            _dataService.SetObject(SAVE_CURRENT, _data);
            _dataService.Save();
            ShowProcesses();
        }

        private void Load()
        {
            // A stored value that deserializes to null falls through, so a fresh Data with
            // MaxStart is created and saved.
            if (_dataService.Has(SAVE_CURRENT))
            {
                _data = _dataService.GetObject<Data>(SAVE_CURRENT);
                ShowProcesses();
                if (_data != null)
                    return;
            }

            _data = new Data(_settings.MaxStart);
            Save();
        }

        #endregion

        #region Statusbar functions

        private void ShowProcesses()
        {
            // The status bar receives free slots and the maximum; Max 4 with Count 1 shows 3 of 4.
            // The free count goes negative when Count exceeds Max.
            _statusBar.SetProcesses(GetMax() - GetCurrent(), GetMax());
        }

        public int GetCurrent()
        {
            return _data.Count;
        }

        public int GetMax()
        {
            return _data.Max;
        }

        public int GetMaxFinish()
        {
            return _settings.MaxFinish;
        }

        public int[] GetTimesInTimers()
        {
            return _settings.GetTimes();
        }

        public int[] GetCurrentTimes()
        {
            // Gives one entry per purchase, in PurchasedIds order, holding the full configured
            // duration of the bought timer rather than its remaining time. This matches the time
            // argument of NeedMoreProcessesView2.Set.
            int[] times = new int[_data.PurchasedIds.Count];
            for (int i = 0; i < times.Length; i++)
            {
                times[i] = _settings.GetTimer(_data.PurchasedIds[i].Id).Time;
            }

            return times;
        }

        public int[] GetCostsInTimers()
        {
            return _settings.GetCosts();
        }
        private void OnBank()
        {
            if (_isUseActivity)
                return;
            // Does not open the bank window again if it is already open.
            if (_bankManager.IsOpen)
                return;

            _transitions.Bank.Fire();

        }
        #endregion

        /// <summary>
        /// Returns the live list, not a copy. NeedMoreProcessesManager2 watches its Count to notice
        /// purchases ending or being added.
        /// </summary>
        public List<PurchasedProcesses> GetPurchasedProcesseses()
        {
            return _data.PurchasedIds;
        }

        /// <summary>
        /// On attack start, this records the current time. On attack end, it passes the elapsed
        /// seconds to AddTicks for each running process timer; purchase timers are not adjusted. An
        /// attack from 1000 to 1030 gives 30 for each process timer. An end with no recorded start
        /// is ignored.
        /// </summary>
        private void OnSharkAttacked(bool isAttack)
        {
            if (isAttack)
                _currentTime = _gameTimer.GetSecondsNow();
            else
            {
                if(_currentTime == 0)
                    return;
                long nowTime = _gameTimer.GetSecondsNow();
                foreach (var id in _data.ProcessesIds)
                {
                    _gameTimer.AddTicks(id, nowTime - _currentTime);
                }
                Save();
                _currentTime = 0;
            }
        }

        /// <summary>
        /// Serialized save state. Max starts at MaxStart, goes up by one per purchase while below
        /// MaxFinish, and goes down per expired purchase. Count follows the running ProcessesIds.
        /// </summary>
        [System.Serializable]
        public class Data
        {
            public int Max;
            public int Count;
            public List<PurchasedProcesses> PurchasedIds;
            public List<int> ProcessesIds;

            public Data(int maxStart)
            {
                Count = 0;
                Max = maxStart;
                PurchasedIds = new List<PurchasedProcesses>();
                ProcessesIds = new List<int>();
            }
        }

        /// <summary>
        /// Id is the index into the settings timers. TimerId is the game-timer id whose end removes
        /// the purchase.
        /// </summary>
        [System.Serializable]
        public class PurchasedProcesses
        {
            public int Id;
            public int TimerId;

            public PurchasedProcesses(int id, int timerId)
            {
                Id = id;
                TimerId = timerId;
            }
        }

        /// <summary>
        /// Open signals for the two need-more windows and the bank, taken from the windows
        /// controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NeedMoreProcessesManager> NeedMore;
            public readonly OpenSignal<NeedMoreProcessesManager2> NeedMore2;
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                NeedMore = window.Window<NeedMoreProcessesManager>();
                NeedMore2 = window.Window<NeedMoreProcessesManager2>();
                Bank = window.Window<BankManager>();
            }
        }
    }
}

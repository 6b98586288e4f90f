/*
 * Drives the need-more window variant used when purchased slots exist. Show builds one icon per
 * purchased slot with its configured duration. After that, each Step while the window is shown
 * either rebuilds the list, if the number of purchases changed, or pushes every purchase's
 * remaining time to the view. Show sets _isShow and Unlisten clears it, so Step does nothing
 * outside that span. All data is read fresh from ProcessesManager on each call.
 */
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Spreadsheets.Stepables;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Windows;
using Zenject;

namespace Survival.Controllers.Processes.Windows.NeedMore
{
        public class NeedMoreProcessesManager2 : NeedMoreProcessesManager, IStepable
        {        
            private readonly LocalizationManager _localization;
            private readonly GameTimer _gameTimer;
            private readonly NeedMoreProcessesView2 _view;
            private bool _isShow;
            /// <summary>
            /// Purchase count at the last rebuild. A difference means a slot was bought or expired,
            /// and the icons no longer line up with the data.
            /// </summary>
            private int _amountTimers;

            public NeedMoreProcessesManager2(NeedMoreProcessesView2 view, ProcessesManager processes, OnBack onBack,
                Transitions transitions, LocalizationManager localization, GameTimer gameTimer, Pause pause, UIBackpackView backpackView, UIBankView bankView) :
                base(view, processes, onBack, transitions, backpackView, bankView)
            {
                _view = view;
                _localization = localization;
                _gameTimer = gameTimer;
            }

            public override void Unlisten()
            {
                    base.Unlisten();
                    _isShow = false;
            }

            public override void Show()
            {
                    base.Show();
                    // Passes full configured durations here. Live remaining times arrive only from
                    // the next Step that finds the count unchanged.
                    _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(),
                        _processes.GetCurrentTimes());
                    _isShow = true;
                    _amountTimers = _processes.GetPurchasedProcesseses().Count;
            }

            private string[] GetStringHours()
            {
                string[] hours = new string[3];
                for (int i = 0; i < hours.Length; i++)
                {
                    hours[i] = _localization.Get("BuyProcessWindow", "Hour" + (i + 1));
                }

                return hours;
            }

            private string[] GetStringDays()
            {
                string[] days = new string[3];
                for (int i = 0; i < days.Length; i++)
                {
                    days[i] = _localization.Get("BuyProcessWindow", "Day" + (i + 1));
                }

                return days;
            }

            public bool IsPaused { get; private set; }

            public void Step()
            {
                if (!_isShow)
                    return;
                // Only the count is compared, so the list is rebuilt when purchases are added or
                // removed.
                if (_amountTimers != _processes.GetPurchasedProcesseses().Count)
                {
                    _amountTimers = _processes.GetPurchasedProcesseses().Count;
                    _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(),
                        _processes.GetCurrentTimes());
                    // Current and max slot counts are refreshed only on a rebuild.
                    _view.SetParameters(_processes.GetCurrent(), _processes.GetMax());
                }
                else
                {
                        // Times are gathered in PurchasedIds order, which matches the icon order
                        // created by Set, so the view can pair them by index.
                        float[] times = new float[_processes.GetPurchasedProcesseses().Count];
                        for (int i = 0; i < _processes.GetPurchasedProcesseses().Count; i++)
                        {
                            times[i] = _gameTimer.GetRemainingTimeInInteger(_processes.GetPurchasedProcesseses()[i].TimerId);
                        }

                        _view.SetTimers(times);
                }
            }
        }
}

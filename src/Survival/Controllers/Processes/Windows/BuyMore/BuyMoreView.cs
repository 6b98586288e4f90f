/*
 * A sliding pop-up window that offers purchasable timer slots. It fills two parallel sets of
 * duration labels with localized hour and day words, binds each buy button to a cost and its own
 * index, and wires a close button. Every subscription that Listen makes is released by Unlisten,
 * so the two calls are meant to be used as a pair.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
        public class BuyMoreView : SlidingWindowPrefab, IPopUp
        {
                [Inject] private LocalizationManager _localization;
                /// <summary>
                /// Both label arrays show the same durations. SetTimers indexes both arrays and
                /// time by positions in _printTime1, so _printTime2 and time must be at least as
                /// long as _printTime1.
                /// </summary>
                [SerializeField] private BuyMorePrintTime[] _printTime1, _printTime2;
                [SerializeField] private BuyMoreButton[] _buttons;
                [SerializeField] private UISimpleButton _close;

                public void SetTimers(int[] time)
                {
                        string[] hours = GetStringHours();
                        string[] days = GetStringDays();

                        for (int i = 0; i < _printTime1.Length; i++)
                        {
                                _printTime1[i].Set(time[i], hours, days);
                                _printTime2[i].Set(time[i], hours, days);
                        }
                }

                /// <summary>
                /// Each button reports its own position to onClick, so _costs must hold one entry
                /// per button, in the same order as the offered timers.
                /// </summary>
                public void Listen(Action<int> onClick, Action onClose, int[] _costs)
                {
                        for (int i = 0; i < _buttons.Length; i++)
                        {
                                _buttons[i].Set(_costs[i]);
                                _buttons[i].Listen(onClick, i);
                        }

                        _close.Listen(onClose);
                }

                public override void Unlisten()
                {
                        for (int i = 0; i < _buttons.Length; i++)
                        {
                                _buttons[i].Unlisten();
                        }

                        _close.Unlisten();
                }

                private string[] GetStringHours()
                {
                        string[] hours = new string[3];
                        for (int i = 0; i < hours.Length; i++)
                        {
                                // Keys "Hour1" to "Hour3" fill hours[0..2]. BuyMorePrintTime uses
                                // these for a count of 1, a count of 2, and any other count.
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
        }
}

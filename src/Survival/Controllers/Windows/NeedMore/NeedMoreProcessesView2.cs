/*
 * Lists purchased slots as icons, instantiated from a prefab under a container, and formats their
 * countdowns. Set destroys the previous icons and creates one per purchase. SetTimers then updates
 * each icon's text by position, so it needs at least as many times as there are icons. Under a day
 * the countdown reads HH:MM:SS; from a day up it shows whole days with a word kept from the last
 * Set.
 */
using System.Collections.Generic;
using Survival.Controllers.Processes.Windows.BuyMore;
using UnityEngine;

namespace Survival.Controllers.Windows.NeedMore
{
        public class NeedMoreProcessesView2 : NeedMoreProcessesView
        {
                [SerializeField] private Transform _icons;
                [SerializeField] private NeedMoreIcon _prefab;
                /// <summary>
                /// Kept from Set for CreateStringFromTime, so day labels need Set to have run
                /// first.
                /// </summary>
                private string[] _days;

                private List<NeedMoreIcon> _list = new List<NeedMoreIcon>();

                public void Set(List<ProcessesManager.PurchasedProcesses> data, string[] hours, string[] days, int[] time)
                {
                        _days = days;
                        ClearList();
                        for (int i = 0; i < data.Count; i++)
                        {
                                // Passing false parents the icon without keeping its world
                                // position, so it takes the container's layout.
                                var icon = Instantiate(_prefab, _icons, false);
                                icon.Set(data[i].Id, time[i], hours, days);
                                _list.Add(icon);
                        }
                }

                public void RemoveTimer(int index)
                {
                        // Out-of-range indexes and already-null entries are ignored. After a
                        // removal, later icons shift down by one index.
                        if(index < 0 || index >= _list.Count || _list[index] == null)
                                return;
                        Destroy(_list[index].gameObject);
                        _list.RemoveAt(index);
                }

                private void ClearList()
                {
                        foreach (NeedMoreIcon icon in _list)
                        {
                                // Destroy takes effect at the end of the frame, but the list is
                                // cleared at once, so no stale icons stay indexed.
                                Destroy(icon.gameObject);
                        }

                        _list.Clear();
                }

                public void SetTimers(float[] remainingTime)
                {
                        for (int i = 0; i < _list.Count; i++)
                        {
                                _list[i].SetTimer(CreateStringFromTime(remainingTime[i]));
                        }
                }

                private string CreateStringFromTime(float time)
                {
                        // Fractions are dropped before formatting: 3725.9 becomes 3725, which
                        // formats as 01:02:05.
                        int intTime = (int) time;
                        if (time < 60 * 60 * 24)
                        {
                                int hours = intTime / (60 * 60);
                                int minutes = ((intTime % (60 * 60)) / 60);
                                int seconds = ((intTime % (60 * 60)) % 60);

                                return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
                        }
                        else
                        {
                                // 172800 seconds gives 2 days and _days[1]; 3 days or more use
                                // _days[2].
                                int days = intTime / (60 * 60 * 24);
                                if (days == 1)
                                        return days + " " + _days[0];
                                else if (days == 2)
                                        return days + " " + _days[1];
                                else return days + " " + _days[2];
                        }
                }
        }
}

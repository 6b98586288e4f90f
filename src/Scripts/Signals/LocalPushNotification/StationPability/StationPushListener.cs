/*
 * Schedules local notifications when the app is paused or quits. CreatePushes asks the station,
 * study and journey managers for remaining times and queues one notification per running timer,
 * then queues a fixed set of daily reminders. Each send is preceded by a cancel of the same ID, so
 * a pending notification is replaced rather than duplicated. Text comes from the localization
 * manager, whose "No Translations" result marks a missing key.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Survival;
using Acme.Localization.Controllers;
using Survival.Windows.Panels;
using Survival.GlobalMap;

namespace LocalPushNotification.StationPush
{
    public class StationPushListener : MonoBehaviour
    {
        /// <summary>
        /// Holds the remaining time for one station. Receipt is not set by the constructor and,
        /// when present, serves as the localization key for a fallback message.
        /// </summary>
        public class StationWithTime
        {
            public string StationName;
            public long Time;
            public string Receipt;

            public StationWithTime(string stationName, long time)
            {
                StationName = stationName;
                Time = time;
            }
        }

        /// <summary>
        /// Stations count up from 101, while radar, study and journey each use one fixed ID.
        /// Free-coin reminders occupy 600 to 639.
        /// </summary>
        private const int STATION_PUSH_ID = 101;
        private const int STUDY_PUSH_ID = 200;
        private const int RADAR_PUSH_ID = 210;
        private const int JOURNEY_PUSH_ID = 220;
        private const int FREE_COINS_PUSH_ID = 600;

        [Inject] private Survival.Controllers.StationManager _stationManager;
        [Inject] private CraftStudiedInfoManager _craftStudied;
        [Inject] private JourneyManager _journeyManager;
        [Inject] private Push.Local.LocalPushController _pushController;
        [Inject] private LocalizationManager _localization;

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only the transition into pause schedules pushes; resuming does nothing here.
            if (pauseStatus)
            {
                OnPause();
            }
        }

        private void OnApplicationQuit()
        {
            OnPause();
        }

        private void OnPause()
        {
            CreatePushes();
        }

        private void CreatePushes()
        {
            Debug.Log("[Raft] CREATE LOCAL PUSH");
            CreateStationsPush();
            CreateStudyPush();
            CreateJourneyPush();
            CreateFreeCoinsPush();
        }

        private void CreateStationsPush()
        {
            List<StationWithTime> stations = _stationManager.GetStationTimes();
            if (stations == null || stations.Count == 0)
            {
                return;
            }
            // The ID advances only when a push is actually sent, so sent station pushes get
            // consecutive IDs. For example, three stations where the second has neither station
            // text nor a translatable recipe use 101 and 102.
            int i = STATION_PUSH_ID;
            foreach (StationWithTime st in stations)
            {
				// The Radar station gets its own fixed ID and map text instead of a station ID.
				if (st.StationName == "Radar")
				{
					CreateRadarPush(st.Time);
					continue;
				}

				Debug.Log("[Raft] push station name = " + st.StationName);
				Debug.Log("[Raft] push station time = " + st.Time);
				Debug.Log("[Raft] push station item = " + st.Receipt);
				string content = _localization.Get("StationPush." + st.StationName);
				if (content != "No Translations")
                {
                    _pushController.CancelPush(i);
                    _pushController.SendPush(i, _localization.Get("Station.Manufacture", st.StationName), content, st.Time);
                    i++;
                }
                else
                {
                    // Without station-specific text, the push falls back to the recipe's localized
                    // name plus a generic suffix. Stations with no recipe or no translation get no
                    // push.
                    string receipt = st.Receipt;
                    if (!string.IsNullOrEmpty(receipt))
                    {
                        string message = _localization.Get(receipt, "Name");
                        if (message != "No Translations")
                        {
                            _pushController.CancelPush(i);
                            _pushController.SendPush(i, _localization.Get("Station.Manufacture", st.StationName), message + " - " + _localization.Get("StationPush.Other"), st.Time);
                            i++;
                        }
                    }
                }
            }
        }

        private void CreateStudyPush()
        {
            CraftStudiedInfoManager.StudyTimers studyTimer = _craftStudied.GetStudyTimer();
            if (studyTimer == null)
            {
                return;
            }
            _pushController.CancelPush(STUDY_PUSH_ID);
            Debug.Log("[Raft] push study name = " + _localization.Get(studyTimer.Receipt, "Name"));
            Debug.Log("[Raft] push study time = " + studyTimer.Time);
            _pushController.SendPush(STUDY_PUSH_ID, _localization.Get("Craft", "StudyInProgress"), _localization.Get(studyTimer.Receipt, "Name") + " - " + _localization.Get("StudyPush"), (long)studyTimer.Time);
        }

        private void CreateRadarPush(long time)
        {
            Debug.Log("[Raft] push radar time = " + time);
            Debug.Log("[Raft] push radar string = " + _localization.Get("Map", "Name") + ", " + _localization.Get("MapResearchPush"));
            _pushController.CancelPush(RADAR_PUSH_ID);
            _pushController.SendPush(RADAR_PUSH_ID, _localization.Get("Map", "Name"), _localization.Get("MapResearchPush"), time);
        }

        private void CreateJourneyPush()
        {
            int time = _journeyManager.GetTripRemainingTime();
            // A finished or absent trip (zero or negative time) sends nothing and does not cancel
            // an earlier journey push.
            if (time <= 0)
            {
                return;
            }
            Debug.Log("[Raft] push journey time = " + time);
            _pushController.CancelPush(JOURNEY_PUSH_ID);
            _pushController.SendPush(JOURNEY_PUSH_ID, _localization.Get("MapWindow", "SwimAnchorWindow"), _localization.Get("TripFinishPush"), time);
        }

        private void CreateFreeCoinsPush()
        {
            // Covers twenty days with two reminders a day, at 12:00 and 20:00, each on its own ID.
            // Day i uses 600 + 2i and 601 + 2i, so day 3 uses 606 and 607, four days after today.
            for (int i = 0; i < 20; i++)
            {
                _pushController.CancelPush(FREE_COINS_PUSH_ID + i * 2);
                _pushController.SendPush(FREE_COINS_PUSH_ID + i * 2, Application.productName, _localization.Get("LocalPush", "FreeCoins"), GetTime(i, 12));
                _pushController.CancelPush(FREE_COINS_PUSH_ID + i * 2 + 1);
                _pushController.SendPush(FREE_COINS_PUSH_ID + i * 2 + 1, Application.productName, _localization.Get("LocalPush", "FreeCoins"), GetTime(i, 20));
            }
        }

        /// <summary>
        /// Returns the seconds from now until the given hour on the day that is day + 1 days after
        /// today, truncated by integer division. For example, day 0 and hour 12 at 18:00 now gives
        /// 18 hours, or 64800.
        /// </summary>
        private long GetTime(int day, int hour)
        {
            long timePush = System.DateTime.Today.AddDays(day + 1)
                .AddHours(hour)
                .AddMinutes(0f).Ticks - System.DateTime.Now.Ticks;
            timePush /= System.TimeSpan.TicksPerSecond;
            return timePush;
        }
    }
}

/*
 * Shows one map event: its name, description, dublon price, a reward button per reward uid, and
 * whichever start, speed-up or collect buttons fit its state. Once SetEvent stores the EventData,
 * Update redraws the buttons and countdown every frame until Hide clears it. Reward buttons are
 * pooled: new ones are created only when an event has more rewards than any earlier one, and
 * unused ones are hidden.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.MapEvents;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Map
{
    public class EventPanel : AbstractPanel
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Text _price;
        [SerializeField] private Text _timer;
        [SerializeField] private Text _dublons;
        [SerializeField] private UISimpleButton _start;
        [SerializeField] private UISimpleButton _reward;
        [SerializeField] private UISimpleButton _speedUp;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _bank;
        [SerializeField] private UISimpleButton _rewardPrefab;
        [SerializeField] private Transform _rewards;

        [Inject] private Items _items;

        /// <summary>
        /// Pool of reward buttons reused across SetEvent calls; index i holds the i-th reward of
        /// the current event.
        /// </summary>
        private readonly List<UISimpleButton> _rewardButtons = new List<UISimpleButton>();
        private EventData _data;
        private bool _canStart;

        public void Listen(Action onStart, Action onReward, Action onSpeedUp, Action onClose, Action onBank)
        {
            _start.Listen(onStart);
            _reward.Listen(onReward);
            _speedUp.Listen(onSpeedUp);
            _close.Listen(onClose);
            _bank.Listen(onBank);
        }

        public override void Unlisten()
        {
            _start.Unlisten();
            _reward.Unlisten();
            _speedUp.Unlisten();
            _close.Unlisten();
            _bank.Unlisten();
            base.Unlisten();
        }

        public void SetEvent(string header, string description, EventData data, bool canStart, Action<Item> onItem)
        {
            _data = data;
            // Events run one at a time: the end of this one's run frees the start.
            _canStart = canStart || data.IsStarted;
            _content.SetActive(true);
            _name.text = header;
            _description.text = description;
            _price.text = data.DublonPrice.ToString();

            // Hide every pooled button first, so an event with fewer rewards than the last leaves
            // no stale ones visible.
            foreach (var button in _rewardButtons)
            {
                button.gameObject.SetActive(false);
            }

            var i = 0;
            foreach (var uid in data.Rewards)
            {
                // The pool grows only when this event has more rewards than any earlier one.
                if (_rewardButtons.Count <= i)
                {
                    _rewardButtons.Add(Instantiate(_rewardPrefab, _rewards, false));
                }

                var item = _items.Get(uid);
                var button = _rewardButtons[i++];
                button.name = "Reward." + uid;
                button.gameObject.SetActive(true);
                // The item is looked up once here and captured, so a click reports it without
                // another lookup.
                button.Listen(() => onItem(item));
            }

            Refresh();
        }

        public void Hide()
        {
            // A null _data is what stops Update from refreshing.
            _data = null;
            _content.SetActive(false);
            ShowButtons(false, false, false);
        }

        public void SetDublon(int count)
        {
            _dublons.text = count.ToString();
        }

        private void Update()
        {
            if (_data != null)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            var inProgress = _data.IsStarted && !_data.IsFinished;
            // Start shows only before the event starts and when starting is allowed, speed-up
            // while it runs, and reward once it has finished.
            ShowButtons(!_data.IsStarted && _canStart, inProgress, _data.IsFinished);
            var left = TimeSpan.FromSeconds(_data.TimeLeft);
            // Hours are not wrapped at a day, e.g. 90061 seconds left shows 25:01:01. Outside the
            // running state the timer is blank.
            _timer.text = inProgress ? $"{(int)left.TotalHours:00}:{left.Minutes:00}:{left.Seconds:00}" : string.Empty;
        }

        private void ShowButtons(bool start, bool speedUp, bool reward)
        {
            _start.gameObject.SetActive(start);
            _speedUp.gameObject.SetActive(speedUp);
            _reward.gameObject.SetActive(reward);
        }
    }
}

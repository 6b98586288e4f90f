/*
 * Builds and grants the reward for a finished map event. Open stores the event, and Listen then
 * rolls an amount for each reward item and fills the view's slots. Taking the reward adds the
 * items, finishes the event, saves the player and fires the back signal. A completed rewarded
 * video doubles every amount, capped at the item's stack size, and then takes the reward at once.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using DefaultNamespace;
using Diagnostics.Extensions;
using Survival.Controllers;
using Survival.MapEvents;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class EventRewardManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UIRewardView _view;
        private readonly MapEventsManager _eventsManager;
        private readonly PlayerManager _playerManager;
        private readonly AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly Items _itemsDb;
        private readonly StackContainer _container;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;

        private EventData _currentEvent;
        /// <summary>
        /// Reused across openings. Listen clears it first, so rewards from a previous event are not
        /// granted again.
        /// </summary>
        private List<Ingredient> _rewards = new List<Ingredient>();

        public EventRewardManager(UIRewardView view, MapEventsManager eventsManager,
            PlayerManager playerManager, AdvertiseShow advertise, AnalyticsManager analytics,
            Items itemsDB, StackContainer container, OnBack onBack, AddItem addItem) : base(view)
        {
            _eventsManager = eventsManager;
            _playerManager = playerManager;
            _advertise = advertise;
            _analytics = analytics;
            _itemsDb = itemsDB;
            _container = container;
            _onBack = onBack;
            _view = view;
            _addItem = addItem;
        }

        public override void Show()
        {
            base.Show();
            // The double button is offered only if a video is ready at the moment the window
            // shows.
            _view.SetDoubleButtonActive(_advertise.IsVideoReady());
        }

        public override void Listen()
        {
            // Open must have run first, because _currentEvent is read below.
            _rewards.Clear();
            
            int i = 0;
            foreach (string reward in _currentEvent.Rewards)
            {
                var item = _itemsDb.Get(reward);
                // The amount is 1 plus the random bonus, then capped by stack size. For example, a
                // roll of 3 with stack size 2 gives min(4, 2) = 2.
                int amount = 1 + _eventsManager.GetRandomAmount();
                amount = Mathf.Min(amount, item.StackSize);

                _rewards.Add(new Ingredient
                {
                    Thing = new ThingType(reward),
                    Item = item,
                    Amount = amount
                });

                // Slot indexes follow the order of the event's reward list, starting at 0.
                _view.SetReward(i++, item.Icon, amount.ToString());
            }
            
            _view.Listen(OnTake,OnDouble);
            _view.SetDublon(_playerManager.GetPlayerJson().Dublon);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnDouble()
        {
            _advertise.ShowVideo("islands",OnCompleteVideo);
        }

        private void OnCompleteVideo(Advertising.Enums.Result result)
        {
            if(result != Advertising.Enums.Result.Completed)
                return;

            int i = 0;
            foreach (var ingredient in _rewards)
            {
                // Doubling keeps the same cap: amount 4 with stack size 5 becomes min(8, 5) = 5.
                ingredient.Amount = Mathf.Min(ingredient.Amount * 2, ingredient.Item.StackSize);
                _view.SetReward(i++, ingredient.Item.Icon, ingredient.Amount.ToString());
            }
            _analytics.Event("map.islands.double");
            // Rewards are granted right after doubling, with no second press of Take.
            OnTake();
        }

        private void OnTake()
        {
            foreach (var reward in _rewards)
            {
                _addItem.Fire(reward.Thing.Uid, reward.Amount);
            }
            // The event is finished only after every item has been added, and the save follows so
            // that items and finished state are stored together.
            _eventsManager.FinishEvent(_currentEvent.Uid);
            _playerManager.Save();

            Dictionary<string, object> analyticParams = new Dictionary<string, object>
            {
                {"name", _currentEvent.Uid},
            };
            _analytics.Event("map.islands.done", analyticParams);
            _onBack.Fire();
        }

        public void Open(string value)
        {
            // Only stores the event; the reward list is rolled later in Listen.
            _currentEvent = _eventsManager.GetEvent(value);
        }
    }
}

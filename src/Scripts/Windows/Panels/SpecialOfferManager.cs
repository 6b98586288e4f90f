/*
 * Runs the special-offer window. It reads the offer's price from the market and its rewards from
 * the IAP database, and fills the view on Initialize and on every Show. Buying starts a loading
 * indicator and a market purchase. Success closes the window, opens the purchase-done popup, hands
 * out coins and items, disables adverts and tells SpecialOfferStarter the offer is bought; failure
 * only stops the indicator. Closing fires an interface refresh after a delay.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Market;
using DefaultNamespace;
using Survival.Views.UIView;
using System.Collections.Generic;
using Acme.Merchant;
using Containers.Controllers;
using DG.Tweening;
using Dublons.Signals;
using InteractableInterface.Signals;
using Other;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class SpecialOfferManager : AbstractWindowManager, IInitializable
    {
        /// <summary>
        /// The same uid serves as the market product id, the IAP database key and the source passed
        /// along with added coins.
        /// </summary>
        private const string UID_SPECIAL_OFFER = "special_offer";

        private readonly UISpecialOffer _view;
        private readonly OnBack _onBack;
        private readonly IAPsDataBase _iaPsDataBase;
        private readonly Items _items;
        private readonly MarketController _marketController;
        private readonly Transitions _transitions;
        private readonly DefaultNamespace.AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        private readonly AddItem _addItem;
        private readonly StackContainer _container;
        private readonly InventoryNext _inventoryNext;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly SpecialOfferStarter _specialOfferStarter;
        private readonly SpecialOfferIconManager _specialOfferIconManager;
        private readonly UpdateInterfaceTree _updateInterface;
        private readonly Loading _loading;

        public SpecialOfferManager(
            UISpecialOffer view,
            OnBack onBack,
            IAPsDataBase iaPsDataBase,
            Items items,
            MarketController marketController,
            Transitions transitions,
            AdvertiseShow advertise,
            DublonSignals dublonSignals,
            AddItem addItem,
            StackContainer container,
            InventoryNext inventoryNext,
            Adrvertise.AnalyticsRaft analyticsRaft,
            SpecialOfferStarter specialOfferStarter,
            UpdateInterfaceTree updateInterfaceTree,
            Loading loading) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _iaPsDataBase = iaPsDataBase;
            _items = items;
            _marketController = marketController;
            _transitions = transitions;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
            _addItem = addItem;
            _container = container;
            _inventoryNext = inventoryNext;
            _analyticsRaft = analyticsRaft;
            _specialOfferStarter = specialOfferStarter;
            _loading = loading;
            _updateInterface = updateInterfaceTree;
        }

        public void Initialize()
        {
            RefreshData();
        }

        public override void Show()
        {
            base.Show();
            RefreshData();
        }

        private void RefreshData()
        {
            _view.SetData(GetRealMoneyCost(UID_SPECIAL_OFFER), GetCoins(UID_SPECIAL_OFFER),
                GetItems(UID_SPECIAL_OFFER), GetAmountItem(UID_SPECIAL_OFFER));
        }

        private string GetRealMoneyCost(string iapUid)
        {
            return _marketController.Price(iapUid);
        }

        /// <summary>
        /// Returns the amount of the first nuclear_coins reward as text, or "0" when the offer has
        /// none.
        /// </summary>
        private string GetCoins(string iapUid)
        {
            IAPItem iap = _iaPsDataBase.Get(iapUid);
            foreach (var VARIABLE in iap.Rewards)
            {
                if (VARIABLE.Product.Uid == "nuclear_coins")
                {
                    return VARIABLE.Amount.ToString();
                }
            }

            return "0";
        }

        /// <summary>
        /// GetItems and GetAmountItem filter and walk Rewards identically, which keeps their lists
        /// aligned index by index for UISpecialOffer.SetData. Example: rewards of coins, A×5 and
        /// B×2 give items [A, B] and amounts [5, 2].
        /// </summary>
        private List<Item> GetItems(string iapUid)
        {
            IAPItem iap = _iaPsDataBase.Get(iapUid);
            List<Item> listItems = new List<Item>();

            foreach (var VARIABLE in iap.Rewards)
            {
                if (VARIABLE.Product.Uid != "nuclear_coins")
                {
                    listItems.Add(_items.Get(VARIABLE.Product.Uid));
                }
            }

            return listItems;
        }

        private List<int> GetAmountItem(string iapUid)
        {
            IAPItem iap = _iaPsDataBase.Get(iapUid);
            List<int> listItems = new List<int>();

            foreach (var VARIABLE in iap.Rewards)
            {
                if (VARIABLE.Product.Uid != "nuclear_coins")
                {
                    listItems.Add(VARIABLE.Amount);
                }
            }

            return listItems;
        }

        public override void Listen()
        {
            _view.Listen(OnBuy, OnClose);
        }

        private void OnBuy()
        {
            _analyticsRaft.ClickOnPurchseInSpecialOffer();
            // The loading indicator stays up until one of the two callbacks stops it.
            _loading.Run();
            _marketController.Buy(UID_SPECIAL_OFFER, OnCompleteBuy, OnFail);
        }

        private void OnFail()
        {
            _loading.Stop();
        }

        private void OnCompleteBuy(Goods buyGoods)
        {
            _loading.Stop();
            // The offer window is closed before the purchase-done popup opens.
            _onBack.Fire();
            _transitions.PurchaseDone.Fire(buyGoods);
            // Rewards come from the Goods the market returns, not from the IAP database entry used
            // for display.
            foreach (var VARIABLE in buyGoods.Reward)
            {
                if (VARIABLE.Product.Uid.Equals("nuclear_coins"))
                {
                    // Coins skip the space check and are credited with the offer uid as their
                    // source.
                    _dublonSignals.DublonAdd.Fire(VARIABLE.Amount, UID_SPECIAL_OFFER);
                    continue;
                }

                // Each item reward is added only if the container has room for its full amount;
                // otherwise InventoryNext fires and that reward is not added here.
                if (_container.IsEnoughSpace(_items.Get(VARIABLE.Product.Uid).Uid, VARIABLE.Amount))
                {
                    _addItem.Fire(VARIABLE.Product.Uid, VARIABLE.Amount);
                }
                else
                {
                    _inventoryNext.Fire();
                }
            }

            // Runs after all rewards are handed out, so the purchase flag is set and the icon
            // hidden once per successful purchase.
            _advertise.DisableAdvertise();
            _specialOfferStarter.BuyOffer();
        }

        private void OnClose()
        {
            _analyticsRaft.CloseSpecialOffer();
            _onBack.Fire();
            // DOVirtual.DelayedCall waits one second before firing UpdateInterfaceTree, after the
            // window has already been sent back.
            DOVirtual.DelayedCall(1, () =>
            {
                _updateInterface.Fire();
                Debug.Log("[SpecialOfferManager] Update!!!");
            });
        }

        public override void Unlisten()
        {
            // Base unlistening runs first, then the view's close and buy buttons are cleared.
            base.Unlisten();
            _view.Unlisten();
        }

        /// <summary>
        /// Holds the open signal for the purchase-done popup, which receives the bought Goods.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }
    }
}

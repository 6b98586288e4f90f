/*
 * Panel that lists purchasable goods as pooled cells, plus one video cell, inside a container.
 * SetRecipes rebuilds the list from the goods and their matching IAPItem data, reusing cells made
 * on earlier calls and creating more only when needed. Cell presses go to OnBuyButton and
 * OnVideoClick, which forward to the callbacks stored by Listen; after Unlisten those presses do
 * nothing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Market;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIRegularIAPsPanel : AbstractPanel
    {
        [SerializeField]
        private UIRegularIAPCell _iapPrefab;

        [SerializeField]
        private UIVideoCell _videoPrefab;

        [SerializeField]
        private Transform _iapContainer;

        [Inject]
        private readonly LocalizationManager _localization;

        [Inject]
        private readonly DiContainer _container;

        [Inject]
        private readonly MarketController _marketController;

        /// <summary>
        /// Created lazily by CreateVideoCell on the first SetRecipes and reused on every later
        /// call.
        /// </summary>
        public UIVideoCell VideoCell;

        private Action<Goods> _onBuy;

        private Action _onVideo;

        /// <summary>
        /// Pool of IAP cells that only grows; cells past the current goods count stay hidden.
        /// </summary>
        private List<UIRegularIAPCell> _iaps = new List<UIRegularIAPCell>();

        public void Listen(Action<Goods> onBuy, Action onVideo)
        {
            _onBuy = onBuy;
            _onVideo = onVideo;
        }

        public override void Unlisten()
        {
            _onBuy = null;
            _onVideo = null;
        }

        public void SetRecipes(List<Goods> goodList, List<IAPItem> iapItemList)
        {
            // Every pooled cell is unhooked and hidden first, so cells beyond the new goods count
            // stay inactive. For example, 9 pooled cells and 7 goods leave 2 cells hidden.
            foreach (UIRegularIAPCell iap in _iaps)
            {
                iap.Unlisten();
                iap.gameObject.SetActive(false);
            }

            // On the first call this runs before any IAP cell exists, so the video cell becomes
            // the container's first child.
            CreateVideoCell();

            for (int i = 0; i < goodList.Count; i++)
            {
                // Cells are created on demand: with 5 pooled cells and 8 goods, indices 5 to 7
                // create new cells.
                if (_iaps.Count <= i)
                {
                    CreateIap(goodList[i]);
                }
                // Matches each good to its IAPItem by Uid; if several items share a Uid, the first
                // match wins.
                IAPItem itemData = iapItemList.Find(item => item.Uid == goodList[i].Uid);
                InitIap(_iaps[i], itemData, goodList[i]);
                _iaps[i].SetSpecial(false, SpecialOffer.OfferType.None);
            }

            // Indices 3 and 6 are marked after the loop, so goodList needs at least seven entries.
            _iaps[3].SetSpecial(true, SpecialOffer.OfferType.BestSeller);
            _iaps[6].SetSpecial(true, SpecialOffer.OfferType.BestCost);
        }

        private void OnBuyButton(Goods good)
        {
            if (_onBuy != null)
            {
                _onBuy(good);
            }
        }

        private void CreateIap(Goods good)
        {
            // Instantiating through the DiContainer injects the cell's dependencies. SetParent
            // with false keeps the prefab's local layout instead of its world position.
            var loader = _container.InstantiatePrefab(_iapPrefab).GetComponent<UIRegularIAPCell>();
            loader.transform.SetParent(_iapContainer, false);
            _iaps.Add(loader);
        }

        private void InitIap(UIRegularIAPCell cell, IAPItem item, Goods good)
        {
            cell.gameObject.SetActive(true);
            // The amount comes from the good's first reward. A discount of 0 leaves the badge
            // empty, while 20 gives "20% " followed by the localized Bank.Iap.Free text.
            cell.Set(
                _localization.Get(item.name_lang_key),
                item.Icon_id,
                good.Reward[0].Amount.ToString(),
                _marketController.Price(good),
                item.discount == 0 ? string.Empty : (item.discount + "% " + _localization.Get("Bank.Iap.Free")));
            // The good is bound as the argument, so a click hands that good to OnBuyButton.
            cell.Listen(OnBuyButton, good);
        }

        private void CreateVideoCell()
        {
            if (VideoCell == null)
            {
                var loader = _container.InstantiatePrefab(_videoPrefab).GetComponent<UIVideoCell>();
                VideoCell = loader;
                VideoCell.transform.SetParent(_iapContainer, false);
            }
            VideoCell.gameObject.SetActive(true);
            VideoCell.Listen(OnVideoClick, 1);
        }

        private void OnVideoClick()
        {
            if (_onVideo != null)
            {
                _onVideo();
            }
        }
    }
}

/*
 * Fills the special-offer window with the price, the coin text and one slot per item image; each
 * filled slot shows an icon, an upper-case localized name and an amount, and slots beyond the item
 * count are hidden. Only one buy button is shown. It is chosen once at random, persisted, and
 * reported to analytics on every fill, while Listen wires all buy buttons to the same purchase
 * action.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Adrvertise;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UISpecialOffer : AbstractWindowPrefab, IPopUp
    {
        [SerializeField] private Text _realMoneyCost;
        
        [Header("То что даем")]
        [SerializeField] private Text _moneyInOffer;
        [SerializeField] private Image[] _itemImages;
        [SerializeField] private Text[] _itemTexts;
        [SerializeField] private Text[] _amountTexts;

        [Header("Кнопки")]
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton[] _buyButton;

        [Inject] private LocalizationManager _localization;
        [Inject] private IDataService _dataService;
        [Inject] private AnalyticsRaft _analyticsRaft;

        private const string AB_TEST_SAVEKEY = "abtest.button.specialoffer";

        public void SetData(string realMoney, string moneyForGive, List<Item> items, List<int> amount)
        {
            _realMoneyCost.text = realMoney;
            _moneyInOffer.text = moneyForGive;

            // Slots map index by index onto items and amount, so both lists must be aligned.
            // Example: 4 image slots and 2 items fill slots 0 and 1 and hide slots 2 and 3.
            for (int i = 0; i < _itemImages.Length; i++)
            {
                if (i < items.Count)
                {
                    UISupport.SetSprite(_itemImages[i], items[i].Icon);
                    _itemTexts[i].text = _localization.Get(items[i].Uid.Uid, "Name").ToUpper();
                    _amountTexts[i].text = amount[i].ToString();
                }
                else
                {
                    _itemImages[i].gameObject.SetActive(false);
                }
            }

            CheckPositionForBuyButton();
        }

        private void CheckPositionForBuyButton()
        {
            int index = 0;
            // Reusing the saved index keeps the same button placement across sessions.
            if (_dataService.Has(AB_TEST_SAVEKEY))
            {
                index = _dataService.GetInt(AB_TEST_SAVEKEY);
            }
            else
            {
                // Integer Range excludes the maximum, so with 3 buttons the index is 0, 1 or 2.
                index = UnityEngine.Random.Range(0, _buyButton.Length);
                _dataService.SetInt(AB_TEST_SAVEKEY, index);
            }
            _analyticsRaft.PlaceButtonSpecialOffer(index);

            for (int i = 0; i < _buyButton.Length; i++)
            {
                _buyButton[i].gameObject.SetActive(i == index);
            }
        }

        public void Listen(Action onBuy, Action onClose)
        {
            _closeButton.Listen(onClose);

            // Hidden buttons are wired too, so whichever one is active calls onBuy.
            for (int i = 0; i < _buyButton.Length; i++)
            {
                _buyButton[i].Listen(onBuy);
            }
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();

            for (int i = 0; i < _buyButton.Length; i++)
            {
                _buyButton[i].Unlisten();
            }
        }
    }
}

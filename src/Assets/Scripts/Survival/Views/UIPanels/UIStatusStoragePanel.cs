/*
 * Panel for a storage station. It shows the station's name and description, a before/after
 * comparison of power-ups, the ingredients needed for the next upgrade, and a status line with an
 * optional video button. Both description panels get the same content. ShowPowerUps and
 * HidePowerUps only choose which of the two is visible. ShowPanel and HidePanel switch between the
 * upgrade ingredients and the max-level text.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;

namespace Survival.Views.UIPanels
{
    public class UIStatusStoragePanel : AbstractPanel
    {
        [SerializeField] private Text _name;

        [SerializeField] private DescriptionPanel _description1;
        [SerializeField] private DescriptionPanel _description2;

        [SerializeField] private UIUpgradableResultSlot[] _slots;

        [SerializeField] private UISimpleButton _upgrade;

        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private Text _maxLevel;

        [SerializeField] private GameObject _upgradePanel;
        
        [Header("Инфо-панелька")]
        [SerializeField] private Text _statusText;
        [SerializeField] private Image _statusImage;
        [SerializeField] private Text _statusValue;
        [SerializeField] private UISimpleButton _statusVideo;

        /// <summary>
        /// onUpgrade is bound to the upgrade button and onVideoHealth to the video button on the
        /// status line.
        /// </summary>
        public void Listen(Action onUpgrade, Action onVideoHealth)
        {
            _upgrade.Listen(onUpgrade);
            _statusVideo.Listen(onVideoHealth);
        }

        public override void Unlisten()
        {
            _upgrade.Unlisten();
            _statusVideo.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Both description panels are filled with the same data, so the power-up toggles below can
        /// swap them without filling them again.
        /// </summary>
        public void Show(string name, string level, string description, string icon)
        {
            _name.text = name;
            _description1.Set(level, icon, description);
            _description2.Set(level, icon, description);
        }

        /// <summary>
        /// Shows the power-up comparison next to the first description panel. The second Initialize
        /// call passes the same text as both the before and the after text.
        /// </summary>
        public void ShowPowerUps(int level, string bonusBefore, string bonusAfter, string icon, string text, bool forVideo)
        {
            _powerUps.Activate();
            _powerUps.Initialize(bonusBefore, bonusAfter, level);
            _powerUps.Initialize(icon, forVideo, text, text);
            _description1.Activate();
            _description2.Deactivate();
        }

        public void HidePowerUps()
        {
            _powerUps.Deactivate();
            _description1.Deactivate();
            _description2.Activate();
        }

        /// <summary>
        /// Fills the ingredient slots and shows the upgrade area, hiding the max-level label.
        /// </summary>
        public void ShowPanel(Ingredient[] ingredients, StackContainer container)
        {
            SetPanel(ingredients, container);
            _maxLevel.Deactivate();
            _upgradePanel.SetActive(true);
        }

        /// <summary>
        /// Used at the maximum level: the max-level label replaces the upgrade area.
        /// </summary>
        public void HidePanel()
        {
            _maxLevel.Activate();
            _upgradePanel.SetActive(false);
        }

        /// <summary>
        /// isVideoButton decides whether the video button on the status line is shown at all.
        /// </summary>
        public void SetStatusInfo(string value, string icon, string status, bool isVideoButton)
        {
            UISupport.SetSprite(_statusImage, icon);
            _statusValue.text = value;
            _statusText.text = status;
            _statusVideo.gameObject.SetActive(isVideoButton);
        }

        /// <summary>
        /// First hides every slot, so slots left over from a longer earlier list do not stay on
        /// screen. Then it fills one slot per ingredient. ingredients must not be null, and it may
        /// hold no more entries than _slots, or the indexing throws. isEnough compares the
        /// container's count with the amount needed: 3 in the container against 5 needed gives
        /// false.
        /// </summary>
        private void SetPanel(Ingredient[] ingredients, StackContainer container)
        {
            var count = _slots.Length;
            for (var i = 0; i < count; i++)
            {
                _slots[i].Deactivate();
            }

            count = ingredients.Length;
            for (var i = 0; i < count; i++)
            {
                _slots[i].Activate();

                var isEnough = container.Count(ingredients[i].Thing) >= ingredients[i].Amount;
                var amount = ingredients[i].Amount;
                _slots[i].Set(ingredients[i].Item, amount, isEnough);
            }
        }
    }
}

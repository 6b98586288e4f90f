/*
 * Popup view for sailing to an island. It shows the water, food and time cost, a header, the
 * island picture and the trophy preview slots. A manager fills it through SetCost, SetHeader,
 * SetIcon and SetTrophies, and the view only formats those values into texts and images. The extra
 * battery slot appears only when no trophy is a battery and not every slot is the unknown
 * placeholder.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Components;
using Acme.Localization.Controllers;
using Acme.Utils;
using DG.Tweening;
using Other.UISupport;
using Plugins.Extensions.Acme.Utils;
using Survival.Controllers;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class SwimToIslandWindow : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;
        [SerializeField] private Text _time;
        [SerializeField] private Text _water;
        [SerializeField] private Text _food;
        [SerializeField] private Image _icon;
        [Header("Кнопки")] [SerializeField] private GameObject _buttonSwim;
        [SerializeField] private UIUpgradableResultSlot[] _trophies;
        [SerializeField] private UIUpgradableResultSlot _alwaysBattery;
        [Inject] private LocalizationManager _localization;
        [Inject] private GameTimer _gameTimer;
        private int _timerId;
        
        public void SetCost(IslandRequiredModel.CostModel cost)
        {
            _water.text = cost.Water.ToString();
            _food.text = cost.Food.ToString();
                
            SetTime(cost.Time);
         
        }
        

        /// <summary>
        /// The seconds are split into hours, minutes and seconds. For example, 3725 becomes 1 h, 2
        /// min and 5 s, shown as "01:02:05". The d2 format is a minimum width, so 100 hours or more
        /// shows three digits.
        /// </summary>
        private void SetTime(int second)
        {
            int hour = second / 3600;
            int minute = (second % 3600) / 60;
            int s = second % 60;
            _time.text = $"{hour:d2}:{minute:d2}:{s:d2}";
        }

        public void SetIcon(string sprite)
        {
            UISupport.SetSprite(_icon,sprite);
        }
        
        public void SetHeader(string text)
        {
            _description.text = text.ToUpper();
        }

        /// <summary>
        /// All three arrays are read by trophy slot index, so each needs at least as many entries
        /// as _trophies. Each icon must be non-null because Equals is called on it. An empty slot
        /// array returns before the battery slot is touched.
        /// </summary>
        public void SetTrophies(string[] icons, string[] backgrounds, Item[] items)
        {
            if (_trophies.Length == 0) return;
            
            bool isHasBattery = false;
            int nothing = 0;
            for (int i = 0; i < _trophies.Length; i++)
            {
                _trophies[i].Set(items[i],0,true,false);
                _trophies[i].IconsSet(icons[i],backgrounds[i]);
                if (icons[i].Equals("battery")) isHasBattery = true;

                // Counts slots that show the unknown-cell placeholder instead of a real trophy.
                if (icons[i].Equals("unknown_cell_02")) nothing++;

            }

            // With four slots: one "battery" icon hides the extra slot, and four placeholders also
            // hide it. Any other mix shows it with the battery icon on the gray background.
            if (isHasBattery || nothing == _trophies.Length)
            {
                _alwaysBattery.gameObject.SetActive(false);
            }
            else
            {
                _alwaysBattery.gameObject.SetActive(true);
                _alwaysBattery.IconsSet("battery", "gray-icons");
            }

        }
    }
}

/*
 * Container panel that owns every item sub-panel and shows one at a time. Init activates the
 * container, resolves the item's localized upper-case name and its background from the uid, picks
 * a sub-panel by description type, fills it and returns it so the caller can tie the object to it.
 * Hide closes the active sub-panel, deactivates the container and runs the container's hide
 * callback. Refresh does the same.
 */
using Acme.Localization.Controllers;
using Containers;
using Containers.Models;
using UnityEngine;
using Zenject;
using InteractableDescription.Enums;
using Things.Models;
using UnityEngine.UI;
using System;
using Survival.Models;
using Acme.Helpers;

namespace InteractableDescription.Views
{
    public class ItemDescriptionView : BaseDescription
    {
        [Inject(Id = "belt")]
        private IStorage _beltStorage;
        [Inject] LocalizationManager _localization;
        [SerializeField]
        private ItemDescription _itemDescription;
        
        [SerializeField] 
        private FoodDescription _foodDescription;
        
        [SerializeField] 
        private ToolsDescription _toolsDescription;
        
        [SerializeField] 
        private ToolsDescriptionBroken _toolsDescriptionBroken;
        
        [SerializeField]
        private StationDescription _stationDescription;
        
        [SerializeField]
        private StationDescriptionConstruct _stationDescriptionConstruct;
        
        [SerializeField]
        private ItemFindDescription _itemFindDescription;
      
        public override DescriptionType Type => DescriptionType.Item;

        [Inject] private DiContainer _di;

        [Inject] Things.Models.Items _items;
        
        private Action _onHide;
        private BaseDescription _currentActive;

        /// <summary>
        /// The sub-panels are serialized references, so their [Inject] fields, such as
        /// SelectionManager, are filled here.
        /// </summary>
        protected override void LateStart()
        {
            _di.Inject(_itemDescription);
            _di.Inject(_foodDescription);
            _di.Inject(_toolsDescription);
            _di.Inject(_toolsDescriptionBroken);
            _di.Inject(_stationDescription);
            _di.Inject(_stationDescriptionConstruct);
            _di.Inject(_itemFindDescription);
        }

        /// <summary>
        /// ItemDescriptionManager calls this on a selection change, and it closes the panel instead
        /// of redrawing it.
        /// </summary>
        public void Refresh()
        {
            Hide();
        }
               
        public BaseDescription Init(ItemDescriptionType type, string uid, string icon,RectTransform target,Action onHide = null,bool moveable = false)
        {
            // Replaced on each call. Both managers call Init without a callback, which leaves it
            // null.
            _onHide = onHide;
            Active();
            // The name lookup and the items lookup run for every type, so uid is expected to exist
            // in both localization and the items database.
            var baseName = _localization.Get(uid,"Name").ToUpper();
            var background = _items.Get(uid).BackgroundIcon;
        
            switch (type)
            {
                case ItemDescriptionType.Item:
                    _currentActive = _itemDescription;
                    
                    var description = _localization.Get(uid,"Description");
                    var description2 = _localization.Get(uid,"Description2");
                    
                    // Falls back to the name when localization returns its missing-text marker, so
                    // an item without Description2 shows its name twice.
                    description2 = description2 == "No Translations" ? baseName : description2;
                    
                    _itemDescription.Init(baseName, description,description2,icon,background, target);
                    break;
                
                case ItemDescriptionType.ItemFind:
                    _currentActive = _itemFindDescription;
                    
                    description = _localization.Get(uid,"Description");

                    _itemFindDescription.Init(baseName,description,icon,background,target);
                    break;
                
                case ItemDescriptionType.Food:
                    _currentActive = _foodDescription;
                    // The food panel takes no background and reads its stats from the selection
                    // itself.
                    _foodDescription.Init(baseName,  _localization.Get(uid,"Description"),icon,target);
                    break;
                
                case ItemDescriptionType.Station:
                    // Stations reuse the general panel, and their second line comes from one
                    // shared localized key rather than a per-item key.
                    _currentActive = _itemDescription;
                    var text = _localization.Get(uid, "Description");
                    var text2 = _localization.Get("Interface.Station.Available");
                    _itemDescription.Init(baseName,text , text2,icon, background, target);
                    break;
                case ItemDescriptionType.Tools:
                    _currentActive = _itemDescription;
                    var text3 = _localization.Get(uid, "Description");
                    var text4 = baseName;
                    // These two uids cannot be dropped, so their panel shows Ok instead of Remove.
                    var isCanDrop = uid != "Hook" && uid != "MetalHook";
                    _itemDescription.Init(baseName,  text3, text4,icon, background, target, isCanDrop);
                    break;
                
                default:
                    // Any other value throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            
            return _currentActive;
        }

        /// <summary>
        /// Only turns the container on and does not call the base behaviour.
        /// </summary>
        protected override void Active()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            // Unity's bool test also skips a destroyed sub-panel, and clearing the field keeps a
            // second Hide from hiding it again.
            if (_currentActive)
            {
                _currentActive.Hide();
                _currentActive = null;
            }
            
            gameObject.SetActive(false);
            // Runs last, after the sub-panel and the container are hidden.
            _onHide?.Invoke();
        }
    }
}

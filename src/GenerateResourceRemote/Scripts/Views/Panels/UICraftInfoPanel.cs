/*
 * Shows details for a selected craft recipe: its icon, caption, description, required-resource
 * widgets and a craft button that toggles with a level lock or an inventory button. Listen stores
 * the callbacks, and OnCraft calls the craft callback. On success, OnCraft plays a "created"
 * animation and calls the refresh callback when it ends. _isAnim, which the coroutine sets, keeps
 * SetInfo from overwriting the "+1 item" label while that animation plays. Awake has to build the
 * widget-to-description map before SetInfo can use it.
 */
using System;
using System.Collections;
using Acme.Helpers;
using Acme.Localization.Controllers;
using DG.Tweening;
using InteractableDescription.Views;
using Other.UISupport;
using Survival.Widgets.Craft;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    public class UICraftInfoPanel : Acme.Gui.Abstractions.AbstractPanel
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _caption;
        [SerializeField] private Text _description;
        [SerializeField] private UICraftResource[] _resources;
        [SerializeField] private UICraftButton _craftButton;
        [SerializeField] private InteractableInterface.StandartView.InteractableComponent _interactable;
        [SerializeField] private GameObject _levelPanel;
        [SerializeField] private Text _level;
        [SerializeField] private Animator _createdAnim;
        [SerializeField] private Text _created;
        [SerializeField] private Text _toolExistLabel;
        [SerializeField] private UISimpleButton _inventoryButton;
        [Inject] private Items _db;
        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;
        
        private Func<bool> _onCraft;
        private Action _onRefresh;
        private Action _onCraftStart;
        private bool _isAnim;
        
        /// <summary>
        /// The map is filled once in Awake. SetInfo reaches each widget's tooltip description
        /// through it instead of calling GetComponent every time.
        /// </summary>
        protected System.Collections.Generic.Dictionary<UICraftResource, ItemObjectFindDescription> _descriptions = new System.Collections.Generic.Dictionary<UICraftResource, ItemObjectFindDescription>();

        private void Awake()
        {
            foreach (var item in _resources)
            {
                _descriptions[item] = item.gameObject.GetComponent<ItemObjectFindDescription>();
            }
        }
       
        public void Listen(Action onCraftStart, Func<bool> onCraft, Action onInventory, Action onRefresh)
        {
            _onCraftStart = onCraftStart;
            _onCraft = onCraft;
            _craftButton.Listen(_onCraftStart, OnCraft);
            _inventoryButton.Listen(onInventory);
            _onRefresh = onRefresh;
        }

        /// <summary>
        /// Listen must have run first, because this invokes _onRefresh without a null check.
        /// </summary>
        public override void Unlisten()
        {
            _craftButton.Unlisten();
            _inventoryButton.Unlisten();
            
            _onCraft = null;
            _onRefresh();
            _onRefresh = null;

            _isAnim = false;
        }

        public void SetLabel(bool cond)
        {
            _toolExistLabel.gameObject.SetActive(cond);
        }
        
        private void OnCraft()
        {
            // Presses are ignored while the button's own animation plays. They are also ignored
            // when the craft callback returns false, so no animation or refresh follows a failed
            // craft.
            if (_craftButton.Playing) return;
            if (!_onCraft()) return;
            
            _createdAnim.SetTrigger("Action");
            // Unity cannot start a coroutine on an inactive object. When the panel is hidden, the
            // refresh after the animation is skipped.
            if (gameObject.activeSelf)
            {
                StartCoroutine(WaitForEndOfAnim());
            }
        }

        private IEnumerator WaitForEndOfAnim()
        {
            _isAnim = true;
            // The wait lasts for the length of the animator's current state on layer 0. The
            // refresh fires after it.
            yield return new WaitForSeconds(_createdAnim.GetCurrentAnimatorStateInfo(0).length);
            _isAnim = false;
            _onRefresh.Invoke();
        }

        public void SetLevel(int level)
        {
            _craftButton.Deactivate();
            _levelPanel.Activate();
            _inventoryButton.Deactivate();
            
            // The localized string is a format template, and the required level fills its
            // placeholder.
            _level.text = string.Format(_localization.Get("Crafting", "Level"), level);
        }

        public void SetInventoryButton()
        {
            _craftButton.Deactivate();
            _levelPanel.Deactivate();
            _inventoryButton.Activate();
        }

        /// <summary>
        /// The level panel and inventory button are hidden in every case. The craft button and the
        /// interactable component end up enabled only when active is true.
        /// </summary>
        public void SetCraft(bool active)
        {
            _craftButton.Activate();
            _levelPanel.Deactivate();
            _inventoryButton.Deactivate();
            
            if (active)
            {
                _craftButton.Activate();
            }
            else
            {
                _craftButton.Deactivate();
            }
            _interactable.enabled = active;
        }
        
        public void SetInfo(string header, string description, string icon, Icon[] resources)
        {
            // While the created animation plays, the label keeps the name of the item just
            // crafted.
            if (!_isAnim)
            {
                SetCreated("+1 " + header);
            }
            _caption.text = header;
            _description.text = description;
            _icon.SetSprite(icon);

            // i moves only for non-null widgets, so recipe entries fill the non-null widgets in
            // order. Example: three widgets and resources [A, null, B] give widget 0 A, widget 1
            // empty and widget 2 B. resources needs at least as many entries as there are non-null
            // widgets.
            var i = 0;
            for (var j = 0; j < _resources.Length; j++)
            {
                if (_resources[j] != null)
                {
                    var r = resources[i];
                    if (r != null)
                    {
                        // Require and Total are passed to the widget as the needed amount and the
                        // amount the player has.
                        _resources[j].Set(r.Sprite, r.Background, r.Require, r.Total);
                        _descriptions[_resources[j]].SetItem(r.Name, r.Sprite);
                    }
                    else
                    {
                        _resources[j].ShowEmpty();
                        _descriptions[_resources[j]].SetItem(null);
                    }
                    i++;
                }
                else
                {
                    _resources[j].ShowEmpty();
                    _descriptions[_resources[j]].SetItem(null);
                }
            }
        }

        public void SetCreated(string text)
        {
            _created.text = text;
        }

        public void Deselect()
        {
            _icon.enabled = false;
            _caption.text = string.Empty;
            _description.text = string.Empty;
            foreach (var item in _resources)
            {
                item.ShowEmpty();
            }
        }

        /// <summary>
        /// A plain data holder for one resource row, which SetInfo reads.
        /// </summary>
        public class Icon
        {
            public string Sprite;
            public string Background;
            public string Name;
            public int Total;
            public int Require;
        }
    }
}

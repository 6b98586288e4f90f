/*
 * Info window for the backpack. It shows the level, the slot text and the cost of extending it.
 * InventoryFull switches the buttons between extend/cancel and a single OK.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIBackpackInfoPanel : AbstractWindowPrefab 
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _extend;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _ok;
        
        [SerializeField] private Text _backpackLevel;
        [SerializeField] private Text _slots;
        [SerializeField] private Text _cost;

        public void Listen(System.Action onClose, System.Action onExtend, System.Action onCancel, System.Action onOk)
        {
            _close.Listen(onClose);
            _extend.Listen(onExtend);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            // Moving the window to the last sibling draws it above its siblings.
            transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _extend.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }

        /// <summary>
        /// The cost is printed as a plain integer. The level and slot texts are shown as given.
        /// </summary>
        public void SetText(string levels, string slots, int cost)
        {
            _backpackLevel.text = levels;
            _slots.text = slots;
            _cost.text = cost.ToString();
        }

        /// <summary>
        /// When the inventory is full, only OK is shown; otherwise extend and cancel are shown and
        /// OK is hidden.
        /// </summary>
        public void InventoryFull(bool isFull)
        {
            _ok.gameObject.SetActive(isFull);
            _cancel.gameObject.SetActive(!isFull);
            _extend.gameObject.SetActive(!isFull);
        }
    }
}

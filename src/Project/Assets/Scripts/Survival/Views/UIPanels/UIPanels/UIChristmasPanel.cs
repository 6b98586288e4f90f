/*
 * A station panel with two views. The make-gifts view opens through the base craft window; the
 * take-gifts view shows a free cell, a video cell and a dublon amount. Listen wires the base
 * callbacks, the take-and-close button, each video button with its own index, and the two cells as
 * indices 0 and 1 of the given storage; Unlisten releases them all before calling the base.
 * ContainerRegister adds an "Output" container after the base registrations.
 */
using System;
using Acme.Helpers;
using Containers.Controllers;
using Containers.Models;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels {
    public class UIChristmasPanel : UIStationAbstractPanel {
        [Header("----- Station Component -----")]
        [SerializeField]
        private GameObject _makeGiftsPanel;

        [SerializeField]
        private GameObject _takeGiftsPanel;

        [Header("----- Cells Setting -----")]
        [SerializeField]
        private UIDragItemCell _freeGift;

        [SerializeField]
        private UIDragItemCell _videoGift;

        [Header("----- Other Setting ------")]
        [SerializeField]
        private UISimpleButton _takeGiftsAndClose;

        [SerializeField]
        private UISimpleButton[] _videoButtons;

        [SerializeField]
        private Text _dublonsCount;

        [Inject]
        private DiContainer _container;

        public void Listen( string headerLable, Action onCollect,  Action onTakeGiftsAndClose, Action<int> onOpenCell, UIDragItem dragItem, Containers.IStorage storage ) {
            // The base Listen gets null as its last argument.
            Listen( headerLable, onCollect, dragItem, null );
            _takeGiftsAndClose.Listen( onTakeGiftsAndClose );
            SetButtonsEnable( onOpenCell );
            _freeGift.Listen(0, null, null, dragItem, storage);
            _videoGift.Listen(1, null, null, dragItem, storage);

        }

        /// <summary>
        /// Each button's alpha and scale are reset and it is made active again, so a faded or
        /// hidden button is restored on every Listen.
        /// </summary>
        private void SetButtonsEnable( Action<int> onOpenCell ) {
            int i = 0;
            foreach ( var button in _videoButtons ) {
                // Copying i gives each lambda its own index; capturing i directly would make every
                // button report the final count.
                int index = i;
                button.GetComponent<CanvasGroup>().alpha = 1;
                button.transform.localScale              = new Vector3(1f, 1f, 1f);
                button.Listen( () => onOpenCell.Invoke( index ) );
                button.Activate();
                ++i;
            }
        }

        public override void ContainerRegister() {
            base.ContainerRegister();
            // The "Output" key gets an empty container built with null arguments.
            _containers.Add( "Output", new Container( null, null ) );
        }

        public override void Unlisten() {
            _takeGiftsAndClose.Unlisten();
            foreach ( var button in _videoButtons ) {
                button.Unlisten();
            }

            _freeGift.Unlisten();
            _videoGift.Unlisten();
            base.Unlisten();
        }

        public override void OpenCraftWindow( StationRecipe reciept ) {
            _makeGiftsPanel.SetActive( true );
            _takeGiftsPanel.SetActive( false );
            base.OpenCraftWindow( reciept );
        }

        /// <summary>
        /// cells needs at least two entries; [0] fills the free cell and [1] fills the video cell,
        /// matching the indices given in Listen.
        /// </summary>
        public void OpenTakeGiftsWindow( Cell[] cells, int amount ) {
            _makeGiftsPanel.SetActive( false );
            _takeGiftsPanel.SetActive( true );
            _freeGift.Set( cells[0] );
            _videoGift.Set( cells[1] );
            _dublonsCount.text = amount.ToString();
        }

        /// <summary>
        /// Reads the button's own activeSelf, not whether its parents are active.
        /// </summary>
        public bool IsVideoButtonEnable( int index ) {
            return _videoButtons[index].gameObject.activeSelf;
        }
    }
}

/*
 * A box-opening window that toggles between free, video and coin open buttons and lists the prizes
 * as slot instances created from a prefab. ListenWindow and UnlistenWindow bind and release the
 * close and open buttons. AddPrizeForShow, RemovePrize and ClearPrizes keep the _prizes list in
 * step with the slot objects under _layout.
 */
using Acme.Gui.Abstractions;
using Things.Models;
using UnityEngine;
using Button = global::Survival.Widgets.UI.Button.UISimpleButton;

namespace Survival.Views.UIView
{
	public class UIMainBoxOpenView : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        [SerializeField] private Button[] _close;
        [Header("Кнопка открыть")]
        [SerializeField] private Button _open;
        [SerializeField] private GameObject _forVideo;
        [SerializeField] private GameObject _forCoins;
        [SerializeField] private GameObject _forFree;
        [SerializeField] private global::UnityEngine.UI.Text _textVideoShow;
        [SerializeField] private global::UnityEngine.UI.Text _cost;
        
        [Header("Ячейки")]
        [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField] private Transform _layout;
        #endregion
        #region PUBLIC API

        public void ListenWindow(System.Action onClose, System.Action onOpen)
        {
            foreach (var close in _close)
            {
                close.Listen(onClose);
            }
            _open.Listen(onOpen);
        }

        private int _framePause;
        
        public void ClearPrizes()
        {
            if (_prizes == null || _prizes.Count == 0)
                return;
            for (var i = 0; i < _prizes.Count; i++)
            {
                Destroy(_prizes[i].gameObject);
            }
            _prizes.Clear();
        }
        
        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            // A cost of -1 selects the free variant and hides the video, coin and video-text
            // elements.
            if (cost == -1)
            {
                _forFree.SetActive(true);
                _forVideo.SetActive(false);
                _forCoins.SetActive(false);
                _textVideoShow.gameObject.SetActive(false);

                return;
            }
            _forFree.SetActive(false);
            // Otherwise forCoins picks either the coin or the video variant. The cost text is
            // written in both cases.
            _forVideo.SetActive(!forCoins);
            _forCoins.SetActive(forCoins);
            _cost.text = cost.ToString();
            _textVideoShow.gameObject.SetActive(!forCoins);
        }

        public void ShowOpenButton(bool show){
            _open.gameObject.SetActive(show);
        }

        private System.Collections.Generic.List<UIUpgradableResultSlot> _prizes;
        public void AddPrizeForShow(Item item, int count)
        {
            // The list is created on the first prize. ClearPrizes returns early while it is still
            // null or empty.
            if (_prizes == null)
                _prizes = new System.Collections.Generic.List<UIUpgradableResultSlot>();
            
            var prize = Instantiate(_prefabItemSlot, _layout, false);
            // The sibling index equals the number of earlier prizes, so the third prize lands at
            // index 2, after earlier prizes and before any other children of the layout.
            prize.transform.SetSiblingIndex(_prizes.Count);
            prize.Set(item, count, true, true);
            _prizes.Add(prize);
        }

        /// <summary>
        /// Needs at least one earlier AddPrizeForShow and an index within the list.
        /// </summary>
        public void RemovePrize(int index){
            Destroy(_prizes[index].gameObject);
            _prizes.RemoveAt(index);
        }
        
        public void UnlistenWindow(){
            foreach (var close in _close)
            {
                close.Unlisten();
            }
            _open.Unlisten();
        }
        
        /// <summary>
        /// Empty, so the base Unlisten path releases nothing here; the buttons are released only by
        /// UnlistenWindow.
        /// </summary>
        public override void Unlisten(){
            
        }
        
        #endregion

    }
}

/*
 * Window that opens a box and shows the prizes inside. _cells are fixed placeholders. Each prize
 * hides the placeholder at its own position and inserts a new slot at that sibling index, and
 * ClearPrizes destroys those slots and shows the placeholders again. The open button is set up
 * either for a video or for a coin cost.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using DG.Tweening;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView 
{
   /// <summary>
   /// Buttons are bound and released through ListenWindow and UnlistenWindow; the Unlisten override
   /// is empty.
   /// </summary>
   public class UIArmyBoxOpenView : AbstractWindowPrefab, IPopUp
   {
      [SerializeField] private UISimpleButton[] _close;
      [Header("Кнопка открыть")]
      [SerializeField] private UISimpleButton _open;
      [SerializeField] private GameObject _forVideo;
      [SerializeField] private GameObject _forCoins;
      [SerializeField] private Text _textVideoShow;
      [SerializeField] private Text _cost;
      
      [Header("Ячейки")]
      [SerializeField] private Image[] _cells;
      [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
      [SerializeField] private Transform _layout;

      private int _framePause;

      private List<UIUpgradableResultSlot> _prizes;

      /// <summary>
      /// Every button in _close gets the same onClose.
      /// </summary>
      public void ListenWindow(Action onClose, Action onOpen)
      {
         foreach (var button in _close)
         {
            button.Listen(onClose);
         }
         
         _open.Listen(onOpen);
      }

      /// <summary>
      /// Destroys each prize slot and shows the placeholder at the same index again, then empties
      /// the list. Does nothing if no prizes were added.
      /// </summary>
      public void ClearPrizes()
      {
         if (_prizes == null || _prizes.Count == 0) return;
         
         for (var i = 0; i < _prizes.Count; i++)
         {
            Destroy(_prizes[i].gameObject);
            _cells[i].gameObject.SetActive(true);
         }

         _prizes.Clear();
      }

      /// <summary>
      /// forCoins switches the button between its video and coin variants. The cost text is set
      /// either way, and it defaults to 0.
      /// </summary>
      public void SetCoinsButton(bool forCoins, int cost = 0)
      {
         _forVideo.SetActive(!forCoins);
         _forCoins.SetActive(forCoins);
         _cost.text = cost.ToString();
         _textVideoShow.gameObject.SetActive(!forCoins);
      }

      public void ShowOpenButton(bool show)
      {
         _open.gameObject.SetActive(show);
      }
      
      /// <summary>
      /// The list is created on first use. The current count is the index of the next placeholder,
      /// so no more prizes can be added than there are _cells. For example, the third prize hides
      /// _cells[2] and takes sibling index 2.
      /// </summary>
      public void AddPrizeForShow(Item item, int count)
      {
         if (_prizes == null) _prizes = new List<UIUpgradableResultSlot>();

         _cells[_prizes.Count].gameObject.SetActive(false);

         var slot = Instantiate(_prefabItemSlot, _layout, false);
         slot.transform.SetSiblingIndex(_prizes.Count);
         slot.Set(item, count, true, true);

         _prizes.Add(slot);

         // Each new slot starts at five times its size and shrinks to normal size over one second.
         slot.gameObject.transform.localScale = new Vector3(5f, 5f, 5f);
         slot.gameObject.transform.DOScale(Vector3.one, 1f);
      }

      public void UnlistenWindow()
      {
         foreach (var button in _close)
         {
            button.Unlisten();
         }

         _open.Unlisten();
      }
      
      public override void Unlisten() {}
   }
}

/*
 * Sliding alert that shows a header, an attention line and a description. All of its close routes
 * lead to a single callback.
 */
using Survival.Widgets.UI.Button;
using UnityEngine.UI;
using UnityEngine;

namespace Survival.Views.UIView 
{
   public class UIAlertAttentionPopup : SlidingWindowPrefab
   {
      [SerializeField] private Text _header;
      [SerializeField] private Text _attention;
      [SerializeField] private Text _description;
      
      [SerializeField] private UISimpleButton _okButton;
      [SerializeField] private UISimpleButton _closeButton;

      /// <summary>
      /// The close button, the base window's own close hook and the OK button all call onClose, so
      /// the caller sees every way out as the same event.
      /// </summary>
      public void Listen(System.Action onClose)
      {
         _closeButton.Listen(onClose);
         ListenClose(onClose);
         _okButton.Listen(onClose);
      }

      /// <summary>
      /// Releases the two buttons that Listen bound.
      /// </summary>
      public override void Unlisten()
      {
         _closeButton.Unlisten();
         _okButton.Unlisten();
      }

      public void Refresh(string header, string attention, string description)
      {
         _header.text = header;
         _description.text = description;
         _attention.text = attention;
      }
   }
}

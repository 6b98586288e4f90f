/*
 * Sliding alert with a header and a description. The OK button, the close button and the base
 * close hook all lead to the same callback.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView 
{
   public class UIAlertPopup : SlidingWindowPrefab
   {
      [SerializeField] private Text _header;
      [SerializeField] private Text _description;
      
      [SerializeField] private UISimpleButton _okButton;
      [SerializeField] private UISimpleButton _closeButton;

      /// <summary>
      /// All three routes end in the same onClose.
      /// </summary>
      public void Listen(System.Action onClose)
      {
         _closeButton.Listen(onClose);
         ListenClose(onClose);
         _okButton.Listen(onClose);
      }

      public override void Unlisten()
      {
         _closeButton.Unlisten();
         _okButton.Unlisten();
      }

      /// <summary>
      /// The header is shown in upper case, so header must not be null.
      /// </summary>
      public void Refresh(string header, string description)
      {
         _header.text = header.ToUpper();
         _description.text = description;
      }
   }
}

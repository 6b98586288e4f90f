/*
 * Popup for changing the player's nickname. It checks each edit as it happens and reverts any
 * change that breaks the rules. Listen fills the field and stores the starting nick twice:
 * _prevNick tracks the last accepted text, and _mainPrevNick keeps the original. Accept passes on
 * whatever text the field holds when it is pressed.
 */
using System.Text.RegularExpressions;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView 
{
   public class ChangeNamePopup : AbstractWindowPrefab
   {
      [SerializeField] private UISimpleButton _close;
      [SerializeField] private UISimpleButton _accept;
      [SerializeField] private UISimpleButton _cancel;
      [SerializeField] private InputField _inputField;

      private string _prevNick;
      private string _mainPrevNick;

      /// <summary>
      /// The first pattern requires the text to start with a word character. The second requires
      /// the first character not to be a digit.
      /// </summary>
      private string _alphaNumeric = @"^[\w][\s\w-+]*$";
      private string _notNumber = @"^[\D]";
      
      public override void Unlisten()
      {
         _close.Unlisten();
         _accept.Unlisten();
         _cancel.Unlisten();
         _inputField.onValueChanged.RemoveAllListeners();
      }

      public void Listen(System.Action onClose, System.Action<string> onAccept, System.Action onCancel, string nick)
      {
         _close.Listen(onClose);
         _accept.Listen(() => onAccept.Invoke(_inputField.text));
         _cancel.Listen(onCancel);
         transform.SetAsLastSibling();
         _inputField.onValueChanged.AddListener(CheckName);
         _inputField.onEndEdit.AddListener(CheckNameEndEdit);
         // Limits input to 21 characters. Both stored nicks start as the incoming value.
         _inputField.characterLimit = 21;
         _inputField.text = nick;
         _prevNick = nick;
         _mainPrevNick = nick;
      }

      /// <summary>
      /// An empty field is allowed while editing and is stored as the last accepted text. A value
      /// that passes both patterns becomes the new fallback. Any other value restores the fallback
      /// and keeps focus in the field. For example, turning "Bob" into "1Bob" fails the digit rule,
      /// so the field goes back to "Bob".
      /// </summary>
      private void CheckName(string nick)
      {
         if (string.IsNullOrEmpty(nick))
         {
            _prevNick = string.Empty;
            return;
         }

         if (Regex.IsMatch(nick, _alphaNumeric) && Regex.IsMatch(nick, _notNumber))
         {
            _prevNick = nick;
            return;
         }

         _inputField.text = _prevNick;
         _inputField.ActivateInputField();
      }

      /// <summary>
      /// Leaving the field empty when editing ends brings back the nick that was given to Listen.
      /// </summary>
      private void CheckNameEndEdit(string nick)
      {
         if (string.IsNullOrEmpty(nick))
         {
            _inputField.text = _mainPrevNick;
         }
      }
   }
}

/*
 * Sliding popup that confirms a purchase. Set shows the item icon and the count, and Listen binds
 * the OK and close buttons.
 */
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
   public class PurchaseDonePopup : SlidingWindowPrefab
   {
      [SerializeField] private UISimpleButton _close;
      [SerializeField] private UISimpleButton _ok;

      [SerializeField] private Image _icon;
      [SerializeField] private Text _count;
      [SerializeField] private Text _freeCount;

      public void Listen(System.Action onOk, System.Action onClose)
      {
         _close.Listen(onClose);
         _ok.Listen(onOk);
      }

      /// <summary>
      /// Must release both buttons itself, because the base Unlisten in SlidingWindowPrefab throws.
      /// </summary>
      public override void Unlisten()
      {
         _close.Unlisten();
         _ok.Unlisten();
      }
      
      public void Set(string icon, int count)
      {
         UISupport.SetSprite(_icon, icon);
         _count.text = count.ToString();
      }
   }
}

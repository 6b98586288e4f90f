/*
 * Popup that offers to speed up a process either by watching a video or by paying in dublons. Set
 * fills the two labels, Listen binds the three buttons, and Unlisten releases them.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView 
{
   public class SpeedUpPopup : AbstractWindowPrefab
   {
      [SerializeField] private UISimpleButton _video;
      [SerializeField] private UISimpleButton _dublons;
      [SerializeField] private UISimpleButton _close;

      [SerializeField] private Text _videoSpeedUp;
      [SerializeField] private Text _dudlonsCost;

      /// <summary>
      /// The video label shows the caller's text as given. The dublon cost is printed as a plain
      /// integer.
      /// </summary>
      public void Set(string videoSpeedUp,int dublonsCost)
      {
         _videoSpeedUp.text = videoSpeedUp;
         _dudlonsCost.text = dublonsCost.ToString();
      }
      
      public void Listen(System.Action onVideo, System.Action onDublons, System.Action onClose)
      {
         _video.Listen(onVideo);
         _dublons.Listen(onDublons);
         _close.Listen(onClose);
      }

      /// <summary>
      /// Releases the three buttons that Listen bound.
      /// </summary>
      public override void Unlisten()
      {
         _video.Unlisten();
         _dublons.Unlisten();
         _close.Unlisten();
      }
   }
}

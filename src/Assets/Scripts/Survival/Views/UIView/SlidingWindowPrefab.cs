/*
 * Base class for popups that attach themselves to the current HUD before they appear. Show picks
 * the parent canvas first and then runs the normal show. Unlisten throws, so every subclass must
 * override it.
 */
using Acme.Gui;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Views.UIView 
{
   public class SlidingWindowPrefab : AbstractWindowPrefab
   {
      public override void Unlisten()
      {
         throw new System.Exception("Method Unlisten is not overriden!");
      }

      public override void Show(System.Action listen)
      {
         SetCurrentCanvas();
         base.Show(listen);
      }

      /// <summary>
      /// If both UIHudController and HudPanelView are in the scene, the window goes under
      /// UIHudController; otherwise it goes under UIHudInterface. Making it the last sibling draws
      /// it above the HUD's other children.
      /// </summary>
      private void SetCurrentCanvas()
      {
         var hud = FindObjectOfType<UIHudInterface>();
         var secHud = FindObjectOfType<UIHudController>();
         var hud7RF = FindObjectOfType<HudPanelView>();

         if (secHud != null && hud7RF != null)
         {
            transform.SetParent(secHud.transform);
         }
         else
         {
            transform.SetParent(hud.transform);
         }       
         transform.SetAsLastSibling();
      }
   }
}

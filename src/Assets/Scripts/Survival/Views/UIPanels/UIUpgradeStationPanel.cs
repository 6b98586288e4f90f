/*
 * Upgrade dialog for a station. It shows the name and description, an optional bonus list, a
 * before/after comparison of power-ups, and one slot per required ingredient, marked by whether
 * the given container holds enough of it. Back and upgrade are the only callbacks, and Unlisten
 * releases them before the base panel. Two description panels share the same content, and only the
 * power-up state decides which one is visible.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Survival.Windows.Panels.NewStations;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels 
{
   public class UIUpgradeStationPanel : AbstractPanel 
   {
      [SerializeField] private Text _name;
      [SerializeField] private DescriptionPanel _description1;
      [SerializeField] private DescriptionPanel _description2;
      
      [SerializeField] private UIUpgradableResultSlot[] _slots;

      [SerializeField] private UISimpleButton _back;
      [SerializeField] private UISimpleButton _upgrade;
      [SerializeField] private BonusesPanel _bonuses;
      
      [SerializeField] private PowerUpsStatusPanel _powerUps;

      public void Listen(Action onBack, Action onUpgrade)
      {
         _back.Listen(onBack);
         _upgrade.Listen(onUpgrade);
      }

      public override void Unlisten()
      {
         _back.Unlisten();
         _upgrade.Unlisten();
         base.Unlisten();
      }

      /// <summary>
      /// Fills the whole dialog in one call. A null bonuses array clears the bonus panel.
      /// </summary>
      public void Show(string name, string level, string description, string icon, Ingredient[] ingredients, StackContainer container, Bonus[] bonuses = null)
      {
         _name.text = name;
         _description1.Set(level, icon, description);
         _description2.Set(level, icon, description);
         SetBonuses(bonuses);
         SetPanel(ingredients, container);
      }
      
      private void SetBonuses(Bonus[] bonuses)
      {
         if (bonuses == null)
         {
            _bonuses.Reset();
         }
         else
         {
            _bonuses.SetBonuses(bonuses);
         }
      }

      public void HidePowerUps()
      {
         _powerUps.Deactivate();
         _description1.Deactivate();
         _description2.Activate();
      }
      
      /// <summary>
      /// Unlike the storage panel, this version always passes false as the second argument and
      /// takes separate before and after texts.
      /// </summary>
      public void ShowPowerUps(int level, string bonusBefore, string bonusAfter, string icon, string textBefore, string textAfter)
      {
         _powerUps.Activate();
         _powerUps.Initialize(bonusBefore, bonusAfter, level);
         _powerUps.Initialize(icon, false, textBefore, textAfter);
         _description1.Activate();
         _description2.Deactivate();
      }
      
      /// <summary>
      /// Hides every slot before filling them, so a shorter ingredient list leaves no stale slots.
      /// ingredients must be non-null and no longer than _slots. For example, if the container
      /// holds 5 and the ingredient needs 5, the slot is marked as enough.
      /// </summary>
      private void SetPanel(Ingredient[] ingredients, StackContainer container)
      {
         var count = _slots.Length;
         for (var i = 0; i < count; i++)
         {
            _slots[i].Deactivate();
         }

         count = ingredients.Length;
         for (var i = 0; i < count; i++)
         {
            _slots[i].Activate();

            var isEnough = container.Count(ingredients[i].Thing) >= ingredients[i].Amount;
            var amount = ingredients[i].Amount;
            _slots[i].Set(ingredients[i].Item, amount, isEnough);
         }
      }
   }
}

/*
 * Popup view for the need water or food window. Each setter fills the localized description and
 * button texts and returns the station uid for the manager to open: "RainCatcher" for water and
 * "FishNet" for food.
 */
using Acme.Localization.Components;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Islands.View.Windows.View
{
    public class NeedWaterFoodWindow : UIPopupWindow1Button
    {
        [SerializeField] private TextLocalization _description;
        [SerializeField] private TextLocalization _button;

        public string SetNeedWater()
        {
            string station = "RainCatcher";
            _description.Set("IslandWindow.Cost", "Water");
            _button.Set(station, "Name");
            return station;
        }

        public string SetNeedFood()
        {
            string station = "FishNet";
            _description.Set("IslandWindow.Cost", "Food");
            // Unlike water, the button text comes from the "IslandWindow.Cost" table rather than
            // the station's own "Name" entry.
            _button.Set("IslandWindow.Cost", "Net");
            return station;
        }
    }
}

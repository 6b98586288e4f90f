/*
 * View for the swim-to-anchor popup. It fills the header, description, food and water costs and
 * travel time, and hides the cost and time blocks when they have nothing to show.
 */
using Acme.Helpers;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GlobalMap.MapView.PopWindows.DefaultNamespace.Survival.Islands.View.Windows.View {
    public class AnchorSwimWindow : UIPopupWindow1Button {

        [SerializeField]
        private Text _description;
        
        [SerializeField]
        private Text _label;
        
        [SerializeField]
        private Text _time;
        
        [SerializeField]
        private Text _water;
        
        [SerializeField]
        private Text _food;

        [SerializeField] private GameObject _timeObjects;
        [SerializeField] private GameObject _costsObject;
        
        private int _timerId;

        public void SetCost(int food, int water) {
            _water.text = water.ToString();
            _food.text = food.ToString();
            // The cost block is hidden only when both food and water are zero.
            _costsObject.SetActive(!(food == 0 && water == 0));
        }

        public void SetTime(int second) {
            // Zero or negative time hides the time block.
            if (second <=0) {
                GameObjectHelpers.Deactivate(_timeObjects);
                return;
            }
            GameObjectHelpers.Activate(_timeObjects);
            // 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as "01:02:05".
            var hr = second / 3600;
            var min = (second % 3600) / 60;
            var sec = second % 60;
            _time.text = $"{hr:d2}:{min:d2}:{sec:d2}";
        }

        public void SetDescriptions(string textHeader, string textLabel) {
            // The header is upper-cased here, so callers pass it in normal case.
            _description.text = textHeader.ToUpper();
            _label.text = textLabel;
        }
    }
}

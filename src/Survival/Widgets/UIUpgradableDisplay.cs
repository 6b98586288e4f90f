/*
 * Shows an upgrade's level labels and progress bar, and switches between an enabled and a disabled
 * upgrade button. Each button forwards to the callback given to Listen.
 */
using System;
using Survival.Widgets.UI.Button;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIUpgradableDisplay : MonoBehaviour
    {
        [SerializeField] private Text _prevLevel;
        [SerializeField] private Text _nextLevel;
        [SerializeField] private Slider _progressBar;
        [SerializeField] private UISimpleButton _upgradeEnabled;
        [SerializeField] private UISimpleButton _upgradeDisabled;
        [SerializeField] private Text _maxLevel;

        public void Listen(Action onUpgradeEnabled, Action onUpgradeDisabled)
        {
            _upgradeEnabled.Listen(onUpgradeEnabled);
            _upgradeDisabled.Listen(onUpgradeDisabled);
        }

        public void Unlisten()
        {
            _upgradeEnabled.Unlisten();
            _upgradeDisabled.Unlisten();
        }

        /// <summary>
        /// Max level hides both buttons and shows the max label with a full bar. SetProgress hides
        /// the label again.
        /// </summary>
        public void SetMaxLevel()
        {
            _upgradeEnabled.Deactivate();
            _upgradeDisabled.Deactivate();
            _maxLevel.Activate();
            _progressBar.value = 1;
        }

        public void SetLevel(string prev, string next)
        {
            _prevLevel.text = prev;
            _nextLevel.text = next;
        }

        public void SetProgress(float normalized)
        {
            _maxLevel.Deactivate();
            
            // Below 1 the bar shows the value and only the disabled button is visible. At 1 or
            // above the bar is capped at 1 and only the enabled button is visible, so 0.4 shows
            // 0.4 and 1.3 shows a full bar.
            if (normalized < 1)
            {
                _progressBar.value = normalized;
                _upgradeDisabled.Activate();
                _upgradeEnabled.Deactivate();
            }
            else
            {
                _progressBar.value = 1;
                _upgradeDisabled.Deactivate();
                _upgradeEnabled.Activate();
            }
        }
    }
}

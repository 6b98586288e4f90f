/*
 * Drives the HUD status bar: the health bar with an animated loss strip, the thirst and hunger
 * readouts, the restore buttons, experience, level, process count and currency. Refresh takes a
 * PlayerStatus and updates health, the two statuses and the health-bonus button. Listen and
 * Unlisten wire and unwire the restore buttons. ListenButtonProcesses is guarded so that its
 * buttons are wired once. Awake must record the full health width before any SetHealth call.
 */
using System;
using System.Collections;
using System.Linq;
using Acme.Helpers;
using DG.Tweening;
using Other.UISupport;
using Survival.Models;
using Survival.Views.UIPanels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIHudStatusBar : Acme.Gui.Abstractions.AbstractPanel
    {
        [SerializeField] private Image _expirience;
        [SerializeField] private Text _level;
        
        [SerializeField] private UIExpiriencePanel _expiriencePanel;
        [SerializeField] private UIStatus[] _uiStatus;
        [SerializeField] private UISimpleButton _restoreHunger;
        [SerializeField] private UISimpleButton _restoreThirst;
        [SerializeField] private UISimpleButton[] _banks;
        [SerializeField] private Text _processes;
        [SerializeField] private UISimpleButton _processesButton;
        [SerializeField] private Text _dublons;

        [Header("Панель здоровья")] 
        [SerializeField] private GameObject _healthPanel; 
        [SerializeField] private Text _playerName;
        [SerializeField] private Text _healthText;
        [SerializeField] private RectTransform _health;
        [SerializeField] private RectTransform _healthAnimRect;
        [SerializeField] private Animator _healthAnim;
        [SerializeField] private UISimpleButton _healthBonus;
        [SerializeField] private Text _amountHealthBonus;
        
        /// <summary>
        /// Full width of the health bar, cached in Awake. Widths for lower health are scaled from
        /// it.
        /// </summary>
        private float _healthSize;
        private Coroutine _routine;
        private bool _onListen;
        
        private void Awake()
        {
            _healthSize = _health.sizeDelta.x;
            ShowStatus("Thirst");
            ShowStatus("Hunger");
        }

        public void ListenButtonProcesses(Action onShowProcesses, Action onBank)
        {
            // _onListen is never cleared, so calls after the first one, including those after
            // Unlisten, do nothing.
            if(_onListen) return;
            _processesButton.Listen(onShowProcesses);
            foreach (var item in _banks)
            {
                item.Listen(onBank);
            }            
            _onListen = true;
        }

        public void Refresh(PlayerStatus status)
        {
            SetHealth(status.Health.Value, status.Health.Maximum);
            SetStatus(status.Thirst);
            SetStatus(status.Hunger);
            
            ShowHealthBonus(status.Health.Value, status.Health.Maximum, status.Health.Regenerate);
        }
        
        private void SetHealth(int value, int max)
        {
            // Example: a 200-wide bar at 30/100 health gives 60.
            var size = (_healthSize * value) / max;
            
            // Only a drop plays the loss animation. Coroutines also need an object that is active
            // in the hierarchy.
            if (size < _health.sizeDelta.x && gameObject.activeInHierarchy)
            {
                // The loss strip covers the width just lost. Going from 100 to 60 makes it 40
                // wide.
                _healthAnimRect.sizeDelta = new Vector2(_prevSize - size, _healthAnimRect.sizeDelta.y);
                _routine = StartCoroutine(HealthDown());
            }

            _health.sizeDelta = new Vector2(size, _health.sizeDelta.y);
            _prevSize = size;
            _healthText.text = value + "/" + max;
        }

        public void ShowHealthBonus(int value, int max, int amountHealthBonus)
        {
            // The value goes into a float before dividing, which avoids integer division. The
            // button shows below 75 % health when a bonus is available, so 70/100 with 2 bonus
            // shows "+2".
            float size = value;
            size /= max;
            _healthBonus.gameObject.SetActive(size < 0.75f && amountHealthBonus > 0);
            _amountHealthBonus.text = "+" + amountHealthBonus;
        }
        
        public void ShowHealthPanel(bool cond)
        {
            _healthPanel.gameObject.SetActive(cond);
        }

        private void SetStatus(Status status)
        {
            // SingleOrDefault throws if two status widgets share a uid, so uids must be unique. A
            // status with no matching widget is skipped.
            var ui = _uiStatus.SingleOrDefault(f => f.Uid == status.Uid);
            if (ui != null) ui.SetValue($"{status.Value}/{status.Maximum}", status.CurrentColor());
        }
        
        private IEnumerator HealthDown()
        {
            _healthAnim.SetBool("Move", true);
            // The "Move" flag stays set for 6 seconds and is then cleared, unless Unlisten stops
            // the coroutine first.
            yield return new WaitForSeconds(6);
            _healthAnim.SetBool("Move", false);
            _routine = null;
        }
        
        private float _prevSize;

        public void Listen(Action<RestoringType, UISimpleButton> onButton)
        {
            // Each button passes its restoring type and itself, so one handler serves all three.
            _restoreHunger.Listen(() => { onButton.Invoke(RestoringType.Hunger, _restoreHunger); });
            _restoreThirst.Listen(() => { onButton.Invoke(RestoringType.Thirst, _restoreThirst); });
            _healthBonus.Listen(() => { onButton.Invoke(RestoringType.Health, _healthBonus); });
            
            _expiriencePanel.Listen();
        }
        
        public override void Unlisten()
        {
            _restoreHunger.Unlisten();
            _restoreThirst.Unlisten();
            
            // Stopping the coroutine and clearing "Move" keeps the loss animation from running on
            // after the panel is unwired.
            if(_routine != null) StopCoroutine(_routine);
            _healthAnim.SetBool("Move", false);
            
            _expiriencePanel.Unlisten();
            
            Debug.Log("[HealthBar] <color=red> Unlisten</color>");
        }

        public void HungerRestoringActive(bool active)
        {
            if (_restoreHunger.gameObject.activeInHierarchy != active)
            {
                _restoreHunger.gameObject.SetActive(active);
            }
        }
        
        public void ThirstRestoringActive(bool active)
        {
            if (_restoreThirst.gameObject.activeInHierarchy != active)
            {
                _restoreThirst.gameObject.SetActive(active);
            }
        }

        public void ThirstRestoringLocked()
        {
            // Passing true to DOKill completes any running shake on the parent first. The new
            // shake lasts 2 s, with strength 10, vibrato 10, randomness 90, no snapping and a
            // fade-out.
            _restoreThirst.transform.parent.DOKill(true);
            _restoreThirst.transform.parent.DOShakePosition(2,10, 10, 90, false, true);
        }
        
        public void HungerRestoringLocked()
        {
            _restoreHunger.transform.parent.DOKill(true);
            _restoreHunger.transform.parent.DOShakePosition(2,10, 10, 90, false, true);
        }

        public void ShowExpirience(string amount)
        {
            _expiriencePanel.Show(amount);
        }
        
        public void SetLevel(int level)
        {
            _level.text = level.ToString();
        }

        public void SetPlayerName(string name)
        {
            _playerName.text = name;
        }
        
        public void SetProgress(float value)
        {
            // Image fill amount, where 0 is empty and 1 is full.
            _expirience.fillAmount = value;
        }
        public void SetProcesses(int current, int max)
        {
            // A panel without a processes label ignores this call.
            if(_processes == null) return;
            
            _processes.text = current + "/" + max;
        }

        public void SetDublons(int count)
        {
            _dublons.text = count.ToString();
        }

        /// <summary>
        /// An unknown uid is ignored.
        /// </summary>
        public void ShowStatus(string uid)
        {
            var ui = _uiStatus.SingleOrDefault(f => f.Uid == uid);
            if(ui == null) return;
            ui.Show();
        }
        
        public void HideStatus(string uid)
        {
            var ui = _uiStatus.SingleOrDefault(f => f.Uid == uid);
            if(ui == null) return;
            ui.Hide();
        }
    }
}

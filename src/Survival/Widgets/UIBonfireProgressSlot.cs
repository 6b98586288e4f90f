/*
 * Displays one production slot: its state panels, buy, take and speed-up buttons, costs, an item
 * with a count, a countdown timer, a blink animation and a short-lived hint. Callers set each part
 * separately. SetCostBuy reads the closed panel's state, so SetState must come first.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using Survival.Views.Panels;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIBonfireProgressSlot : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _firstBuy;
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private UISimpleButton _speedUp;
        [SerializeField] private Text _buyCost;
        [SerializeField] private Text _speedUpCost;
        [SerializeField] private GameObject _dublonIcon;
        [SerializeField] private GameObject _closed;
        [SerializeField] private GameObject _empty;
        [SerializeField] private GameObject _progress;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private Text _buttonText;
        [SerializeField] private Text _timer;
        [SerializeField] private Text _hint;
        [SerializeField] private Image _hintIcon;
        [SerializeField] private Animator _animator;

        private readonly int _blink = Animator.StringToHash("Blink");

        public void Listen(Action onBuy, Action onTake, Action onSpeedUp, Action onFirstBuy)
        {
            _buy.Listen(onBuy);
            _take.Listen(onTake);
            _speedUp.Listen(onSpeedUp);
            _firstBuy.Listen(onFirstBuy);
        }

        public void Unlisten()
        {
            _buy.Unlisten();
            _take.Unlisten();
            _speedUp.Unlisten();
            _firstBuy.Unlisten();
        }

        public void SetState(int condition)
        {
            // The condition is compared with CellState as an int. Each panel shows only for its
            // own state, and a value outside 0 to 3 hides them all.
            _closed.SetActive(condition == (int)UIStationAbstractPanel.CellState.Closed);
            _empty.SetActive(condition == (int)UIStationAbstractPanel.CellState.Empty);
            _progress.SetActive(condition == (int)UIStationAbstractPanel.CellState.InProgress);
            // Speed-up is offered only while in progress, and take only when ready.
            _speedUp.gameObject.SetActive(condition == (int)UIStationAbstractPanel.CellState.InProgress);
            _take.gameObject.SetActive(condition == (int)UIStationAbstractPanel.CellState.Ready);
        }

        public void SetCostBuy(int cost, bool firstBuy)
        {
            _buyCost.text = cost.ToString();
            // Both buy buttons need the closed panel to be active. A firstBuy of true shows _buy,
            // and false shows _firstBuy.
            _buy.gameObject.SetActive(firstBuy && _closed.activeSelf);
            _firstBuy.gameObject.SetActive(!firstBuy && _closed.activeSelf);
        }

        public void SetCostSpeedup(int cost)
        {
            _speedUpCost.text = cost.ToString();
        }

        public void SetDublonIcon(bool state)
        {
            _dublonIcon.SetActive(state);
        }

        public void SetItem(Item item, string buttonText, int count)
        {
            _icon.enabled = true;
            _icon.SetSprite(item.Icon);
            _count.text = count.ToString();
            _buttonText.text = buttonText;
        }

        public void ResetItem()
        {
            _icon.enabled = false;
            _count.text = string.Empty;
            // The button text is left unchanged.
            _timer.text = string.Empty;
        }

        public void SetTimer(int seconds)
        {
            // Negative seconds are clamped to zero.
            var time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            // Minutes are total minutes and are not capped at 59, so 3725 seconds shows "62:05".
            _timer.text = $"{(int)time.TotalMinutes:00}:{time.Seconds:00}";
        }

        public void SetBlink(bool state)
        {
            _animator.SetBool(_blink, state);
        }

        public void ShowHint(string text, string icon)
        {
            _hint.text = text;
            _hintIcon.SetSprite(icon);
            _hint.gameObject.SetActive(true);
            // The hint hides itself after 1.5 seconds.
            DOVirtual.DelayedCall(1.5f, () => _hint.gameObject.SetActive(false));
        }
    }
}

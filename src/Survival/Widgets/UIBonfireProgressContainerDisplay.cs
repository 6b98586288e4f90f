/*
 * Forwards calls for a bonfire panel to an array of slots set in the inspector, either to all
 * slots or to one slot by index. An index outside the array throws.
 */
using System;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIBonfireProgressContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIBonfireProgressSlot[] _slots;

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            foreach (var slot in _slots)
            {
                slot.SetCostBuy(buyCost, firstBuy);
            }
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _slots[index].SetCostSpeedup(cost);
        }

        public void SetDublonIcon(bool cond)
        {
            foreach (var slot in _slots)
            {
                slot.SetDublonIcon(cond);
            }
        }

        public void SetSlot(int index, int condition)
        {
            _slots[index].SetState(condition);
        }

        /// <summary>
        /// Returns without doing anything when the item or the slot entry is null. The argument
        /// order changes here from count, text to text, count.
        /// </summary>
        public void SetItem(int index, Things.Models.Item sprite, int count, string buttonText)
        {
            if (sprite == null || _slots[index] == null) return;
            _slots[index].SetItem(sprite, buttonText, count);
        }

        public void ResetItem(int index)
        {
            _slots[index].ResetItem();
        }

        public void SetTimer(int index, int time)
        {
            _slots[index].SetTimer(time);
        }

        /// <summary>
        /// Copying i into index gives each closure its own slot number; capturing the for loop
        /// variable would make every callback see _slots.Length. Each slot's four events call back
        /// with that slot's array index.
        /// </summary>
        public void Listen(Action<int> onBuy, Action<int> onTake, Action<int> onSpeedUp, Action<int> onFirstBuy)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                var index = i;
                _slots[i].Listen(() => onBuy(index),
                    () => onTake(index),
                    () => onSpeedUp(index),
                    () => onFirstBuy(index));
            }
        }

        public void Unlisten()
        {
            foreach (var slot in _slots)
            {
                slot.Unlisten();
            }
        }

        public void SetBlink(int index, bool cond)
        {
            _slots[index].SetBlink(cond);
        }
        
        public void ShowHint(int index, string text, string icon)
        {
            _slots[index].ShowHint(text, icon);
        }
        
        /// <summary>
        /// Toggles the slot's GameObject directly rather than going through the slot component.
        /// </summary>
        public void Activate(int index, bool cond)
        {
            _slots[index].gameObject.SetActive(cond);
        }
    }
}

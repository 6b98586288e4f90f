/*
 * HUD panel holding a fixed pool of quest buttons addressed by quest uid. Add takes the first
 * button that is inactive in the hierarchy, then shows and highlights it. Remove hides a button so
 * it returns to the pool. Show, Highlight and Shade act on the button already bound to a uid.
 * Listen wires each button's click to a callback that receives its uid, and stores an action to
 * run whenever the panel is enabled.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views
{
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UIQuestButton[] _buttons;
        
        private Action _onActive;
        
        public void Add(string uid, Sprite icon)
        {
            try
            {
                // A button is free when it is inactive in the hierarchy; when every button is in
                // use, the quest gets no button and nothing is reported.
                var freeButton = _buttons.FirstOrDefault(x => !x.gameObject.activeInHierarchy);
                if (freeButton == null)
                    return;
                
                freeButton.Show(uid, icon);
                freeButton.Highlight();
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError("InvalidOperationException " + e.Message);
            }
            
        }

        public void Show(string uid, Sprite icon)
        {
            // Only a button already bound to this uid is shown again; an unknown uid is ignored.
            var freeButton = _buttons.FirstOrDefault(x => x.Uid == uid);
            if (freeButton != null)
                freeButton.Show(uid, icon);
        }

        public void Remove(string uid)
        {
            var freeButton = _buttons.FirstOrDefault(x => x.Uid == uid);
            if (freeButton != null)
                freeButton.Hide();
        }

        public void Highlight(string uid)
        {
            var freeButton = _buttons.FirstOrDefault(x=>x != null && x.Uid == uid);
            if(freeButton != null)
                freeButton.Highlight();
        }

        public void Shade(string uid)
        {
            var freeButton = _buttons.FirstOrDefault(x => x.Uid == uid);
            if(freeButton != null)
                freeButton.Shade();
        }
        
        private void OnEnable()
        {
            // Runs the action passed to Listen each time the panel is enabled; before Listen is
            // called, nothing runs.
            _onActive?.Invoke();
        }
        
        public void Listen(Action<string> onClick, Action onActive)
        {
            this._onActive = onActive;
            for (var i = 0; i < _buttons.Length; i++)
            {
                // The local copy gives each closure its own button. Uid is read at click time, so
                // a reused button reports the uid it holds now.
                var button = _buttons[i];
                _buttons[i].Listen(() =>
                {
                    onClick.Invoke(button.Uid);
                });
            }
        }
        
        public override void Unlisten()
        {
            foreach (var b in _buttons)
            {
                if (b != null)
                {
                    b.Unlisten();
                }
            }
        }
    }
}

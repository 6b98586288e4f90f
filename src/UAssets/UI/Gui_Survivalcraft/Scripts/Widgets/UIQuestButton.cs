/*
 * Quest button for the HUD that binds to a quest uid, shows its icon and description, and drives
 * an Animator through its "Close" and "Marked" bools. Every change to those bools records the
 * animator's current state and normalized time. Update replays that record after the object was
 * disabled, so the animation picks up where it was instead of from its default state. Pressing the
 * button runs the base press handling and then clears the mark.
 */
using Acme.Helpers;
using InteractableDescription.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Survival.Widgets
{
    public class UIQuestButton : UISimpleButton, UnityEngine.EventSystems.IPointerDownHandler
    {
        [SerializeField] private QuestObjectDescription _description;
        [SerializeField] private Image _iconSprite;
        [SerializeField] private Animator _animator;

        public string Uid { get; private set; }

        private bool _highlight;

        private float _normTime;
        private int _nameHash;

        private bool _visible;

        private bool _saved;

        private bool _close;
        private bool _marked;

        public void Show(string uid, Sprite icon)
        {
            Uid = uid;
            _description.SetName(Uid);
            _iconSprite.sprite = icon;
            Active();
            // Active has to come first, since Unity will not start a coroutine on an inactive
            // GameObject.
            StartCoroutine(ShowDescription());
        }

        private System.Collections.IEnumerator ShowDescription()
        {
            // Waits one frame, then presses the description with null event data, so the
            // description opens after the button is shown.
            yield return 0;
            _description.OnPointerDown(null);
        }

        public void Hide()
        {
            Deactivate();
        }

        private void Active()
        {
            GameObjectHelpers.Activate(gameObject);
            SetClosed(false);
        }

        private void Deactivate()
        {
            GameObjectHelpers.Deactivate(gameObject);
            SetClosed(true);
        }

        public void Highlight()
        {
            SetMarked(true);
            _highlight = true;
        }

        public void Shade()
        {
            _highlight = false;
            SetMarked(false);
        }

        private void SetClosed(bool b)
        {
            _animator.SetBool("Close", b);
            _close = b;
            SaveState();
        }

        private void SetMarked(bool b)
        {
            _animator.SetBool("Marked", b);
            _marked = b;
            SaveState();
        }

        private void Update()
        {
            // Nothing is replayed while the button stays visible with no new saved state. After
            // OnDisable clears _visible, or after any bool change, the next frame reapplies both
            // bools and the recorded state at its normalized time.
            if (_visible && !_saved)
                return;
            
            _animator.SetBool("Close", _close);
            _animator.SetBool("Marked", _marked);
            _animator.Play(_nameHash, 0, _normTime);
            _saved = false;
            _visible = true;
        }

        private void OnDisable()
        {
            _visible = false;
        }

        private void SaveState()
        {
            _saved = true;
            // Records layer 0's current state and progress; for example, a state halfway through
            // gives _normTime 0.5, which Update passes to Play.
            var info = _animator.GetCurrentAnimatorStateInfo(0);
            _nameHash = info.shortNameHash;
            _normTime = info.normalizedTime;
        }

        /// <summary>
        /// Hides the base method with new. The base press handling runs first, then the mark is
        /// cleared while _highlight keeps its value.
        /// </summary>
        public new void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            SetMarked(false);
        }
    }
}

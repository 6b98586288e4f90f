    /*
     * Extends the item cell so that selecting and deselecting also set a "Selected" bool on an
     * Animator, keeping the cell's animation in step with the inherited IsSelected flag.
     */
    namespace Survival.Widgets.UI.Cells_Controllers
    {
        using UnityEngine;
        using UnityEngine.Events;

        public class UIMainBeltCell : UIItemCell
        {
            [SerializeField]
            private Animator _animator;

            /// <summary>
            /// The parameter hash is computed once for all instances, so the string is not looked
            /// up on every call.
            /// </summary>
            private static int _animSelected = Animator.StringToHash("Selected");

            public override void Select()
            {
                // Returns early when already selected, so the bool is not set again and the base
                // state is not touched twice.
                if (IsSelected)
                {
                    return;
                }

                Debug.Log("Selected");
                _animator.SetBool(_animSelected, true);
                base.Select();
            }

            public override void Deselect()
            {
                if (!IsSelected)
                {
                    return;
                }
                Debug.Log("Deselected");

                _animator.SetBool(_animSelected, false);
                base.Deselect();
            }

            /// <summary>
            /// Each time the object is enabled, the animator's bool is set from IsSelected so the
            /// animation matches the current flag.
            /// </summary>
            private void OnEnable()
                => _animator.SetBool(_animSelected, IsSelected);
        }
    }

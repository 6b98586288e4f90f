/*
 * Interactable component that passes its uid to a single registered callback whenever it is
 * selected; Listen replaces any earlier callback.
 */
using System;

namespace InteractableInterface.StandartView
{
    public class InteractableComponentBelt : InteractableComponent
    {
        private Action<string> _onSelect;

        public void Listen(Action<string> onSelect)
        {
            _onSelect = onSelect;
        }

        public override void Select()
        {
            base.Select();
            _onSelect?.Invoke(ComponentUid);
        }
    }
}

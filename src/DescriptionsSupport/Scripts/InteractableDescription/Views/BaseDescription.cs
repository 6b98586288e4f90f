/*
 * Abstract base for description popups. A subclass reports its DescriptionType and calls Active to
 * show itself, while Hide clears the child transforms before the base View hides it. By default
 * the popup is parented under the HUD controller.
 */
using InteractableDescription.Enums;
using InteractableDescription.Interfaces;
using Signals.Views;
using UnityEngine;
using ZenExtensions;
using InteractableDescription.Views.Helpers;

namespace InteractableDescription.Views
{
    [ExecuteInEditMode]
    public abstract class BaseDescription : View, IDescription
    {
        private readonly Vector3 _offset = new Vector3(0, 150f, 0);

        public abstract DescriptionType Type { get; }

        protected virtual void Active()
        {
            gameObject.SetActive(true);
            // Moving to the last sibling makes the popup render above the other children of the
            // same parent.
            transform.SetAsLastSibling();
            Draw();
        }

        public override void Hide()
        {
            transform.RemoveAll();
            base.Hide();
        }

        protected override void SetTransform()
        {
            transform.SetParent(FindObjectOfType<Acme.Gui.UIHudController>().transform);
        }

        public void Draw()
        {
        }
    }
}

/*
 * Base window controller over a view prefab: Show activates the view and then calls the subclass's
 * Listen, while Hide calls Unlisten first, then hides the view and runs the optional callback.
 */
using System;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowManager : IWindowManager
    {
        private readonly AbstractWindowPrefab _view;

        protected AbstractWindowManager(AbstractWindowPrefab view)
        {
            _view = view;
        }

        /// <summary>
        /// The cast throws if the container is not an AbstractWindowPrefab.
        /// </summary>
        protected AbstractWindowManager(IPanelContainer view) : this((AbstractWindowPrefab) view)
        {
        }

        public abstract void Listen();

        public virtual void Unlisten()
        {
            _view.Unlisten();
        }

        public virtual void Show()
        {
            _view.Show(Listen);
        }

        public virtual void Hide(Action onComplete = null)
        {
            Unlisten();
            _view.Hide(onComplete);
        }
    }
}

/*
 * Answers description clicks. It finds the first manager whose type matches the clicked object,
 * then the first description view matching that manager's description type, and asks the manager
 * to show it. Subscribing and unsubscribing follow Zenject's initialize and dispose calls.
 */
using System;
using System.Collections.Generic;
using InteractableDescription.Abstracts;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Zenject;

namespace InteractableDescription.Managers
{
    public class DescriptionManager : IInitializable, IDisposable
    {
        private readonly List<BaseDescriptionManager> _managers;
        private readonly List<BaseDescription> _descriptions;
        private readonly DescriptionClick _click;

        public DescriptionManager(
            List<BaseDescriptionManager> managers,
            [InjectOptional] List<BaseDescription> descriptions,
            DescriptionClick click)
        {
            _managers = managers;
            // Descriptions are optional; a missing list becomes an empty one, so Find simply
            // returns null.
            _descriptions = descriptions ?? new List<BaseDescription>();
            _click = click;
        }

        public void Initialize()
        {
            _click.Listen(OnClick);
        }

        public void Dispose()
        {
            _click.Unlisten(OnClick);
        }

        private void OnClick(BaseObjectDescription obj)
        {
            var manager = _managers.Find(m => m.Type == obj.Type);
            // With no matching manager or description, the click is ignored.
            if (manager == null) return;
            var description = _descriptions.Find(d => d.Type == manager.TypeDescription);
            if (description == null) return;
            manager.Show(obj, description);
        }
    }
}

/*
 * Keeps the tutorial highlight in step with quests. A registration signal saves the quest uid
 * under a fixed key in the data service and selects that quest's interactable steps. An unregister
 * signal, or a call to Clear, deletes the key and clears the selection. Load, called from outside,
 * restores the selection from the saved quest uid when the key exists.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using InteractableInterface;
using InteractableTutorial.Signals;
using Quests;
using Zenject;

namespace InteractableTutorial
{
    public class InteractableTutorialManager : IInitializable, IDisposable
    {
        private const string StepKey = "InteractableTutorial.Step";

        private readonly RegisterTutorialStep _register;
        private readonly UnregisterTutorialStep _unregister;
        private readonly InteractableManager _interactable;
        private readonly QuestsDatabase _quests;
        private readonly IDataService _service;

        public InteractableTutorialManager(
            RegisterTutorialStep register,
            UnregisterTutorialStep unregister,
            InteractableManager interactable,
            QuestsDatabase quests,
            IDataService service)
        {
            _register = register;
            _unregister = unregister;
            _interactable = interactable;
            _quests = quests;
            _service = service;
        }

        public void Initialize()
        {
            _register.Listen(OnRegister);
            _unregister.Listen(Clear);
        }

        public void Dispose()
        {
            _register.Unlisten(OnRegister);
            _unregister.Unlisten(Clear);
        }

        public void Load()
        {
            if (!_service.Has(StepKey)) return;
            var quest = _quests.Get(_service.GetString(StepKey));
            // An unknown saved uid leaves the current selection as it was.
            if (quest != null) Select(quest.InteractableSelect);
        }

        public void Clear()
        {
            _service.Delete(StepKey);
            _interactable.Select(Enumerable.Empty<string>());
        }

        private void OnRegister(string questUid, SelectSteps steps)
        {
            _service.SetString(StepKey, questUid);
            Select(steps);
        }

        private void Select(SelectSteps steps)
        {
            // Main step uids come first, then support steps; InteractableManager.Select replaces
            // any earlier selection.
            _interactable.Select(steps.MainSteps.Concat(steps.SupportSteps).Select(s => s.Uid));
        }
    }
}

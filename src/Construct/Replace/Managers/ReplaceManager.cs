/*
 * Drives the replace flow by moving between the None, Init and Choose conditions, published
 * through an observable that is registered with the observer manager. An init signal starts the
 * Init event message. A choose signal opens the craft-building flow with a one-item cell built
 * from the chosen instance's element, deactivates that instance and remembers it. A reset signal
 * reactivates the instance, finishes both event messages and clears the craft building. Both craft
 * callbacks fire the reset signal, so done and cancel end the same way.
 */
using Acme.Helpers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers.Models;
using Observer;
using Observer.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;

namespace Construct.Replace
{
    public class ReplaceManager
    {
        private const string INIT = "ReplaceBuilding.Init";
        private const string CHOOSE = "ReplaceBuilding.Choose";

        private readonly ReplaceSignals _replaceSignals;
        private readonly EventMessage _eventMessage;
        private readonly ObserverManager _observerManager;
        private readonly CraftBuilding _craftBuilding;
        private readonly Items _itemsDb;

        private ConstructionInstance _construction;

        /// <summary>
        /// Passed by ref to RegisterObservable in the constructor, so that registration can swap
        /// the instance the field holds; _condition always reads and writes through the field.
        /// </summary>
        private Observable<ReplaceCondition> _conditionObs = new Observable<ReplaceCondition>("ReplaceCondition", true);
        
        private ReplaceCondition _condition   
        {
            get { return _conditionObs.Value; }
            set { _conditionObs.SetValue(value); }
        }

        public ReplaceManager(ReplaceSignals replaceSignals, ObserverManager observerManager, CraftBuilding craftBuilding, Items itemsDb, EventMessage eventMessage)
        {
            _replaceSignals = replaceSignals;
            _eventMessage = eventMessage;
            _craftBuilding = craftBuilding;
            _itemsDb = itemsDb;

            observerManager.RegisterObservable(ref _conditionObs);
            
            _replaceSignals.InitReplace.Listen(ReplaceInit);
            _replaceSignals.ChooseReplace.Listen(ReplaceChoose);
            _replaceSignals.ResetReplace.Listen(ReplaceReset);
        }

        private void ReplaceInit()
        {
            if (_condition == ReplaceCondition.Init)
            {
                return;
            }
            
            _eventMessage.Fire(INIT, EventMessageType.Start);
            _condition = ReplaceCondition.Init;
        }

        /// <summary>
        /// Only a repeat choose while already in Choose is ignored; a choose from None or from Init
        /// goes ahead.
        /// </summary>
        private void ReplaceChoose(ConstructionInstance instance)
        {
            if (_condition == ReplaceCondition.Choose)
            {
                return;
            }
            
            _eventMessage.Fire(CHOOSE, EventMessageType.Start);

            // The craft flow gets a fresh cell holding exactly one unit of the item that matches
            // the instance's element.
            var cell = new Cell();
            var item = _itemsDb.Get(instance.Element);

            cell.Put(item, 1);

            _craftBuilding.Fire(cell, OnReplaceDone, OnReplaceCancel);

            _construction = instance;
            _construction.Deactivate();
            
            _condition = ReplaceCondition.Choose;
        }

        /// <summary>
        /// Returns at once in None, so after the first reset any further reset signals do nothing.
        /// </summary>
        private void ReplaceReset()
        {
            if (_condition == ReplaceCondition.None)
            {
                return;
            }
            
            _construction.Activate();

            _eventMessage.Fire(CHOOSE, EventMessageType.Finish);
            _eventMessage.Fire(INIT, EventMessageType.Finish);

            // Passes no cell and empty callbacks, so this call cannot route back into
            // OnReplaceDone or OnReplaceCancel.
            _craftBuilding.Fire(null, () => { }, () => { });
            
            _condition = ReplaceCondition.None;
        }

        /// <summary>
        /// Done and cancel both fire the reset signal, so ReplaceReset handles either outcome.
        /// </summary>
        public void OnReplaceDone()
        {
            _replaceSignals.ResetReplace.Fire();
        }

        public void OnReplaceCancel()
        {
            _replaceSignals.ResetReplace.Fire();
        }
    }
}

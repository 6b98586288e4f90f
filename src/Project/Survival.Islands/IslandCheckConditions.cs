/*
 * Decides whether the player may travel to an island and opens the matching window when they may
 * not. CheckRequirements looks up the island's requirement set by index, tests each entry against
 * built constructions or stored item counts, and only when all pass checks that a boat has been
 * built. GetCost passes the cost lookup through to the same requirement data.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Model;
using Containers.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
    using View.Windows.Managers;

    public class IslandCheckConditions
    {
        private readonly Builder _builder;
        private readonly WindowsController _windows;
        private readonly StackContainer _container;
        private IslandRequired _required;
        private OpenSignal<NoBoatWindowManager, string> _noBoatWindow;
        private OpenSignal<RequestManager, DataForRequirementWindow> _conditionsWindow;

        public IslandCheckConditions(Builder builder, WindowsController windows, IslandRequired required,
            StackContainer container)
        {
            _builder = builder;
            _windows = windows;
            _required = required;
            _container = container;
        }

        public bool CheckRequirements(IslandModel model)
        {
            Index number = model.Index;
            IslandRequiredModel reqire = _required.GetRequirements(number);
            // With no entry the trip is allowed; archipelago 0 (the tutorial) is expected to have
            // none, so only other islands log an error.
            if (reqire == null)
            {
                if (number.Archipelago == 0)
                {
                    return true;
                }

                Debug.LogError("[IslandCheckConditions] can't find requirements for island " + number);
                return true;
            }

            bool result = true;

            // Stops at the first unmet entry, so a set of three entries where the second fails
            // never checks the third.
            foreach (IslandRequiredModel.Requirement required in reqire.Requirements)
            {
                if (required.Constructions)
                {
                    // Construction entries ask the builder for Count built copies of Uid; the
                    // others compare the stack container's stored amount of Uid with Count.
                    if (!_builder.IsBuild(required.Uid, required.Count))
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    int count = _container.Count(required.Uid);
                    if (count < required.Count)
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (!result)
            {
                // The requirement window gets the full requirement set and the island model.
                _conditionsWindow = _windows.Window<RequestManager, DataForRequirementWindow>();
                _conditionsWindow.Fire(new DataForRequirementWindow(reqire, model));
            }
            else
            {
                // The boat is checked only after every requirement passed, so a player lacking
                // both sees only the requirement window.
                result = CheckForBoat(model.GetDescription());
            }

            return result;
        }

        private bool CheckForBoat(string islandName)
        {
            // Shows the no-boat window with the island's display name and blocks the trip until a
            // "Boat" has been built.
            if (!_builder.IsItemAlreadyBuilded("Boat"))
            {
                _noBoatWindow = _windows.Window<NoBoatWindowManager, string>();
                _noBoatWindow.Fire(islandName);
                return false;
            }

            return true;
        }

        public IslandRequiredModel.CostModel GetCost(Index island)
        {
            return _required.GetCost(island);
        }

        public class DataForRequirementWindow
        {
            public IslandRequiredModel Requirements;
            public IslandModel Model;

            public DataForRequirementWindow(IslandRequiredModel requirements, IslandModel model)
            {
                Requirements = requirements;
                Model = model;
            }
        }
    }
}

using System;
using Building.Model;
using Containers.Models;
using Zenject;

namespace Survival.Signals
{
    public class CraftBuilding : Zenject.Signal<Cell, Action, Action, CraftBuilding>
    {
        
    }
}

/*
 * Declares a Zenject signal carrying a Cell and two Action callbacks.
 */
using System;
using Containers.Models;
using Zenject;

namespace Survival.Signals
{
    public class CraftBuilding : Zenject.Signal<Cell, Action, Action, CraftBuilding>
    {
        
    }
}

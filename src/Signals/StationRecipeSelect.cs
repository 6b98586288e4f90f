/*
 * Declares two Zenject signals: StationRecipeSelect carries a StationRecipe, and
 * StationRecipeReset carries nothing.
 */
using Survival.Models;

namespace Survival.Signals
{
    public class StationRecipeSelect : Zenject.Signal<StationRecipe, StationRecipeSelect>
    {
    }

    public class StationRecipeReset : Zenject.Signal<StationRecipeReset>
    {
    }
}

/*
 * Declares two Zenject signals: RecipeSelect carries a Recipe, and RecipeStudyInProgress carries a
 * bool.
 */
using Things.Models;

namespace Survival.Signals
{
    public class RecipeSelect : Zenject.Signal<Recipe, RecipeSelect>
    {
    }

    public class RecipeStudyInProgress : Zenject.Signal<bool, RecipeStudyInProgress>
    {
        
    }
}

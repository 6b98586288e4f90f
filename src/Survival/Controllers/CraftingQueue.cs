/*
 * Checks whether a container holds enough ingredients and tools to craft a recipe count times, and
 * performs the craft: ingredients are removed, the result is added and the ItemCrafted signal
 * fires. Apply does no checks of its own, so callers run Check first.
 */
using Containers.Controllers;
using Survival.Signals;
using Things.Models;

namespace Survival.Controllers
{
    public class CraftingQueue
    {
        private readonly StackContainer _container;
        private readonly ItemCrafted _onItemCrafted;

        public CraftingQueue(StackContainer container, ItemCrafted onItemCrafted)
        {
            _container = container;
            _onItemCrafted = onItemCrafted;
        }

        public bool Check(Recipe recipe, int count)
        {
            if (recipe == null || count < 1)
            {
                return false;
            }

            foreach (var ingredient in recipe.Ingredients)
            {
                // Each ingredient must be held Amount × count times, e.g. Amount 3 and count 2
                // need 6. Ingredients with no thing uid are skipped.
                if (!string.IsNullOrEmpty(ingredient.Thing?.Uid) && _container.Count(ingredient.Thing) < ingredient.Amount * count)
                {
                    return false;
                }
            }

            foreach (var tool in recipe.Tools)
            {
                // A tool only needs to be present once and is never removed by Apply.
                if (!string.IsNullOrEmpty(tool?.Uid) && _container.Count(tool) < 1)
                {
                    return false;
                }
            }

            return true;
        }

        public void Apply(Recipe recipe, int count)
        {
            foreach (var ingredient in recipe.Ingredients)
            {
                if (!string.IsNullOrEmpty(ingredient.Thing?.Uid))
                {
                    _container.Remove(ingredient.Thing, ingredient.Amount * count);
                }
            }

            _container.Put(recipe.Result.Thing, recipe.Result.Amount * count);
            _onItemCrafted.Fire();
        }
    }
}

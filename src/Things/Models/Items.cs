/*
 * An asset holding every item and recipe, with a uid lookup built lazily on the first Get or
 * Recipes access. That same pass resolves each recipe's result and ingredient items. The index is
 * built only once, so later edits to the lists are not reflected in it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Things/Items", fileName = "Items")]
    public class Items : ScriptableObject
    {
        [SerializeField] private List<Item> _items = new List<Item>();
        [SerializeField] private List<Recipe> _recipes = new List<Recipe>();

        private Dictionary<string, Item> _byUid;

        public List<Item> List
        {
            get { return _items; }
        }

        public List<Recipe> Recipes
        {
            get
            {
                Index();
                return _recipes;
            }
        }

        public Item Get(string uid)
        {
            Index();
            Item item;
            // A null or unknown uid returns null.
            return uid != null && _byUid.TryGetValue(uid, out item) ? item : null;
        }

        public Item Get(ThingType thing)
        {
            return thing == null ? null : Get(thing.Uid);
        }

        public Recipe GetRecipe(string element)
        {
            // Returns the first recipe whose resolved result builds the given element, or null if
            // none does.
            return Recipes.Find(r => r.Result.Item != null && r.Result.Item.OnBuild.Element == element);
        }

        private void Index()
        {
            if (_byUid != null)
            {
                return;
            }

            // The dictionary is assigned before the loops, so the Get calls below re-enter Index
            // and return at once.
            _byUid = new Dictionary<string, Item>();
            foreach (var item in _items)
            {
                // A later item with the same uid replaces an earlier one, and a null uid would
                // throw.
                _byUid[item.Uid.Uid] = item;
            }

            foreach (var recipe in _recipes)
            {
                // A thing missing from the item list resolves to null.
                recipe.Result.Item = Get(recipe.Result.Thing);
                foreach (var ingredient in recipe.Ingredients)
                {
                    ingredient.Item = Get(ingredient.Thing);
                }
            }
        }
    }
}

/*
 * Lists the ingredients the player starts with, split between the belt and the backpack and filled
 * in the inspector. The getters return the serialized arrays themselves.
 */
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/StartIngridients", fileName = "StartIngridients")]
    public class StartIngridients : ScriptableObject
    {
        [SerializeField]
        private Ingredient[] _belt;

        [SerializeField]
        private Ingredient[] _backpack;

        public Ingredient[] Belt { get { return _belt; } }

        public Ingredient[] Backpack { get { return _backpack; } }
    }
}

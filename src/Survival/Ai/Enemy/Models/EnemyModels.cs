/*
 * Asset listing enemy models, creatable from the Enemies/EnemyModels asset menu; GetAll returns
 * the live list itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    [CreateAssetMenu(menuName = "Enemies/EnemyModels", fileName = "EnemyModels")]
    public class EnemyModels : ScriptableObject
    {
        [SerializeField] private List<EnemyModel> _models = new List<EnemyModel>();

        public IEnumerable<EnemyModel> GetAll()
        {
            return _models;
        }
    }
}

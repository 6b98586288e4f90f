/*
 * Asset holding a list of Tools entries, created from the Survival/ArmsData menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/ArmsData", fileName = "ArmsData")]
    public class ArmsData : ScriptableObject
    {
        [SerializeField] private List<Tools> _list = new List<Tools>();

        public List<Tools> List => _list;
    }
}

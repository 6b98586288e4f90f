/*
 * Holds upgrade tables for each storage in an asset. Each StorageModel has a uid and a list of
 * levels, and each level has a cell size and a cost. Every lookup finds the model by uid with
 * First, which throws if the uid is absent. It then scans the levels for the first one whose Size
 * is greater than the current size, so the levels must be in rising Size order.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Survival.Drag
{
    [CreateAssetMenu(menuName = "Backpack/BackpackSettings", fileName = "BackpackSettings")]
    public class ExtendableBackpackSettings : ScriptableObject
    {
        [SerializeField] private StorageModel[] _models;

        /// <summary>
        /// Returns the first level larger than size and throws when size is at or above every
        /// level. For example, sizes 10, 15 and 20 with size 15 give nextSize 20 and that level's
        /// cost.
        /// </summary>
        public void Next(string uid, int size, out int nextSize, out int nextCost)
        {
            var model = _models.First(sm => sm.Uid == uid);
         
            var index = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                throw new Exception("Не найдена стоимость по текущему количеству ячеек");
            }

            nextSize = model.Levels[index].Size;
            nextCost = model.Levels[index].Cost;
        }

        public int MaxSize(string uid)
        {
            var model = _models.First(sm => sm.Uid == uid);

            // Takes the largest size from the last level, which is the largest only while the
            // levels are sorted by size.
            return model.Levels.Last().Size;
        }

        /// <summary>
        /// Returns the number of levels, not an index.
        /// </summary>
        public int Maxlevel(string uid)
        {
            var model = _models.First(sm => sm.Uid == uid);

            var last = model.Levels.Length;
            
            return last;
        }
        
        /// <summary>
        /// Returns the index of the first level above size, which is the level to buy next; size 10
        /// with sizes 10, 15 and 20 gives 1. Throws when size is past the last level.
        /// </summary>
        public int CurrentLevel(string uid, int size)
        {
            var model = _models.First(sm => sm.Uid == uid);
         
            var index = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                throw new Exception("Не найден уровень по текущему количеству ячеек");
            }

            return index;
        }

        /// <summary>
        /// Uses the same scan as Next but returns 0 instead of throwing when no level is larger.
        /// </summary>
        public int NextSize(string uid, int size)
        {
            var model = _models.First(sm => sm.Uid == uid);
         
            var index = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                return 0;
            }

            return model.Levels[index].Size;
        }
    }


    [Serializable]
    public class StorageModel
    {
        [SerializeField] private string _uid;
        [SerializeField] private Level[] _levels;
        public Level[] Levels { get { return _levels; } }
        public string Uid { get { return _uid; } }

        [Serializable]
        public class Level
        {
            public int Size;
            public int Cost;
        }
    }
}

/*
 * Serializable enemy reference by uid and level, printed as uid.level, e.g. uid wolf and level 3
 * give "wolf.3". UniqueUid is left out of serialization.
 */
using System;

namespace Survival
{
    [Serializable]
    public class EnemyIndex
    {
        public string Uid;
        public int Level;

        [NonSerialized]
        public string UniqueUid;

        private EnemyIndex()
        {
        }

        public EnemyIndex(string uid, int level)
        {
            Uid = uid;
            Level = level;
        }

        public override string ToString()
        {
            return Uid + "." + Level;
        }
    }
}

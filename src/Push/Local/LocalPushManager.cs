/*
 * Holds only a nested serializable Settings class, which has no fields.
 */
using System;

namespace Push.Local
{
    public class LocalPushManager
    {
        [Serializable]
        public class Settings
        {
        }
    }
}

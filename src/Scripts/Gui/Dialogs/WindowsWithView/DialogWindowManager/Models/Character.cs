/*
 * Serializable dialog speaker, looked up by Uid from the Dialogs asset.
 */
using UnityEngine;

namespace Dialogs.Models {
    [System.Serializable]
    public class Character {
        public string Uid;

        public string Name;

        public string Portrait;
        public string Icon;
    }
}

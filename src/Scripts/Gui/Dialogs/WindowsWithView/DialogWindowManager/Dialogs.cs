/*
 * Asset holding the character and dialog tables. Lookups return the first character with a
 * matching uid or the first dialog whose Event matches, and null when none does; Clear empties
 * both lists.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogs.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dialogs {
    [CreateAssetMenu(menuName = "Survival/Dialogs", fileName = "Dialogs")]
    public class Dialogs : DownloadableScriptableObject {
        [FormerlySerializedAs("_characters")]
        [SerializeField]
        private List<Character> _characters;

        [FormerlySerializedAs("_dialogs")]
        [SerializeField]
        private List<Dialog> _dialogs;

        public Character GetCharacter(string uid) {
            return _characters.FirstOrDefault(x => x.Uid == uid);
        }

        /// <summary>
        /// When several dialogs share an Event, only the first one in the list is ever returned.
        /// </summary>
        public Dialog GetDialog(string @event) {
            return _dialogs.FirstOrDefault(x => x.Event == @event);
        }

        public override void Clear() {
            _characters.Clear();
            _dialogs.Clear();
        }
    }
}

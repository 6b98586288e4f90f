/*
 * Serializable dialog data. A dialog is found by Event, its Type selects the telephone path, and
 * the uid of each phrase joins the dialog uid to form its localization key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogs.Models {
    [System.Serializable]
    public class Dialog {
        [HideInInspector]
        public string Uid;

        public string Event;

        public Enums.DialogType Type;
        public List<Phrase> Phrases;
    }

    [System.Serializable]
    public class Phrase {
        [HideInInspector]
        public string Uid;

        public string CharacterUid;
        public string Text;
    }
}

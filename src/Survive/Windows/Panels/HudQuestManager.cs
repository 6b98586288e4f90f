/*
 * Keeps the HUD quest buttons in step with QuestManager.Started, reacting both to quest change
 * signals and to the view's refresh request. OnChange is the single update path: Refresh replays
 * it for every started quest. _shown records which uids already have a button, so each button is
 * added once. Listen and Unlisten are guarded by _listen, so calling either one twice has no extra
 * effect.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Other.UISupport;
using Quests;
using Quests.Enums;
using Quests.Signals;
using Survival.Views;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>The HUD's quest buttons: one per started quest, highlighted when finished; a tap on a finished quest claims it, on a running one shows its steps.</summary>
    public class HudQuestManager : IHud, IPanel
    {
        private readonly UIHudQuestPanel _view;
        private readonly QuestManager _quests;
        private readonly QuestsDatabase _db;
        private readonly QuestSignals _signals;
        /// <summary>
        /// This set survives Unlisten, so a later Listen does not add buttons again for quests
        /// already shown.
        /// </summary>
        private readonly HashSet<string> _shown = new HashSet<string>();
        private bool _listen;

        public HudQuestManager(UIHudQuestPanel view, QuestManager quests, QuestsDatabase db, QuestSignals signals)
        {
            _view = view;
            _quests = quests;
            _db = db;
            _signals = signals;
        }

        public string Uid => "Quests";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen) return;
            _listen = true;
            _view.Listen(OnClick, Refresh);
            _signals.Change.Listen(OnChange);
            // Catches up on quests that changed while nothing was listening.
            Refresh();
        }

        public void Unlisten()
        {
            if (!_listen) return;
            _listen = false;
            _view.Unlisten();
            _signals.Change.Unlisten(OnChange);
        }

        private void Refresh()
        {
            // Iterates over a copy of the started list.
            foreach (var entry in _quests.Started.ToArray())
            {
                OnChange(entry.Uid);
            }
        }

        private void OnChange(string uid)
        {
            var entry = _quests.Started.Find(q => q.Uid == uid);
            // A quest that is no longer started loses its button and its _shown entry, so it can
            // be added again if it restarts.
            if (entry == null)
            {
                _shown.Remove(uid);
                _view.Remove(uid);
                return;
            }

            if (_shown.Add(uid))
            {
                _view.Add(uid, Icon(uid));
            }

            if (entry.State == QuestState.Finished)
            {
                _view.Highlight(uid);
            }
        }

        private void OnClick(string uid)
        {
            var entry = _quests.Started.Find(q => q.Uid == uid);
            if (entry == null)
            {
                return;
            }

            if (entry.State == QuestState.Finished)
            {
                // A finished quest is claimed through the Done signal, not directly here.
                _signals.Done.Fire(uid);
            }
            else
            {
                _view.Show(uid, Icon(uid));
            }
        }

        private Sprite Icon(string uid)
        {
            var quest = _db.Get(uid);
            // A quest missing from the database falls back to an empty icon name.
            return UISupport.GetSprite(quest == null ? string.Empty : quest.Icon);
        }
    }
}

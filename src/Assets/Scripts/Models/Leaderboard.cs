/*
 * Fills a leaderboard with generated entries whose scores lie around the player's score, then
 * writes them to the data service. Load builds fresh entries on every call and never reads earlier
 * ones back. Save stores the entry count under "Entries" and each entry under its index as a
 * string.
 */
using Acme.Cloud.DataService.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    public class Leaderboard
    {
        private readonly Nicknames _nicknames;
        private readonly IDataService _db;

        public Leaderboard(Nicknames nicknames, IDataService db)
        {
            _nicknames = nicknames;
            _db = db;
        }

        public LeaderboardEntry[] Entries { get; private set; }

        private void Save()
        {
            _db.SetInt("Entries", Entries.Length);
            var i = 0;
            foreach (var e in Entries)
            {
                _db.SetObject<LeaderboardEntry>(i.ToString(), e);
                i++;
            }

            _db.Save();
        }

        /// <summary>
        /// Calls Generate every time, so any entries saved before are replaced.
        /// </summary>
        public void Load(int count, long score)
        {
            Generate(count, score);
        }

        private void Generate(int count, long score)
        {
            // The range runs from score / 1.4 to score * 1.4: a score of 1000 gives 714 and 1400,
            // and Unity's int Range excludes the top, so scores fall from 714 to 1399. When the
            // lower bound truncates to 0 (score 0 or 1), the top becomes 100.
            var slow = (int)(score / 1.4f);
            var sup = slow == 0 ? 100 : (int)(score * 1.4f);
            var result = new List<LeaderboardEntry>();
            for (var i = 0; i < count; i++)
            {
                var e = new LeaderboardEntry
                {
                    Nickname = _nicknames.Get(),
                    Score = UnityEngine.Random.Range(slow, sup)
                };

                result.Add(e);
            }

            // Negating the comparison sorts from the highest score down.
            result.Sort((x, y) => -x.Score.CompareTo(y.Score));
            // Reads result[0], so count must be at least 1. The starting rank drops as the top
            // score grows: a top score of 15000 gives 846 - 423 = 423, and each following entry
            // takes the next number.
            var position = 846 - 846 * result[0].Score / 30000;
            for (var i = 0; i < result.Count; i++)
            {
                result[i].Position = position++;
            }

            Entries = result.ToArray();
            Save();
        }
    }
}

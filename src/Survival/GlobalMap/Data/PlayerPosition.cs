/*
 * Serializable record of where the player is: a Position state, an island and an anchor number.
 */
using System;
using Survival.Islands.Data;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data {
    [Serializable]
    public class PlayerPosition {
        public Position State;
        public Index Island;
        public int Anchor;

        /// <summary>
        /// A new record starts at anchor 0 with Island left at its default.
        /// </summary>
        public PlayerPosition() {
            State = Position.Anchor;
            Anchor = 0;
        }

        /// <summary>
        /// Gives text of the form " S: Anchor I: &lt;island&gt; A: 0", with a leading space.
        /// </summary>
        public override string ToString() {
            string t = string.Empty;
            t += " S: " + State;
            t +=     " I: " + Island;
            t +=     " A: " + Anchor;


            return t;
        }
    }

   
}

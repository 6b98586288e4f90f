/*
 * Serializable save shapes for one player. PlayerJson carries position, level and experience,
 * death and respawn choice, three Status meters, container state and learned recipes. Status holds
 * one meter's value with its timers and step. PlayerManager stores PlayerJson under the
 * "Player.Data" key.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Save.Models
{
    [Serializable]
    public class PlayerJson
    {
        public string     Name = "Player";
        public Vector3    Position;
        public int        Level;
        public float      CurrentExpirience;
        public int        Dublon;
        public bool       IsDie;
        public RespawnType RespawnType;
        public string     Death;
        public Status     Hunger;
        public Status     Thirst;
        public Status     Health;

        public List<StorageJson> Containers;
        public string[] UidEntries;
        public LongEntry[] Entries;

        public List<Ingredient> SavedItems;
        /// <summary>
        /// PlayerManager fills this in step with RecipeUids, so the tick count at an index belongs
        /// to the recipe uid at that same index.
        /// </summary>
        public List<string> RecipeUids;
        public List<long> RecipeTimers;
        public float TotalPlayerTime;
        public float CurrentWorldTime;
    }

    [Serializable]
    public class Status
    {
        public int Value;
        public float AdvTimer;
        public float Timer;
        public int Step;
    }
}

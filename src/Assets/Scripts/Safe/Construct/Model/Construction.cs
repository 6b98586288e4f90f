/*
 * Serializable description of one placeable construction: its placement flags, section types,
 * kind, and the prefab and scale used to show it. GetSection turns a grid location and an angle
 * into a Section record that carries this construction's placement flags.
 */
using System;
using Things.Models;
using UnityEngine;

namespace Construct.Model
{
    [Serializable]
    public class Construction
    {
        public string Uid;
        [Acme.Helpers.EnumFlagsList] public Air Placement;
        public SectionType SectionType;
        public SectionType SupprotType;

        /// <summary>
        /// Serialized but only readable through Kind, so the value comes from the asset data.
        /// </summary>
        [SerializeField] private ConstructionKind _kind;

        [Header("View")] public GameObject Prefab;
        public float Scale = 1f;

        public ConstructionKind Kind
        {
            get { return _kind; }
        }

        /// <summary>
        /// Copies the location's X, Y and Z unchanged, and the angle defaults to 0.
        /// </summary>
        public global::Construct.Model.Section GetSection(Location location, int angle = 0)
        {
            return new global::Construct.Model.Section
            {
                X = location.X,
                Y = location.Y,
                Z = location.Z,
                Orientation = Placement,
                Angle = angle,
            };
        }
        
        public enum ConstructionKind
        {
            Structure,
            HighStructure,
        }
    }
}

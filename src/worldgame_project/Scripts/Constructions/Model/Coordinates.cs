/*
 * Converts between world positions and an integer grid whose step is half the configured cell
 * size, and picks a building rotation from a counter that each rotate signal advances. Grid X and
 * Y are offset by Width and Length, so the world origin maps to (Width, Length), and grid Z is
 * height. ToWorld is static and reads static copies of the settings that the constructor fills in,
 * so an instance must have been built first, and the last one built sets those values.
 */
using System;
using Construct.Replace.Signals;
using UnityEngine;

namespace Construct.Model
{
    public class Coordinates
    {
        /// <summary>
        /// Halving factor: each grid step is half the cell size on its axis.
        /// </summary>
        private const float m = 0.5f;

        private readonly Settings _settings;

        private static float _cellHeigth;
        private static float _cellWidth;
        private static float _cellLength;
        private static float _length;
        private static float _width;

        private int _index;
        private readonly Quaternion[] _wallRotations1 = {Quaternion.identity, Quaternion.Euler(0f, 180f, 0f)};
        private readonly Quaternion[] _wallRotations2 = {Quaternion.Euler(0f, 90f, 0f), Quaternion.Euler(0f, 270f, 0f)};
        private readonly Quaternion[] _rotations = {Quaternion.identity, Quaternion.Euler(0f, 90f, 0f), Quaternion.Euler(0f, 180f, 0f), Quaternion.Euler(0f, 270f, 0f)};
        
        public Coordinates(Settings settings, ReplaceSignals replaceSignals)
        {
            _settings = settings;

            replaceSignals.RotateBuilding.Listen(Rotate);

            _cellWidth = _settings.CellWidth * m;
            _cellHeigth = _settings.CellHeight * m;
            _cellLength = _settings.CellLength * m;
            _width = _settings.Width;
            _length = _settings.Length;
        }

        /// <summary>
        /// Snaps to the nearest half-cell on x and z but rounds y down; with CellHeight 2 the step
        /// is 1, so a y of 2.7 gives floor(2.7) * 1 = 2.
        /// </summary>
        public Vector3 ToPosition(Vector3 location)
        {
            return new Vector3(
                Mathf.Round(location.x / (_settings.CellWidth * m)) * (_settings.CellWidth * m),
                Mathf.Floor(location.y / (_settings.CellHeight * m)) * (_settings.CellHeight * m),
                Mathf.Round(location.z / (_settings.CellLength * m)) * (_settings.CellLength * m)
            );
        }

        /// <summary>
        /// Inverse of ToGrid: grid Z becomes height and grid Y becomes world z. With the default
        /// settings, grid (16, 15, 2) gives world ((16-15)*0.5, 2*1, 0) = (0.5, 2, 0).
        /// </summary>
        public static Vector3 ToWorld(SectionChild location)
        {
            var y = location.Z * _cellHeigth;
            var x = (location.X - _width) * _cellWidth;
            var z = (location.Y - _length) * _cellLength;

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// World y becomes grid Z and world z becomes grid Y. X and height round to the nearest
        /// step but z rounds down, so with the defaults world (0.6, 2, 0.4) gives (1+15, 0+15, 2) =
        /// (16, 15, 2).
        /// </summary>
        public Location ToGrid(Vector3 position)
        {
            var z = (int) Mathf.Round(position.y / (_settings.CellHeight * m));
            var x = (int) Mathf.Round(position.x / (_settings.CellWidth * m)) + _settings.Width;
            var y = (int) Mathf.Floor(position.z / (_settings.CellLength * m)) + _settings.Length;

            return new Location(x, y, z);
        }

        /// <summary>
        /// Snaps to whole cells rather than half-cells, rounding x and z and flooring y, and works
        /// in world units with no grid offset.
        /// </summary>
        public Vector3 Floor(Vector3 position)
        {
            position.x = Mathf.Round(position.x / _settings.CellWidth) * _settings.CellWidth;
            position.y = Mathf.Floor(position.y / _settings.CellHeight) * _settings.CellHeight;
            position.z = Mathf.Round(position.z / _settings.CellLength) * _settings.CellLength;

            return position;
        }

        public Vector3 Ceil(Vector3 position)
        {
            return Floor(position) + new Vector3(0, _settings.CellHeight, 0);
        }

        /// <summary>
        /// Cells that are not walls cycle through four quarter turns, and wall cells cycle through
        /// two opposite facings, chosen by the rotate counter modulo the array length. After three
        /// rotate signals, a platform gets 270 degrees and a wall gets its second facing.
        /// </summary>
        public Quaternion Orientation(Location position)
        {
            if (!IsWall(position))
            {
                return GetQuaternion(_rotations);
            }

            // Walls with even X and odd Y face 0 or 180 degrees; the other walls, with odd X and
            // even Y, face 90 or 270.
            if (position.X % 2 == 0 && Mathf.Abs(position.Y % 2) == 1)
            {
                return GetQuaternion(_wallRotations1);
            }

            return GetQuaternion(_wallRotations2);
        }

        /// <summary>
        /// Both X and Y are odd. Abs is needed because the C# remainder of a negative odd number is
        /// -1.
        /// </summary>
        public bool IsPlatform(Location position)
        {
            return Mathf.Abs(position.X % 2) == 1 && Mathf.Abs(position.Y % 2) == 1;
        }

        /// <summary>
        /// A wall has exactly one odd coordinate between X and Y; a cell with both coordinates even
        /// is neither a wall nor a platform.
        /// </summary>
        public bool IsWall(Location position)
        {
            return (position.X % 2 == 0 && Mathf.Abs(position.Y) % 2 == 1)
                   || (Mathf.Abs(position.X) % 2 == 1 && position.Y % 2 == 0);
        }

        /// <summary>
        /// _index only grows, so taking the remainder keeps the choice cycling through the array.
        /// </summary>
        private int GetIndex(int length)
        {
            return _index % length;
        }

        private void Rotate()
        {
            _index++;
        }

        private Quaternion GetQuaternion(Array array)
        {
            return (Quaternion) array.GetValue(GetIndex(array.Length));
        }

        [Serializable]
        public class Settings
        {
            public int Width = 15;
            public int Length = 15;
            public float CellWidth = 1;
            public float CellLength = 1;
            public float CellHeight = 2;
        }
    }
}

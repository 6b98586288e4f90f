/*
 * Answers a FindConstructionPlace request by finding the nearest free grid slot for the named
 * construction and turning the player toward it. The player's position is snapped to the grid, and
 * the parity of its X and Y picks one of three neighbourhood layouts. A candidate slot is kept
 * only if Building has it free and it is either at ground level for a Ground placement or
 * supported according to Builder.HasSupport. The signal subscriptions last from construction until
 * UnloadLevel fires Dispose.
 */
using System;
using System.Linq;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
    public class BuilderHelper
    {
        private static readonly Vector3 _zero = Vector3.zero;
        /// <summary>
        /// The point half a unit below the player's position is what gets snapped to the grid.
        /// </summary>
        private static readonly Vector3 _down = new Vector3(0, -0.5f, 0);
        /// <summary>
        /// Grid offsets: up moves Y and right moves X; a half step is 1, a step 2 and a
        /// step-and-a-half 3 grid units.
        /// </summary>
        private static readonly Location _upHalfStep = new Location(0, 1, 0);
        private static readonly Location _rightHalfStep = new Location(1, 0, 0);
        private static readonly Location _upStep = new Location(0, 2, 0);
        private static readonly Location _rightStep = new Location(2, 0, 0);
        private static readonly Location _upStepHalf = new Location(0, 3, 0);
        private static readonly Location _rightStepHalf = new Location(3, 0, 0);
        /// <summary>
        /// Combined diagonal flags used as the orientation of wall slots. Building compares
        /// orientation by equality, so only sections stored with exactly this value match.
        /// </summary>
        private const Air _wallAir = Air.SouthEast | Air.SouthWest | Air.NorthEast | Air.NorthWest;
        private const Air _centerAir = Air.Center;
        private const Air _groundAir = Air.Ground;

        private readonly Coordinates _coordinates;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Movement _playerController;
        private readonly Constructions _constructions;
        private readonly PlayerLookAt _playerLookAt;
        private readonly LockInput _lockInput;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;

        public BuilderHelper(
            Coordinates coordinates,
            Building building,
            Builder builder,
            Movement playerController,
            Constructions constructions,
            PlayerLookAt playerLookAt,
            FindConstructionPlace findConstructionPlace,
            LoadLevelManager.Signals.UnloadLevel unloadLevel,
            LockInput lockInput)
        {
            _coordinates = coordinates;
            _building = building;
            _builder = builder;
            _playerController = playerController;
            _constructions = constructions;
            _playerLookAt = playerLookAt;
            _findConstructionPlace = findConstructionPlace;
            _unloadLevel = unloadLevel;
            _lockInput = lockInput;

            // Both subscriptions are removed in Dispose when the level unloads.
            _findConstructionPlace.Listen(TryFindBuildPlace);

            _unloadLevel.Listen(Dispose);
        }

        private void Dispose()
        {
            _findConstructionPlace.Unlisten(TryFindBuildPlace);

            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Unknown construction uids are ignored.
        /// </summary>
        private void TryFindBuildPlace(string uid)
        {
            var element = _constructions.Find(uid);

            if (element == null)
                return;

            Vector3 look;

            if (TryBuild(element.Placement, element.SectionType, out look))
            {
                D.Plain($"***TryBuild = {true}***").Blue.Log();
                // Input stays locked for the same time the look-at signal is given.
                var timeToLock = 0.6f;
                _lockInput.Fire(timeToLock);
                _playerLookAt.Fire(look, timeToLock);
            }
        }

        /// <summary>
        /// look stays at zero when no slot qualifies.
        /// </summary>
        private bool TryBuild(Air placement, SectionType type, out Vector3 look)
        {
            look = new Vector3();

            var validPosition = _coordinates.ToPosition(_playerController.Position + _down);
            var location = _coordinates.ToGrid(validPosition);

            var childs = GetChilds(location, type);
            // A slot qualifies when it is free at its own orientation and either lies at Z 0 with
            // a Ground placement, or a probe section has support. The probe carries the requested
            // placement and a fixed angle of 90, and type is passed as the support type. The
            // nearest slot by squared distance to the player wins.
            var builds = childs
                .Where(child => _building.IsEmpty(child.Position, child.Orientation) &&
                                ((child.Z == 0 && placement == Air.Ground) ||
                                 _builder.HasSupport(new Section {X = child.X, Y = child.Y, Z = child.Z, Orientation = placement, Angle = 90}, type)))
                .OrderBy(child => (child.Position - _playerController.Position).sqrMagnitude);

            if (builds.Count() <= 0)
                return false;

            look = builds.First().Position;

            return true;
        }

        /// <summary>
        /// True when at least one wall slot around the snapped look position is occupied; e.g. 4
        /// slots with 3 free gives 3 &lt; 4.
        /// </summary>
        public bool HasWall(Vector3 look)
        {
            var validPosition = _coordinates.ToPosition(look);
            var location = _coordinates.ToGrid(validPosition);
            var childs = GetChilds(location, SectionType.Wall);
            var builds = childs.Where(child => _building.IsEmpty(child.Position, child.Orientation));

            return builds.Count() < childs.Length;
        }

        /// <summary>
        /// Parity picks the layout: X and Y both even is a joint, both 1 is a cell centre, and
        /// anything else lies between. For example, (2,4) is a joint, (1,3) a centre and (2,3)
        /// mixed.
        /// </summary>
        private SectionChild[] GetChilds(Location location, SectionType section)
        {
            var xx = location.X % 2;
            var yy = location.Y % 2;

            if (xx == 0 && yy == 0)
                return GetJointChilds(location, section);


            if (xx == 1 && yy == 1)
                return GetCenterChilds(location, section);


            return GetJointCenterChilds(location, section);
        }

        /// <summary>
        /// Types without a case, such as AirGround, throw ArgumentOutOfRangeException; the two
        /// sibling switches do the same.
        /// </summary>
        private SectionChild[] GetCenterChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return GetCenterCenter(location, Air.Ground);
                case SectionType.Wall:
                    return GetCenterWall(location);
                case SectionType.Center:
                    return GetCenterCenter(location, Air.Center);
                case SectionType.InWater:
                    return GetCenterCenter(location, Air.Ground);
                case SectionType.InWaterConnected:
                    return GetCenterCenter(location, Air.Ground);
                default:
                    throw new ArgumentOutOfRangeException("supportType", supportType, null);
            }
        }

        /// <summary>
        /// The 5 by 5 block of centres spaced 2 apart around the location, minus the location
        /// itself, gives 24 slots; from (1,1), X and Y each run from -3 to 5.
        /// </summary>
        private SectionChild[] GetCenterCenter(Location location, Air placement)
        {
            var r = 2;
            var a = (r * 2 + 1);
            var c = (r * 2 + 1);
            var size = (a * c - 1);

            var childs = new SectionChild[size];

            var k = 0;

            for (var x = 0; x < a; x++)
            for (var y = 0; y < c; y++)
            {
                if (x == r && y == r)
                    continue;

                // The outer loop scales the Y step and the inner one the X step, each by -2 to 2.
                childs[k++] = new SectionChild(location + _upStep * (x - r) + _rightStep * (y - r), placement);
            }

            return childs;
        }

        /// <summary>
        /// Eight wall slots around a centre, each two units along one axis and one along the other;
        /// from (1,1) they include (2,3) and (3,2).
        /// </summary>
        private SectionChild[] GetCenterWall(Location location)
        {
            return new[]
            {
                new SectionChild(location + _upStep + _rightHalfStep, _wallAir),
                new SectionChild(location - _upStep + _rightHalfStep, _wallAir),
                new SectionChild(location + _upStep - _rightHalfStep, _wallAir),
                new SectionChild(location - _upStep - _rightHalfStep, _wallAir),
                new SectionChild(location + _upHalfStep + _rightStep, _wallAir),
                new SectionChild(location + _upHalfStep - _rightStep, _wallAir),
                new SectionChild(location - _upHalfStep + _rightStep, _wallAir),
                new SectionChild(location - _upHalfStep - _rightStep, _wallAir)
            };
        }

        private SectionChild[] GetJointChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return GetJointCenter(location, Air.Ground);
                case SectionType.Wall:
                    return GetJointWall(location);
                case SectionType.Center:
                    return GetJointCenter(location, Air.Center);
                case SectionType.InWater:
                    return GetJointCenter(location, Air.Ground);
                case SectionType.InWaterConnected:
                    return GetJointCenter(location, Air.Ground);
                default:
                    throw new ArgumentOutOfRangeException("supportType", supportType, null);
            }
        }

        /// <summary>
        /// From a joint, the 6 by 6 block of odd offsets -5, -3, -1, 1, 3, 5 on each axis gives 36
        /// slots; from (0,0) both axes run from -5 to 5.
        /// </summary>
        private SectionChild[] GetJointCenter(Location location, Air placement)
        {
            var c = 3;
            var r = c * 2;
            var a = c * 2;
            var size = (r * a);

            var childs = new SectionChild[size];

            var k = 0;

            for (var x = 0; x < r; x++)
            for (var y = 0; y < a; y++)
                childs[k++] = new SectionChild(location + _upHalfStep * (-r + 1 + (2 * x)) + _rightHalfStep * (-a + 1 + (2 * y)), placement);

            return childs;
        }

        /// <summary>
        /// Four wall slots three units away along each axis; from (0,0) they are (0,3), (0,-3),
        /// (3,0) and (-3,0).
        /// </summary>
        private SectionChild[] GetJointWall(Location location)
        {
            return new[]
            {
                new SectionChild(location + _upStepHalf, _wallAir),
                new SectionChild(location - _upStepHalf, _wallAir),
                new SectionChild(location + _rightStepHalf, _wallAir),
                new SectionChild(location - _rightStepHalf, _wallAir)
            };
        }

        private SectionChild[] GetJointCenterChilds(Location location, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return GetCenterJointCenter(location, Air.Ground);
                case SectionType.Wall:
                    return GetCenterJointWall(location);
                case SectionType.Center:
                    return GetCenterJointCenter(location, Air.Center);
                case SectionType.InWater:
                    return GetCenterJointCenter(location, Air.Ground);
                case SectionType.InWaterConnected:
                    return GetCenterJointCenter(location, Air.Ground);
                default:
                    throw new ArgumentOutOfRangeException("supportType", supportType, null);
            }
        }

        /// <summary>
        /// For a mixed location, steps of 2 along one axis and 1 along the other, chosen by the
        /// parity of X, give a 4 by 5 block of 20 slots.
        /// </summary>
        private SectionChild[] GetCenterJointCenter(Location location, Air placement)
        {
            Location stepA, stepB;

            if (location.X % 2 == 0)
            {
                stepA = _upStep;
                stepB = _rightHalfStep;
            }
            else
            {
                stepA = _rightStep;
                stepB = _upHalfStep;
            }

            var c = 2;
            var r = c * 2;
            var a = c * 2 + 1;
            var size = (r * a);

            var childs = new SectionChild[size];

            var k = 0;

            // With X even, e.g. (2,1), the Y offsets run from -4 to 4 by 2 and the X offsets are
            // -3, -1, 1 and 3, so X spans -1 to 5 and Y spans -3 to 5.
            for (var x = 0; x < r; x++)
            for (var y = 0; y < a; y++)
                childs[k++] = new SectionChild(location + stepA * (-c + y) + stepB * (-a + 2 + (2 * x)), placement);

            return childs;
        }

        /// <summary>
        /// Four wall slots two units away along each axis.
        /// </summary>
        private SectionChild[] GetCenterJointWall(Location location)
        {
            return new[]
            {
                new SectionChild(location + _upStep, _wallAir),
                new SectionChild(location - _upStep, _wallAir),
                new SectionChild(location + _rightStep, _wallAir),
                new SectionChild(location - _rightStep, _wallAir)
            };
        }
    }
}

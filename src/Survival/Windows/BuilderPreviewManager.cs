/*
 * Places and validates the preview of a construction at a snapped grid position, then turns an
 * accepted preview into a built or relocated piece. Show runs the placement checks and records
 * _acceptable, the snapped position, the rotation and the placement. Accept then uses those stored
 * values, so it reflects only the most recent Show. The replace signals take a chosen instance out
 * of the building while it is being moved and put it back on reset or on a successful replace.
 */
using Construct;
using Construct.Model;
using Construct.Replace.Signals;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows
{
    public class BuilderPreviewManager
    {
        private readonly BuilderPreview _view;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;
        private readonly ReplaceSignals _replaceSignals;
        private Air _placement;
        private Vector3 _position;
        private Quaternion _rotation;
        private Construction _construction;
        private bool _acceptable;
        private ConstructionInstance _replaced;

        public BuilderPreviewManager(BuilderPreview view, Building building, Builder builder,
            ReplaceSignals replaceSignals, Coordinates coordinates)
        {
            _view = view;
            _building = building;
            _builder = builder;
            _coordinates = coordinates;
            _replaceSignals = replaceSignals;
            _replaceSignals.ChooseReplace.Listen(OnReplaceChoose);
            _replaceSignals.ResetReplace.Listen(OnReplaceReset);
        }

        public BuilderPreview View => _view;

        /// <summary>
        /// Returns false only when the preview is hidden: a water piece above y 0, or a snapped
        /// point outside 0.4 to 4 units from position. Otherwise it shows the piece as right or
        /// wrong and returns true, with isCheck and the icon telling which.
        /// </summary>
        public bool Show(Vector3 position, Vector3 hit, Construction construction,out string icon, out bool isCheck)
        {
            // Cleared first so that an early return can never leave an earlier acceptance in
            // place.
            _acceptable = false;
            _construction = construction;

            _position = _coordinates.ToPosition(hit);
            bool okay = BoatOnTheWatter(_construction, _position);
            if (!okay)
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }

            _placement = _construction.Placement;
            // Ground and Center placements must fit on a platform cell; all other placements need
            // a wall cell.
            bool isGround = _placement == Air.Ground || _placement == Air.Center;

            Location location = _coordinates.ToGrid(_position);
            _rotation = _coordinates.Orientation(location);
            bool supported = false;
            bool isGroundConnected = _building.IsGroundConnected(location, _placement);
            bool inWater = _construction.SectionType == SectionType.InWaterConnected ||
                                 _construction.SectionType == SectionType.InWater;
            // Grid level zero or below counts as foundation. Water pieces there need only a ground
            // connection. Center pieces need section support. Other pieces accept either.
            bool foundation = location.Z <= 0;
            bool wrongPosition = false;
            if (foundation && inWater)
                supported = isGroundConnected;
            else if (foundation)
            {
                bool center = _construction.SectionType == SectionType.Center;
                bool isAirSupportToWater = _builder.HasSupport(_construction.GetSection(location, (int)_rotation.eulerAngles.y), _construction.SectionType);
                if (center)
                    supported = isAirSupportToWater;
                else
                    supported = isGroundConnected || isAirSupportToWater;
            }
            else
            {
                var type = _construction.SectionType;
                // Above the foundation, a Ground section with no ground connection is checked as
                // AirGround. It also fails if any HighStructure collider lies within 0.25 units.
                if (!isGroundConnected && type == SectionType.Ground)
                    type = SectionType.AirGround;
                
                Collider[] wrongCollider = Physics.OverlapSphere(_position, 0.25f, 
                    LayerMask.GetMask("HighStructure"));
                supported = _builder.HasSupport(_construction.GetSection(location, (int) _rotation.eulerAngles.y),
                    type) && wrongCollider.Length == 0;
            }

            bool fit = isGround ? _coordinates.IsPlatform(location) : _coordinates.IsWall(location);

            // Measured from position to the snapped point. For example, a distance of 5 hides the
            // preview, and so does 0.3.
            float distance = Vector3.Distance(position, _position);
            if (distance < 0.4f || distance > 4f)
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }
         
            
            bool isThroughDoor = false;
            // The first object hit along the ray toward the hit point blocks placement if its name
            // contains "Door".
            if (Physics.Raycast(position, hit - position,out RaycastHit hitPointSphere, distance)) 
            {
                string hitNameSphere = hitPointSphere.transform.gameObject.name;
                isThroughDoor  = hitNameSphere.Contains("Door");
                
            }
            
            _view.SetPositionForGizmo(hit);
            
            // Any Enemy collider within 0.25 units of the hit point blocks placement.
            Collider[] colliders = Physics.OverlapSphere(hit, 0.25f, LayerMask.GetMask("Enemy"));
            bool hasEnemies = colliders.Length > 0;

            if (_construction.Kind == Construction.ConstructionKind.HighStructure)
            {
                // A tall structure is blocked if a Foundation lies above it. The ray starts 0.5
                // above the snapped point and runs for the collider height times scale minus 0.5.
                // For example, a height of 4 at scale 1 gives a ray of 3.5.
                distance = _construction.Prefab.GetComponent<BoxCollider>().size.y * _construction.Scale -
                           0.5f;
                Vector3 wrongWorldPos = new Vector3(_position.x, _position.y + 0.5f, _position.z);
                wrongPosition = Physics.Raycast(wrongWorldPos, Vector3.up, distance, LayerMask.GetMask("Foundation"));

            }
            
            // Every check must pass, and the building cell must also be empty for this placement.
            if (supported &&  fit && _building.IsEmpty(_position, _placement) && ! isThroughDoor && !hasEnemies && !wrongPosition)
            {
                _view.Right(_construction, _position, _rotation);
                _acceptable = true;
                icon = "function_icon_01";
                isCheck = true;
            }
            else
            {
                _view.Wrong(_construction, _position, _rotation);
                icon = "icon-empty";
                isCheck = false;
            }

            return true;
        }

        /// <summary>
        /// Rejects a water section whose snapped y is above zero; every other case passes.
        /// </summary>
        private bool BoatOnTheWatter(Construction construction, Vector3 position)
        {
            bool isWaterConstruction = construction.SectionType == SectionType.InWaterConnected ||
                                       construction.SectionType == SectionType.InWater;
            if (isWaterConstruction && position.y > 0f)
                return false;

            return true;
        }

        public void Hide()
        {
            _view.Hide();
        }

        /// <summary>
        /// A pending replacement is moved into place first, and in that case Create is not called.
        /// Otherwise the result is true only if Create returns an object.
        /// </summary>
        public bool Accept()
        {
            return _acceptable && (CheckReplaced() || _builder.Create(_construction, _placement, _position, _rotation) != null);
        }

        /// <summary>
        /// The chosen section is removed from the building so its old cell counts as empty while
        /// the preview is shown.
        /// </summary>
        private void OnReplaceChoose(ConstructionInstance instance)
        {
            _replaced = instance;
            _building.Remove(_replaced.Section);
        }

        /// <summary>
        /// Puts the section back where it was and clears the pending replacement. It does nothing
        /// if no replacement is pending.
        /// </summary>
        private void OnReplaceReset()
        {
            if(_replaced == null)
                return;
            
            _building.Add(_replaced.Section);
            _replaced = null;
        }

        /// <summary>
        /// Moves the instance to the stored position, rewrites its grid coordinates and yaw,
        /// re-adds it to the building and then hands it to the builder.
        /// </summary>
        private bool CheckReplaced()
        {
            if (_replaced == null)
                return false;

            _replaced.transform.SetPositionAndRotation(_position, _rotation);
            Location location = _coordinates.ToGrid(_position);
            _replaced.Section.X = location.X;
            _replaced.Section.Y = location.Y;
            _replaced.Section.Z = location.Z;
            _replaced.Section.Position = _position;
            _replaced.Section.Angle = (int) _rotation.eulerAngles.y;
            _building.Add(_replaced.Section);
            _builder.Replace(_replaced);
            _replaced = null;
            return true;
        }
        
    }
}

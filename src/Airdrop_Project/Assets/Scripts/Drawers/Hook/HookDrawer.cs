/*
 * Runs a throwable hook as a small state machine driven by input calls. PressStart moves the hook
 * from None to Drop to Pull. Press reports a 0..1 charge or pull ratio, and Drop launches the hook
 * with that charge. Update moves the flying hook under gravity and raycasts along its path: a hit
 * on a "Water" or "Item" collider calls the Listen callback with the horizontal distance to the
 * camera, while any other hit calls the miss callback. Once landed, the hook grabs nearby items
 * and, while _pull is set, travels back toward the camera. Take returns what it collected and
 * resets the state.
 */
using System;
using System.Collections.Generic;
using Adrvertise;
using DG.Tweening;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Drawers
{
	public class HookDrawer : MonoBehaviour
	{
		/// <summary>
		/// None: idle. Drop: the next press charges the throw. Pull: the throw is done and later
		/// presses reel it in.
		/// </summary>
		private enum HookState
		{
			None,
			Drop,
			Pull
		}

		[Inject] private ArmsDrawer _armsDrawer;

		[Inject] private AddSpecialItem _getSpecial;
		[Inject] private EventMessage _eventMessage;
		[Inject] private MovementController _movement;
		[Inject] private AnalyticsRaft _analyticsRaft;

		[SerializeField] private LineRenderer _line;
		[SerializeField] private float _speed;
		[SerializeField] private float _gravity;
		[SerializeField] private LayerMask _mask;
		[SerializeField] private LayerMask _maskHit;

		[Header("-----Drop Object Mesh-----")] [SerializeField]
		private MeshFilter _mesh;

		/// <summary>
		/// Divides _speed to give the reel-in speed; for example, _speed 9 and 3 give 3 units per
		/// second.
		/// </summary>
		[SerializeField] private float _hookBackSpeed = 3f;
		/// <summary>
		/// Items grabbed since the last Take, in grab order; Take checks only the first entry for
		/// tutorial analytics.
		/// </summary>
		private readonly List<PickableComponent> _pickable = new List<PickableComponent>();

		/// <summary>
		/// Set by Listen and invoked without a null check when a flight ends, so Listen must be
		/// called before Drop.
		/// </summary>
		private Action<double> _onCollide;
		private Action _onMiss;

		private int _defaultMask;
		private float _pressTime;
		private float _force;

		private float _hookStartPullDist;
		private Vector2 _vector2Temp1;
		private Vector2 _vector2Temp2;

		/// <summary>
		/// Seconds of holding needed to reach full charge in Press.
		/// </summary>
		private float _actionTime = .1f;

		private Transform _camera;
		private Transform _hand;
		private Vector3 _velocity;
		private Vector3 _position;
		private Vector3 _previous;
		private RaycastHit _hit;

		private bool _flying;

		private HookState _state;
		private bool _pull;
		private string _objectName;

		/// <summary>
		/// The landing rotation with pitch zeroed, which HookMoveToCam turns toward while reeling
		/// in.
		/// </summary>
		private Quaternion _finalLook = Quaternion.identity;
		private int _currentTutorialThatch = 1;

		public float DropSpeed { get; set; }

		/// <summary>
		/// Caches the hand and main camera, then hides the hook until Drop shows it again.
		/// </summary>
		private void Start()
		{
			DropSpeed = 1;
			_hand = FindObjectOfType<HandTag>().transform;
			_camera = Camera.main.transform;
			gameObject.SetActive(false);
			_defaultMask = LayerMask.NameToLayer("Default");
		}

		private void Update()
		{
			// The line is redrawn from the hand to the hook every frame, whatever the state.
			_line.SetPosition(0, _hand.position);
			_line.SetPosition(1, transform.position);
			if (_flying)
			{
				_position += _velocity * Time.deltaTime;
				var direction = _position - _previous;
				var distance = direction.magnitude;
				direction /= distance;
				// Casts from _previous to the new position against _maskHit, so a hit between the
				// two points is found and not just one at the end point.
				if (distance > 0 && Physics.Raycast(_previous, direction, out _hit, distance, _maskHit))
				{
					_flying = false;

					// Resets any changed DropSpeed after each landing, so it only affects one
					// throw.
					DropSpeed = 1;
					_position = _hit.point;
					transform.position = _hit.point;

					if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item"))
					{
						_finalLook = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);
						_onCollide(HookDistanceAtCamInV2());
					}
					else
					{
						_onMiss();
						_eventMessage.Fire("HookNotEnoughDistance", EventMessageType.Timer);
					}
				}

				// Stores the transform's position from before this frame's move, or the hit point
				// after a hit; the next frame's ray starts here.
				_previous = transform.position;
				transform.position = _position;
				_velocity.y -= _gravity * Time.deltaTime;

				transform.rotation = Quaternion.LookRotation(direction);
			}
			else
			{
				// A landed hook grabs every collider on _mask within radius 1 on every frame. Each
				// grab turns off floating and picking, parents the item to the hook, tweens it to
				// the hook's center in 0.4 s and records it.
				var floatingItems = Physics.OverlapSphere(transform.position, 1, _mask);
				foreach (var item in floatingItems)
				{
					var floatingItemComponent = item.GetComponent<FloatingItemComponent>();

					// Nothing is grabbed while _movement's position is more than 300 units from
					// the origin.
					if (_movement.GetPosition().magnitude > 300) continue;

					if (floatingItemComponent)
					{
						floatingItemComponent.IsFloating = false;
					}

					var pickableItem = item.GetComponent<PickableComponent>();
					pickableItem.Disable();
					pickableItem.IsPickable = false;
					item.transform.SetParent(transform);
					item.transform.DOLocalMove(Vector3.zero, .4f);
					_pickable.Add(pickableItem);
				}
			}

			if (_pull) HookMoveToCam();
		}

		/// <summary>
		/// Quaternion.Lerp clamps its factor to 1, so at about 60 frames per second the turn to
		/// _finalLook is almost immediate. The move is horizontal only, keeping the hook's own
		/// height.
		/// </summary>
		private void HookMoveToCam()
		{
			if (transform.rotation != _finalLook)
				transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 60 * Time.deltaTime);

			transform.position = Vector3.MoveTowards(
				transform.position,
				new Vector3(_camera.position.x, transform.position.y, _camera.position.z),
				_speed / _hookBackSpeed * Time.deltaTime);
		}

		/// <summary>
		/// Distance in the XZ plane between the hook and the camera, ignoring height. It serves as
		/// both the landing value and the baseline for Press's pull ratio.
		/// </summary>
		private float HookDistanceAtCamInV2()
		{
			_vector2Temp1.Set(transform.position.x, transform.position.z);
			_vector2Temp2.Set(_camera.position.x, _camera.position.z);
			return Mathf.Clamp(Vector2.Distance(_vector2Temp1, _vector2Temp2), 0f, int.MaxValue);
		}

		/// <summary>
		/// Launch velocity is the local vector (0, 0.25, DropSpeed) scaled by the charge from
		/// Press, rotated by the camera's rotation and multiplied by _speed. With a charge of 1,
		/// DropSpeed 1 and _speed 10, the local velocity is (0, 2.5, 10). A charge of 0 leaves the
		/// hook just falling.
		/// </summary>
		public void Drop()
		{
			_line.positionCount = 2;
			transform.position = _hand.transform.position;
			transform.rotation = _camera.transform.rotation;

			gameObject.SetActive(true);
			_position = transform.position;
			var dir = transform.TransformDirection(new Vector3(0, 0.25f, DropSpeed) * _force);
			_velocity = _speed * dir;
			_previous = _position;
			_flying = true;
		}

		/// <summary>
		/// Hides the hook and sends tutorial analytics based on the first grabbed item. It destroys
		/// every grabbed item: non-special ones are returned by Uid, and special ones go to
		/// _getSpecial instead. It resets the state to None but leaves _pull as it is.
		/// </summary>
		public String[] Take()
		{
			gameObject.SetActive(false);

			if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialThatch")
			{
				_analyticsRaft.OnTutorialEvent("raft.thatch.collect." + _currentTutorialThatch);
				// Counts thatch collections, so successive events are numbered 1, 2, 3 and so on.
				_currentTutorialThatch++;
			}

			if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialBox")
			{
				_analyticsRaft.OnTutorialEvent("box.done");
			}

			_line.SetPosition(0, new Vector3(0, 0, 0));
			_line.SetPosition(1, new Vector3(0, 0, 0));
			var result = new List<string>();
			var addSpecile = false;
			for (int i = 0; i < _pickable.Count; i++)
			{
				if (_pickable[i].Special == false)
				{
					result.Add(_pickable[i].Uid);
				}
				else
				{
					_getSpecial.Fire(_pickable[i].Uid);
					addSpecile = true;
				}

				_pickable[i].Destroy();
			}

			_pickable.Clear();
			_state = HookState.None;


			// The failure message appears only when neither plain nor special items were caught.
			if (result.Count == 0 && addSpecile == false)
			{
				_eventMessage.Fire("HookingNotSucces", EventMessageType.Timer);
			}

			return result.ToArray();
		}

		public void Listen(Action<double> onCollide, Action onMiss)
		{
			_onCollide = onCollide;
			_onMiss = onMiss;
		}

		public void Unlisten()
		{
			_onCollide = null;
			_onMiss = null;
		}


		/// <summary>
		/// Each call moves the hook one step. From None it prepares the mesh and starts the charge
		/// timer. From Drop it records the pull baseline distance. From Pull it starts reeling,
		/// which lasts until StopPress.
		/// </summary>
		public void PressStart()
		{
			if (_state == HookState.None)
			{
				SetDropObjectMesh();
				_state = HookState.Drop;
				_pressTime = Time.time;
			}
			else if (_state == HookState.Drop)
			{
				_state = HookState.Pull;
				_hookStartPullDist = HookDistanceAtCamInV2();
			}
			else
			{
				_pull = true;
			}
		}

		/// <summary>
		/// Copies the mesh of the first MeshFilter under the arms drawer's current object. It skips
		/// the copy when there is no current object or its name matches the last one copied.
		/// </summary>
		private void SetDropObjectMesh()
		{
			var current = _armsDrawer.Current;
			if (current == null || _objectName == current.name) return;
			var mesh = current.GetComponentInChildren<MeshFilter>();
			_mesh.mesh = mesh.mesh;
			_objectName = current.name;
		}

		/// <summary>
		/// In Drop, the charge grows linearly over _actionTime: holding 0.05 s gives 0.5, and 0.1 s
		/// or more gives 1. In Pull, it is the current horizontal distance divided by the baseline,
		/// so 5 out of 20 gives 0.25, and a zero baseline gives 0. In any other state it is 0. The
		/// value is also kept for Drop.
		/// </summary>
		public float Press()
		{
			_force = 0;

			if (_state == HookState.Drop)
			{
				_force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0, 1);
			}
			else if (_state == HookState.Pull)
			{
				_force = (_hookStartPullDist == 0) ? 0 : HookDistanceAtCamInV2() / _hookStartPullDist;
			}

			return _force;
		}

		public void Release()
		{
		}

		public void StopPress()
		{
			_pull = false;
		}

		/// <summary>
		/// Returns to idle and stops any reeling, including the _pull flag that Take leaves set.
		/// </summary>
		public void HookDefaulState()
		{
			_state = HookState.None;
			StopPress();
		}
	}
}

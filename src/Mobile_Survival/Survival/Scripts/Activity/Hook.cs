/*
 * Drives a hook item that works either as a thrown hook for gathering pickables or as a melee
 * weapon. Check picks the mode: it is weapon mode while a shark attack is flagged or the player is
 * on an island, and Press uses that mode. In weapon mode, Press starts a cooldown timer and an
 * arms swing whose callback, Hit, damages whatever Check's centre-screen raycast found. In hook
 * mode, Press starts the DoAction coroutine. DoAction walks the State machine through charge,
 * drop, collide, pull and take, together with Release, OnCollide and OnMiss. Swimming, leaving the
 * game screen or a miss resets the cycle through DisableHook.
 */
using System;
using System.Collections;
using System.Linq;
using Acme.Gui.Signals;
using Acme.Utils;
using Construct.Replace;
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using Installers;
using Observer;
using Observer.Models;
using Other;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Weapon.Models;
using Tutorial;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
	public class Hook : AudioActivity, IActivityLerp
	{
		/// <summary>
		/// Current phase of the hook cycle. DoAction, Release, OnCollide, OnMiss and OnSwimming all
		/// change it.
		/// </summary>
		private State _state;
		private readonly HookDrawer _hook;
		private readonly PickablesManager _pickables;
		private readonly StackContainer _container;
		private readonly Arms _arms;
		private readonly HideBeltBar _onHideBeltBar;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly Signals.TutorialStepDone _tutorialStepDone;
		private readonly UnityHelper _unityHelper;
		private readonly AudioPlayer _audioPlayer;
		private readonly WeaponModels _weaponModels;
		private readonly DamageManager _damageManager;
		private readonly MovementController _movementController;
		private readonly GameTimer _gameTimer;
		private Cell _selected;
		/// <summary>
		/// Each of these delegates is subscribed to a handler that removes itself, so it fires once
		/// and is null afterwards, and the null checks then skip it.
		/// </summary>
		private Action _hookDrop;
		private Action _hookPull;
		private float _percent;
		private bool _isSwim;
		private bool _use;
		private Coroutine _routine;

		/// <summary>
		/// Zero means no weapon cooldown is running. Press sets it, and EndAttack clears it when
		/// the matching timer ends.
		/// </summary>
		private int _timerId;
		private float _timeForAttack;
		private float _range;
		private float _damageMin;
		private float _damageMax;
		private int _layerMask;
		private bool _asWeapon;
		private bool _defence;
		private bool _isCheck;
		/// <summary>
		/// Last collider hit by Check's raycast, which Hit damages.
		/// </summary>
		private Collider _enemyCollaider;

		/// <summary>
		/// Registered with the observer manager in the constructor. A hook throw starts only while
		/// its value is Finish.
		/// </summary>
		private Observable<ReplaceCondition> _conditionObserver = new Observable<ReplaceCondition>(nameof(ReplaceCondition));
        
		public Hook(
			HookDrawer hook,
			PickablesManager pickables,
			StackContainer container,
			Arms arms,
			HideBeltBar onHideBeltBar,
			Signals.Swimming onSwimming,
			ArmsData armsData,
			AudioPlayer audioPlayer,
			StatisticsAdd statisticsAdd,
			Signals.TutorialStepDone tutorialStepDone,
			UnityHelper unityHelper,
			WeaponModels weaponModels,
			DamageManager damageManager,
			MovementController movementController,
			SharkAttacked sharkAttacked,
			GameTimer gameTimer,
			ObserverManager observerManager,
			EndGameTimer endGameTimer
		)  : base(armsData, audioPlayer)
		{
			_hook = hook;
			_pickables = pickables;
			_container = container;
			_arms = arms;
			_onHideBeltBar = onHideBeltBar;
			_statisticsAdd = statisticsAdd;
			_tutorialStepDone = tutorialStepDone;
			_unityHelper = unityHelper;
			_weaponModels = weaponModels;
			_damageManager = damageManager;
			_movementController = movementController;
			_gameTimer = gameTimer;
			observerManager.RegisterObservable(ref _conditionObserver);
			endGameTimer.Listen(EndAttack);
            
			_hook.Listen(OnCollide, OnMissEvent);
			onSwimming.Listen(OnSwimming);
			_hookDrop += OnDropHook;
			_hookPull += OnPullHook;
			
			// Limits Check's raycast to colliders on the Enemy layer.
			_layerMask = LayerMask.GetMask("Enemy");

			sharkAttacked.Listen(OnDefence);
		}
        
		public string Icon { get { return _asWeapon ? "function_icon_04" : "function_icon_05"; } }

		public int Priority { get { return 200; } }

		private void OnDefence(bool attacked)
		{
			_defence = attacked;
		}

		private void OnMissEvent()
		{
			OnMiss();
		}

		/// <summary>
		/// Re-reads the selection on each call. For a Hook or MetalHook it draws the arms and
		/// reloads range, damage and cooldown, so Check and Hit use the current item's stats.
		/// </summary>
		public bool IsActual(Windows.ScreenState state)
		{
			if (state != Windows.ScreenState.Game)
			{
				// Leaving the game screen cancels any hook in progress and always reports not
				// actual.
				return Disable();
			}

			_selected = _container.Selected();
			var ret = _selected != null && _selected.Thing != null && (_selected.Thing.Use == Things.Enums.ThingUse.Hook || _selected.Thing.Use == Things.Enums.ThingUse.MetalHook);
			if (ret)
			{
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				UpdateAudioData(_selected.Thing.Uid.Uid);
				var model = _weaponModels.Get(_selected.Thing.Uid.Uid);
				_range = model.Range;
				_damageMin = model.MinDamage;
				_damageMax = model.MaxDamage;
				_timeForAttack = model.TimeForAttack;
			}
			return ret;
		}

		public void Act()
		{
			Press();
		}

		public float Press()
		{
			_use = true;
			// A throw already in flight blocks a new one, but _use is still set.
			if (_routine != null) return 0f;

			if (_asWeapon)
			{
				// A swing only starts when no cooldown is running, and the arms call Hit during
				// it.
				if (_timerId == 0)
				{
					_timerId = _gameTimer.StartWithoutSave(_timeForAttack, true);
					_arms.UseWeapon(Hit, PlayRandomInAudio);
				}
			}
			else
			{
				if (_hookDrop != null) _hookDrop();
				// DoAction checks this condition again before doing anything.
				if (_conditionObserver.Value == ReplaceCondition.Finish)
					_routine = _unityHelper.StartRoutine(DoAction());
			}
			return 0f;
		}

		private void EndAttack(int id)
		{
			if (id != _timerId) return;
			_timerId = 0;
		}

		private void Hit()
		{
			// Damage lands only if the last Check found an enemy. The amount is a random float
			// between the model's minimum and maximum.
			if (_asWeapon && _isCheck)
			{
				var damage = UnityEngine.Random.Range(_damageMin, _damageMax);
				if (_enemyCollaider)
				{
					_damageManager.DoDamage(_enemyCollaider.gameObject, damage);
					PlayRandomAttack();
				}
				_arms.Disable();
			}
		}

		public bool Check()
		{
			_asWeapon = _defence || _movementController.IsOnIsland();
			if (_asWeapon)
			{
				// Casts from the exact centre of the screen, out to the weapon's range.
				var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
				if (Physics.Raycast(ray, out RaycastHit hit, _range, _layerMask))
				{
					_enemyCollaider = hit.collider;
					// Besides being on the Enemy layer, the collider must carry the Enemy tag;
					// otherwise the method falls through to false.
					if (_enemyCollaider != null && _enemyCollaider.CompareTag("Enemy"))
					{
						_isCheck = true;
						return true;
					}
				}
			}
			_isCheck = false;
			return false;
		}

		private void OnDropHook()
		{
			_hookDrop -= OnDropHook;
		}

		private void OnPullHook()
		{
			_hookPull -= OnPullHook;
		}

		private void Take()
		{
			var items = _hook.Take();
			if (items.Length == 0) return;

			foreach (var uid in items)
			{
				_pickables.Take(uid);
			}
		}

		/// <summary>
		/// Setting Collide lets DoAction's waiting loop move on to pulling. The drop distance is
		/// reported as a statistic.
		/// </summary>
		private void OnCollide(double distance)
		{
			_state = State.Collide;
			PlayRandomActionAudio();
			_statisticsAdd.Fire("hook.dropDistance", distance);
			if (UITutorialView.IsStart)
			{
				_tutorialStepDone.Fire("HookDrop");
			}
		}

		/// <summary>
		/// Resets the cycle to None, stops the coroutine, redraws the held hook and recalls it from
		/// the drawer.
		/// </summary>
		private void OnMiss()
		{
			_state = State.None;
			_use = false;
			DisableHook();
			// Relies on _selected being set; Disable only calls this while a hook is selected.
			_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
			_hook.Take();
		}

		/// <summary>
		/// Always returns false, so IsActual can return its result directly.
		/// </summary>
		private bool Disable()
		{
			_use = false;
			if (_selected == null) return false;

			if (_selected.Thing != null)
			{
				if (_selected.Thing.Use == Things.Enums.ThingUse.Hook || _selected.Thing.Use == Things.Enums.ThingUse.MetalHook)
					OnMiss();
			}
			_selected = null;
			return false;
		}

		/// <summary>
		/// Entering water recalls the hook and resets its drawer and state.
		/// </summary>
		private void OnSwimming(bool isSwim)
		{
			_isSwim = isSwim;
			if (_isSwim)
			{
				_hook.Take();
				_state = State.None;
				_hook.HookDefaulState();
				DisableHook();
			}
		}

		private void DisableHook()
		{
			if (_routine != null)
			{
				_unityHelper.StopRoutine(_routine);
				_routine = null;
			}
			_arms.Disable();
			
			// While swimming the belt bar stays hidden.
			if (!_isSwim) _onHideBeltBar.Fire(false);
		}

		public bool IsUse() { return _use; }

		/// <summary>
		/// Phase one charges while the drawer's press value stays below 0.99; the first frame moves
		/// None to Drop, and Release then throws. Phase two waits for OnCollide, then goes Collide
		/// to Pull to DoPull on successive frames. Phase three reels in: once DoPull reaches 0.1 or
		/// less, the items are taken and Release returns the state to None.
		/// </summary>
		private IEnumerator DoAction()
		{
			// Stopped before any state changes, so a throw cannot begin unless the condition is
			// Finish.
			if (_conditionObserver.Value != ReplaceCondition.Finish) yield break;
			
			_percent = 0f;
			while (_percent < 0.99f)
			{
				if (_state == State.None)
				{
					_state = State.Drop;
					_hook.PressStart();
					_onHideBeltBar.Fire(true);
				}
				_percent = _hook.Press();
				yield return 0;
			}
			
			Release();
			// If the hook never collides, this loop keeps waiting until OnMiss or swimming stops
			// the routine.
			while (_state != State.DoPull)
			{
				if (_state == State.Collide)
				{
					_state = State.Pull;
					_hook.PressStart();	
				}
				else if (_state == State.Pull)
				{
					if (_hookPull != null) _hookPull();
					_state = State.DoPull;
					_hook.PressStart();
				}
				yield return 0;
			}

			// Here the state is DoPull, so Release stops the press and drops back to Pull, and the
			// next loop restarts the pull.
			Release();
			yield return 0;
			while (_percent > 0.1f)
			{
				if (_state == State.Pull)
				{
					if (_hookPull != null) _hookPull();
					_state = State.DoPull;
					_hook.PressStart();
				}
				_percent = _hook.Press();
				if (_state == State.DoPull && _percent <= 0.1f)
				{
					Take();
					PlayRandomOutAudio();
					DisableHook();
					_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
					_state = State.PullDone;
					Release();
				}
				yield return 0;
			}
			_routine = null;
		}

		/// <summary>
		/// In weapon mode it only clears _use. Otherwise it moves the cycle forward based on the
		/// current phase and leaves other phases unchanged. A NullReferenceException, for example
		/// with no selection, is logged instead of thrown.
		/// </summary>
		public void Release()
		{
			if (_asWeapon)
			{
				_use = false;
				return;
			}
			
			try
			{
				if (_state == State.None)
					return;
				else if (_state == State.Drop)
				{
					_state = State.DropDone;
					PlayRandomInAudio();
					// The arms play the throw and then call the drawer's Drop.
					_arms.Use(_selected.Thing.Use, _hook.Drop);
				}
				else if (_state == State.DoPull && _percent > 0.0f)
				{
					_hook.StopPress();
					_state = State.Pull;
				}
				else if (_state == State.PullDone && _percent <= 0.1f)
				{
					_state = State.None;
					_use = false;
					_hook.StopPress();
					if (UITutorialView.IsStart)
					{
						_tutorialStepDone.Fire("HookPull");
					}

				}
			}
			catch (NullReferenceException e)
			{
				Debug.LogError("[Hook.Release] " + e.Message);
			}
		}

		public void NotActual()
		{
			_use = false;
		}

		/// <summary>
		/// Phases in cycle order: a hook goes from None to Drop and DropDone, then Collide, then
		/// alternates Pull and DoPull, and ends with PullDone back to None.
		/// </summary>
		enum State
		{
			None,
			Drop,
			DropDone,
			Collide,
			Pull,
			DoPull,
			PullDone
		}
	}
}

/*
 * Drives a shark enemy that patrols waypoints underwater using DOTween moves. It can also charge a
 * submerged player, or swim to the nearest attackable object on the water surface, and it reports
 * each outcome through EnemyActionDone keyed by its uid. Idle, MoveTo and MoveToNearObject only
 * set mode flags and a target; Update reads those flags every frame and moves the transform, while
 * patrol runs as a chain of tweens that re-arms itself on completion. The tweens and Update share
 * _needDeep and _actRotation, which suspend the obstacle check while a dive or turn is in
 * progress. Idle must run first, since it fetches the Waypoints and Animator components the other
 * paths use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using ModestTree;
using Other;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
  public class SharkMove : MonoBehaviour, IEnemyMove, IEnemyAct
  {
    /// <summary>
    /// Patrol depth below the waypoints; Idle restores _deep to it and obstacle avoidance dives to
    /// 1.4 times it.
    /// </summary>
    [SerializeField] private float _normalDeep;
    /// <summary>
    /// Layers treated as attack targets, both when choosing the nearest object and when detecting
    /// contact during a raft attack.
    /// </summary>
    [SerializeField] private LayerMask _layerForAttack;

    [Inject] private Builder _builder;
    [Inject] private EnemyActionDone _enemyActionDone;
    [Inject] private Movement _player;

    private Waypoints _patrolWayPoints;
    private Animator _animator;
    private Vector3 _nextPoint;
    private bool _patrol;
    private bool _moveToAttack;
    private bool _moveToPlayer;
    private float _speed;
    private float _deep;
    private float _acceleration;
    private Vector3 _target;
    private bool _newPlayer;
    private bool _needDeep;
    private bool _actRotation;
    private string _uid;
    private bool _isPause;
    /// <summary>
    /// Frame counter so the obstacle sphere test runs on every third Update only.
    /// </summary>
    private int _missFrames;

    /// <summary>
    /// Returns to patrol by stopping running tweens and chase modes and resetting depth. On the
    /// first call only, it caches components, places the shark at waypoint 0 offset by (-16, -3,
    /// -16) and faces waypoint 1. Expects parameters[0] to be the speed as an integer string.
    /// </summary>
    public void Idle(params string[] parameters)
    {
      CheckParameters(parameters);

      transform.DOKill();
      _moveToAttack = false;
      _moveToPlayer = false;
      _deep = _normalDeep;
      if (_patrolWayPoints == null)
      {
        _patrolWayPoints = GetComponent<Waypoints>();
        _animator = GetComponent<Animator>();
        transform.position = _patrolWayPoints.GetPoint(0) + new Vector3(-16, -3, -16);
        transform.LookAt(_patrolWayPoints.GetPoint(1));
        Listen();
      }

      _animator.SetBool("Attack", false);
      _patrol = true;
      // Starts the self-repeating patrol tween chain; _patrol must be set just before, since
      // NextPoint returns at once when it is false.
      NextPoint();
    }

    private void CheckParameters(string[] parameters)
    {
      // Parsed as int, so a value such as "2.5" throws a FormatException, and an empty array
      // throws before anything else in Idle runs.
      _speed = int.Parse(parameters[0]);
      _newPlayer = false;
    }

    public void StartAnimation(string uid, Action endAnimation = null)
    {
    }

    /// <summary>
    /// Switches to the raft attack mode aimed at the nearest surface object; when GetNearObject
    /// finds none it returns without changing the current mode, so patrol keeps going.
    /// </summary>
    public void MoveToNearObject(float acceleration, Action endMove)
    {
      try
      {
        if (gameObject == null || transform == null)
        {
          return;
        }

        _target = GetNearObject();
        if (_target.Equals(Vector3.negativeInfinity))
        {
          return;
        }

        _patrol = false;
        // Kills patrol tweens so they stop moving the transform while Update drives RaftAttack.
        transform.DOKill();
        _acceleration = acceleration;
        _moveToPlayer = false;
        _moveToAttack = true;
      }
      catch (NullReferenceException err)
      {
        _moveToAttack = false;
        Debug.LogError("Error " + err.Message);
      }
    }

    /// <summary>
    /// Switches to chasing the player; PlayerAttack re-reads the player position every frame, so
    /// _target here is only a starting value. Clearing _actRotation lets obstacle checks run during
    /// the chase.
    /// </summary>
    public void MoveTo(float acceleration, Action startAttack = null)
    {
      _patrol = false;
      _moveToAttack = false;
      _actRotation = false;
      _target = _player.transform.position;
      transform.DOKill();
      _acceleration = acceleration;
      _moveToPlayer = true;
    }

    public void SetUid(string uid)
    {
      _uid = uid;
    }

    /// <summary>
    /// Per-frame dispatcher over the mode flags; the player chase returns early, so it never
    /// reaches the AddAction report below.
    /// </summary>
    private void Update()
    {
      if (_isPause)
      {
        return;
      }

      if (_patrol || _moveToPlayer)
      {
        CheckObjectsBeforeUs();
      }

      if (_moveToPlayer)
      {
        PlayerAttack();
        return;
      }

      if (_moveToAttack)
      {
        RaftAttack();
      }

      if (_patrol || _moveToAttack)
      {
        // During patrol or a raft attack, a player at or below y = 0 raises AddAction on each
        // frame this holds while _newPlayer is false.
        if (_player.transform.position.y <= 0 && _newPlayer == false)
        {
          _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
        }
      }
    }

    private void ChangeAngleForLimit()
    {
      if (transform.eulerAngles.x < -45f)
      {
        transform.eulerAngles = new Vector3(-45f, transform.eulerAngles.y, transform.eulerAngles.z);
      }

      if (transform.eulerAngles.x < 315f)
      {
        transform.eulerAngles = new Vector3(315f, transform.eulerAngles.y, transform.eulerAngles.z);
      }
    }

    /// <summary>
    /// Runs a 1.5-unit sphere test against the Foundation and Item layers on every third frame,
    /// unless a dive or turn is underway. On a hit at normal depth it dives: with _normalDeep 5,
    /// _deep becomes 7 and the shark tweens to y = -7 over 0.8 s while _needDeep blocks repeats. A
    /// clear test resets _deep, which the next NextPoint uses for its target height.
    /// </summary>
    private void CheckObjectsBeforeUs()
    {
      if (_needDeep || _actRotation)
      {
        return;
      }

      _missFrames += 1;
      if (_missFrames < 3)
      {
        return;
      }

      _missFrames = 0;

      LayerMask mask = LayerMask.GetMask("Foundation", "Item");
      bool hitSomething = Physics.CheckSphere(transform.position, 1.5f, mask);

      if (hitSomething)
      {
        if (_deep == _normalDeep)
        {
          _deep = _deep * 1.4f;
          transform.DOLookAt(_patrolWayPoints.GetCurrentPoint() + Vector3.down * _deep, 0.8f);
          _needDeep = true;
          transform.DOMoveY(-_deep, 0.8f).
            OnComplete(() =>
            {
              _needDeep = false;
              return;
            });
        }
      }
      else
      {
        _deep = _normalDeep;
      }
    }

    /// <summary>
    /// Fails the action once the player rises above y = 0. Otherwise it steps toward the player by
    /// speed × deltaTime × acceleration, e.g. 4 × 0.02 × 2 = 0.16 units. Within 1.6 units it
    /// reports Done and turns to look slightly above the player.
    /// </summary>
    private void PlayerAttack()
    {
      if (_player.transform.position.y > 0)
      {
        _moveToPlayer = false;
        _enemyActionDone.Fire(_uid, TypeEndAction.Fail);
        return;
      }

      _target = _player.transform.position;

      float delta = _speed * Time.deltaTime * _acceleration;
      transform.position = Vector3.MoveTowards(transform.position, _target, delta);
      transform.LookAt(_target);

      float distance = (transform.position - _target).magnitude;
      if (distance <= 1.6f)
      {
        _moveToPlayer = false;
        transform.DOLookAt(_target + Vector3.up * 0.7f, 0.5f);

        _enemyActionDone.Fire(_uid, TypeEndAction.Done);
      }
    }

    /// <summary>
    /// Moves toward _target the same way as PlayerAttack. The move ends on touching any
    /// _layerForAttack collider within 1.1 units, or on reaching the exact target point. The
    /// sentinel check keeps MoveTowards away from an infinite target.
    /// </summary>
    private void RaftAttack()
    {
      if (_target.Equals(Vector3.negativeInfinity))
      {
        return;
      }

      float delta = _speed * Time.deltaTime * _acceleration;
      transform.position = Vector3.MoveTowards(transform.position, _target, delta);
      transform.LookAt(_target);

      Collider[] overlaps = Physics.OverlapSphere(transform.position, 1.1f, _layerForAttack);
      if (overlaps.Length > 0)
      {
        OnEndMove();
        return;
      }

      if (transform.position == _target)
      {
        OnEndMove();
      }
    }

    /// <summary>
    /// Ends the raft attack; setting _actRotation suspends obstacle checks until a patrol look
    /// tween reaches OnEndRotation or MoveTo clears it.
    /// </summary>
    private void OnEndMove()
    {
      _moveToAttack = false;
      _actRotation = true;
      transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
      _enemyActionDone.Fire(_uid, TypeEndAction.Done);
    }

    /// <summary>
    /// Picks the nearest _layerForAttack collider within 1000 units whose y is exactly 0, after
    /// dropping the first one whose name contains "Boat". Every failure, including a caught
    /// NullReferenceException, returns Vector3.negativeInfinity, which callers compare with Equals
    /// as a no-target sentinel.
    /// </summary>
    private Vector3 GetNearObject()
    {
      try
      {
        if (gameObject == null || transform == null)
        {
          return Vector3.negativeInfinity;
        }

        Collider[] overlaps = Physics.OverlapSphere(transform.position, 1000f, _layerForAttack);

        if (overlaps == null)
        {
          return Vector3.negativeInfinity;
        }

        if (overlaps.Length > 0)
        {
          var lerp = overlaps.ToList().FindAll(f =>
          {
            if (f == null)
            {
              return false;
            }

            return f.transform.position.y == 0;
          });

          if (lerp == null || lerp.Count == 0)
          {
            Debug.Log("[SharkMove] Error find object for attack");
            return Vector3.negativeInfinity;
          }

          if (lerp.Count > 0)
          {
            foreach (var coll in lerp)
            {
              if (coll.gameObject != null && coll.gameObject.name.Contains("Boat"))
              {
                lerp.Remove(coll);
                // The break is required because removing from the list while the foreach keeps
                // iterating would throw; it also means only one Boat match is dropped.
                break;
              }
            }
          }

          var ordList = lerp.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));

          if (ordList.IsEmpty())
          {
            return Vector3.negativeInfinity;
          }

          var last = ordList.FirstOrDefault();
          if (last == null)
          {
            Debug.Log("[SharkMove] Error find object for attack");
            return Vector3.negativeInfinity;
          }

          return last.transform.position;
        }

        Debug.Log("[SharkMove] Error find object for attack");
        return Vector3.negativeInfinity;
      }
      catch (NullReferenceException e)
      {
        Debug.LogError("Null in [SharkMove].GetNearObject!!! " + e.Message);
        return Vector3.negativeInfinity;
      }
    }

    /// <summary>
    /// Runs one patrol leg: targets the next waypoint lowered by _deep, turns over 2 s, then moves
    /// linearly and calls itself on arrival. The loop continues until _patrol is cleared or the
    /// tweens are killed.
    /// </summary>
    private void NextPoint()
    {
      if (!_patrol)
      {
        return;
      }

      _nextPoint = _patrolWayPoints.GetNextPoint() + Vector3.down * _deep;

      float time = GetTime(_nextPoint);

      transform.DOLookAt(_nextPoint, 2f).OnComplete(OnEndRotation);

      transform.DOMove(_nextPoint, time).SetEase(Ease.Linear)
        .OnComplete(NextPoint);

      // Resizes the waypoint area from the builder's recommended distance on every leg.
      _patrolWayPoints.SetSizeArea(_builder.GetRecommenedDistance());
    }

    private void OnEndRotation()
    {
      _actRotation = false;
    }

    /// <summary>
    /// Leg duration is distance over speed, with speed doubled past 150 units: at _speed 10, 100
    /// units take 10 s and 300 units take 15 s.
    /// </summary>
    private float GetTime(Vector3 endPoint)
    {
      float diff = (endPoint - transform.position).magnitude;
      float speed = diff > 150 ? _speed * 2 : _speed;
      return diff / speed;
    }

    /// <summary>
    /// Clears every mode, kills tweens and disables the animator.
    /// </summary>
    public void Stop()
    {
      _moveToAttack = false;
      _moveToPlayer = false;
      _actRotation = false;
      _patrol = false;
      transform.DOKill();
      _animator.enabled = false;
    }

    /// <summary>
    /// Pause and Resume only flip the flag that Update checks; repeated calls change nothing.
    /// </summary>
    public void Pause()
    {
      if (_isPause)
      {
        return;
      }

      _isPause = true;
    }

    public void Resume()
    {
      if (!_isPause)
      {
        return;
      }

      _isPause = false;
    }

    /// <summary>
    /// Only index 1 acts: the shark sinks to y = -0.5 and rolls 180° on z over 0.75 s, then reports
    /// Done; other indices report nothing.
    /// </summary>
    public void StartAnimation(int index, Action endAnimation)
    {
      if (index == 1)
      {
        transform.DOMoveY(-0.5f, 0.75f);
        transform.DORotate(new Vector3(0, 0, 180), 0.75f, RotateMode.Fast).OnComplete(OnEndAnimation);
      }
    }

    private void OnEndAnimation()
    {
      _enemyActionDone.Fire(_uid, TypeEndAction.Done);
    }

    public void Listen()
    {
    }

    public void Unlisten()
    {
    }

    public void Move(Vector3 point, float time)
    {
    }

    /// <summary>
    /// A trigger contact on layer 0 or 19 ends a raft attack early, alongside the overlap check in
    /// RaftAttack.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
      if (!_moveToAttack)
      {
        return;
      }

      if (other.gameObject.layer == 0 || other.gameObject.layer == 19)
      {
        OnEndMove();
      }
    }
  }
}

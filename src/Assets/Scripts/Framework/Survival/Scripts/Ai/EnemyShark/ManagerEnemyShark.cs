/*
 * Drives a shark enemy as a marker-driven state machine: ActionStart runs the action for the
 * current _markerForSequence, from idling and circling the raft, through chewing a raft piece or
 * biting the player, to dying and becoming a pickable drop. Raft-side work goes to the SharkAttack
 * on the same object, and the nearest construction it finds is removed through the builder. A game
 * timer paces repeat attacks, and its end event re-arms SharkAttack. Damage that drops HP to 80%
 * during a raft attack makes the shark retreat, and healing runs through DoDamage with negative
 * amounts.
 */
using System.Collections.Generic;
using Acme.Gui.Signals;
using Acme.Utils;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using Installers;
using Quests;
using Setting;
using Statistics;
using Statistics.Signals;
using Survival.Ai;
using Survival.Ai.Enemy.Interfaces;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    public class ManagerEnemyShark : BaseEnemyManager
    {
        /// <summary>
        /// Used both as the restore duration handed to _damageable and as the number of equal parts
        /// the missing HP is split into in RestoreHP.
        /// </summary>
        private const float TIME_TO_RESTORE_HEALTH = 5;

        [Inject] private StatisticEvent _statisticEvent;
        [Inject] private StatisticsInc _statisticsInc;
        [Inject] private StatisticsManager _statistics;
        [Inject] private EventMessage _eventMessage;

        [Inject] private Builder _builder;
        [Inject] private PlayerManager _playerManager;
        [Inject] private TutorialManager _tutorialManager;
        [Inject] private EnemySpawingManager _enemySpawingManager;
        [Inject] private GameTimer _gameTimer;
        [Inject] private EndGameTimer _endGameTimer;

        /// <summary>
        /// Passed to the game timer after a retreat or on first start; DELAY_ATTACK_IF_PLAYER_FOOL
        /// is the shorter wait used after a successful raft bite.
        /// </summary>
        private const int DELAY_NEXT_ATTACK = 600;
        private const int DELAY_ATTACK_IF_PLAYER_FOOL = 180;

        [Inject] private SharkAttacked _sharkAttacked;

        /// <summary>
        /// HP captured when healing starts, so each partial heal uses the same missing amount even
        /// as _currentHp rises.
        /// </summary>
        private float _fixedHP = 0;
        private bool _newPlayer = false;

        /// <summary>
        /// Id of the latest next-attack timer; restarting overwrites it, so the ends of older
        /// timers are ignored in OnEndGameTimer.
        /// </summary>
        private int _timerNextAttack;

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            // Retreat happens only while alive and chewing the raft (marker 2): at MaxHP 100 a hit
            // leaving 80 HP triggers it, one leaving 81 does not. Negative healing amounts also
            // pass through here.
            if (_currentHp > 0 && _currentHp <= _model.MaxHP * 0.8 && _markerForSequence == 2)
            {
                _attack.Stop();
                _enemyDestroy.Fire(this);
                // Reports the action as failed rather than done, and schedules the full delay
                // before the next attack.
                _actionDone.Fire(GetUid, TypeEndAction.Fail);
                _statisticsInc.Fire("Shark.SailAway");
                _eventMessage.Fire("SharkAttack",EventMessageType.Finish);

                StartTimerNextAttack(DELAY_NEXT_ATTACK);
                _sharkAttacked.Fire(false);
            }
        }

        public override void ActionStart()
        {
            // First activation only: the timer listener, step table and new-player flag are set up
            // once per instance.
            if (_sequence == null)
            {
                _endGameTimer.Listen(OnEndGameTimer);
                GenerateLogic();
                _newPlayer = CheckNewPlayer();
                
                // New players get no initial attack timer.
                if (_newPlayer == false)
                {
                    StartTimerNextAttack(DELAY_NEXT_ATTACK);
                }
            }
            switch (_markerForSequence)
            {
                // Idle: healing starts, and the "newplayer" argument is passed to the idle
                // movement for players still early in the tutorial.
                case 0:
                    _damageable.DestroyEnemyMarker();
                    StartRestoreHP();
                    _move.Idle(_model.MovementSpeed.ToString(), _newPlayer ? "newplayer" : string.Empty);
                    break;
                case 1:
                    StartRestoreHP();
                    _move.MoveToNearObject();
                    break;
                // Raft attack: SharkEvent runs before MeleeAttack and supplies its "normal" mode.
                case 2:
                    _damageable.CreateEnemyMarker(true);
                    _enemyCreate.Fire(this);
                    _sharkAttacked.Fire(true);
                    _attack.MeleeAttack(SharkEvent());
                    break;
                // Raft bite finished: the nearest construction is removed and the short delay is
                // used before the next attack.
                case 3:
                    _attack.Stop();
                    _enemyDestroy.Fire(this);
                    RaftDestroy();
                    _actionDone.Fire(GetUid, TypeEndAction.Done);

                    StartTimerNextAttack(DELAY_ATTACK_IF_PLAYER_FOOL);

                    break;
                case 4:
                    // Steps 4 and 5 alternate moving and biting the player; bite damage and rate
                    // come from ScoreDamage and the model's attack speed.
                    StartRestoreHP();
                    _move.MoveTo(3);
                    break;
                case 5:
                    _attack.MeleeAttack("player", ScoreDamage().ToString(), _model.AttackSpeed.ToString());
                    break;
                // Dying: healing and markers stop and an animation plays; reached from OnDie.
                case 6:
                    _damageable.StopRestoreHP();
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.Stop();
                    _move.StartAnimation(1);
                    break;
                // Carcass: becomes a drop container and stops listening to timer ends.
                case 7:
                    _damageable.StopRestoreHP();
                    _damageable.CreateMarkerForPickUp();
                    MakePickable();
                    _move.Stop();
                    _attack.Stop();
                    _endGameTimer.Unlisten(OnEndGameTimer);
                    break;
            }
        }

        private void StartTimerNextAttack(int delayForNextAttack)
        {
            _timerNextAttack = _gameTimer.StartWithoutSave(delayForNextAttack);
        }

        /// <summary>
        /// Only the current next-attack timer counts, and a dead shark (marker 6 or above) ignores
        /// it; otherwise SharkAttack starts its one-second wait.
        /// </summary>
        private void OnEndGameTimer(int id)
        {
            if (id != _timerNextAttack)
                return;

            if (_attack != null && _markerForSequence < 6)
            {
                _attack.StartTimerForNextAttack();
            }
        }

        /// <summary>
        /// Resets to step 0 and wires the model and uid into the components before running the
        /// first action, which also initialises the sequence if needed.
        /// </summary>
        public override void StartEnemy()
        {
            _markerForSequence = 0;
            abs = false;
            _damageable.SetModel(_model);
            _attack.SetUid(GetUid);
            _move.SetUid(GetUid);
            ActionStart();
        }

        /// <summary>
        /// True only when the player JSON exists, the tutorial manager is present and the current
        /// tutorial index is below 3.
        /// </summary>
        private bool CheckNewPlayer()
        {
            if (_playerManager.GetPlayerJson() == null || _tutorialManager == null ||
                _tutorialManager.CurrentTutorial() >= 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the object onto the DropContainer layer and enables the drop container so it can
        /// be collected.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Hides and locks the health bar, then runs step 6 directly before telling the spawner to
        /// restart the shark.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            _markerForSequence = 6;
            ActionStart();
            _enemySpawingManager.SharkRestart();
        }

        private void StartRestoreHP()
        {
            // Skips healing at full HP.
            if (_currentHp < _model.MaxHP)
            {
                _fixedHP = _currentHp;
                _damageable.RestoreHP(TIME_TO_RESTORE_HEALTH, RestoreHP);
            }
        }

        /// <summary>
        /// Called back by _damageable: intermediate calls heal a fifth of the HP missing at start,
        /// and the final call heals a full MaxHP. Example: MaxHP 100 and _fixedHP 40 give 12 per
        /// intermediate call.
        /// </summary>
        private void RestoreHP(bool endRestore)
        {
            if (endRestore)
            {
                DoDamage(-_model.MaxHP);
            }
            else
            {
                DoDamage(-(_model.MaxHP - _fixedHP) / TIME_TO_RESTORE_HEALTH);
            }
        }

        /// <summary>
        /// Asks SharkAttack for the nearest ground-level construction; if none is found nothing is
        /// removed, but the statistics and messages still fire.
        /// </summary>
        private void RaftDestroy()
        {
            var bitten = _obj.GetComponent<SharkAttack>().GetNearObject();
            if (bitten != null)
            {
                _builder.RemoveObject(bitten.Uid);
            }
            _statisticsInc.Fire("shark.destroyBuild");
            _eventMessage.Fire("SharkAttack",EventMessageType.Finish);
            _eventMessage.Fire("SharkDestroy",EventMessageType.Timer);
            _sharkAttacked.Fire(false);
        }

        /// <summary>
        /// Fires the attack-start statistics and message and returns the parameter that selects
        /// raft mode in SharkAttack.
        /// </summary>
        private string SharkEvent()
        {
            _statisticsInc.Fire("shark.event");
            _eventMessage.Fire("SharkAttack",EventMessageType.Start);
            return "normal";
        }

        /// <summary>
        /// Steps numbered 0–7 match the cases in ActionStart.
        /// </summary>
        private void GenerateLogic()
        {
            _sequence = new List<Step>();
            _sequence.Add(new Step(0, 1, 0, 4));
            _sequence.Add(new Step(1, 2, 0, 4));
            _sequence.Add(new Step(2, 3, 0));
            _sequence.Add(new Step(3, 0, 0));
            _sequence.Add(new Step(4, 5, 0, 4));
            _sequence.Add(new Step(5, 4, 0));
            _sequence.Add(new Step(6, 7, -1));
            _sequence.Add(new Step(7, -1, -1));

        }
    }
}

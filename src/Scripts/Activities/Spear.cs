/*
 * Spear activity. When the selected container cell holds a spear, it draws the spear in the arms
 * and loads range, damage bounds and attack time from a cloned weapon model. Press starts a game
 * timer for the attack and plays the arms' use animation, whose callbacks run Hit and an audio
 * clip. Hit damages only the collider found by the last Check raycast, and only if that collider
 * was tagged Enemy. The end-game timer signal clears the timer id so that the next Press can
 * attack again.
 */
namespace Survival.Activities
{
    using Ai.Enemy;
    using Containers.Controllers;
    using Containers.Models;
    using DamageSystem;
    using Installers;
    using Models;
    using Other;
    using Setting.Models;
    using Signals;
    using Statistics.Signals;
    using Things.Enums;
    using UnityEngine;
    using Utils;
    using Survival.Weapon.Models;
    using Windows;
    using Acme.Utils;

    public class Spear : Weapon, IActivityLerp
    {
        private readonly StackContainer _container;
        private Cell _selected;
        private readonly Arms _arms;
        private readonly GameSettings _settings;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DamageManager _damageManager;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;

        private int _timerId;
        private float _timeForAttack;
        private float _range;
        private float _damageMin;
        private float _damageMax;
        private int _layerMask;
        private Collider _coll;
        private bool _isCheck;
        private WeaponModel _model;
        private bool _isUse;
        private Cell _alreadySelected;

        public Spear(StackContainer container, Arms arms, ArmsData armsData, AudioPlayer audioPlayer, GameSettings settings, DamageManager damageManager,StatisticsAdd statisticsAdd, GameTimer gameTimer, EndGameTimer endGameTimer) : base(armsData, audioPlayer)
        {
            _container = container;
            _arms = arms;
            _settings = settings;
            _statisticsAdd = statisticsAdd;
            _damageManager = damageManager;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _endGameTimer.Listen(EndAttack);
            // The ray stops at the first hit on either layer, so a Default-layer object in front
            // of an enemy makes Check return false.
            _layerMask = LayerMask.GetMask("Enemy", "Default");
        }

        public string Icon => "function_icon_04";
        public int Priority => 600;

        public bool IsActual(ScreenState state)
        {
            // Outside the normal screen the activity is never actual, and any selection is
            // dropped.
            if (state != ScreenState.Normal)
            {
                if (_selected == null)
                    return false;
                _selected = null;
                return false;
            }
            _selected = _container.Selected();
            var result = _selected != null && _selected.Thing != null && _selected.Thing.Use == ThingUse.Spear;
            if (!result)
                return false;

            _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
            // The draw call runs on every check, but stats, audio and weapon data reload only when
            // the selected cell changes.
            if (_alreadySelected == _selected)
                return true;

            _alreadySelected = _selected;
            _statisticsAdd.Fire("player.get.spear", 1);
            UpdateAudioData(_selected.Thing.Uid.Uid);
            _model = GetWeapon(_selected.Thing.Uid.Uid);
            _range = _model.Range;
            _damageMin = _model.MinDamage;
            _damageMax = _model.MaxDamage;
            _timeForAttack = _model.TimeForAttack;
            return true;
        }

        public void Act()
        {
            Press();
        }
        
        public bool Check()
        {
            // The ray goes from the main camera through the center of the screen and reaches only
            // as far as the weapon range.
            var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            if (Physics.Raycast(ray, out var hit, _range, _layerMask))
            {
                _coll = hit.collider;
                if (_coll != null && _coll.CompareTag("Enemy"))
                {
                    _isCheck = true;
                    return true;
                }
            }

            _isCheck = false;
            return false;
        }

        private void Hit()
        {
            if (_isCheck)
            {
                // This uses the result of the last Check rather than a fresh cast; the float Range
                // returns a value between min and max.
                var damage = Random.Range(_damageMin, _damageMax);
                if (_coll != null)
                {
                    _damageManager.DoDamage(_coll.gameObject, damage);
                    PlayRandomActionAudio();
                }
            }
        }

        public bool IsUse()
        {
            return _isUse;
        }

        private void EndAttack(int id)
        {
            // Timers other than the one this spear started are ignored.
            if (id != _timerId)
                return;
            _timerId = 0;
        }

        public float Press()
        {
            _isUse = true;
            // While an attack timer is running, a press only marks the weapon as in use; the
            // return value is zero either way.
            if (_timerId != 0)
                return 0F;
            _timerId = _gameTimer.StartWithoutSave(_timeForAttack);
            _arms.UseWeapon(Hit,PlayRandomInAudio);
            return 0F;
        }

        public void Release()
        {
            _isUse = false;
        }

        public void NotActual()
        {
            _isUse = false;
        }
    }
}

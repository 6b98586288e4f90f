/*
 * Lets a selected axe either strike an enemy or dismantle a built construction. IsActual reads the
 * selected inventory cell on each call and, when it holds an axe, draws it in the arms and loads
 * range, damage and attack time from the weapon model. Check raycasts from the screen centre and
 * records whether an enemy was hit. Press starts an attack timer that is not saved and hands Hit
 * to the arms as a callback, and Hit reuses the collider and flag from the last Check. The
 * EndGameTimer signal clears the timer id so that the next Press can attack again.
 */
using System;
using System.Linq;
using Acme.Gui.Signals;
using Acme.Utils;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using Installers;
using Observer;
using Observer.Models;
using Other;
using Setting.Models;
using Statistics.Signals;
using Things.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
	public class Axe : Weapon, IActivityLerp
    {
	    private readonly StackContainer _container;
	    private Cell _selected;
	    private readonly Arms _arms;
	    private readonly Builder _building;
	    private readonly Things.Models.Items _itemsDB;
	    private readonly Survival.Weapon.Models.WeaponModels _weaponsDB;
	    private readonly Signals.AddItem _addItem;
	    private readonly DamageManager _damageManager;
	    private readonly GameSettings _settings;
	    private readonly GameTimer _gameTimer;
	    private readonly EndGameTimer _endGameTimer;
	    /// <summary>
	    /// Attack duration from the weapon model, passed to the game timer by each Press that
	    /// starts an attack.
	    /// </summary>
	    private float _timeForAttack;
	    /// <summary>
	    /// Id of the running attack timer, 0 when there is none; Press starts a new attack only
	    /// while it is 0.
	    /// </summary>
	    private int _timerId;
	    /// <summary>
	    /// Construction uid being chopped and the count of repeated hits on it; Hit uses the pair
	    /// to require three hits in a row.
	    /// </summary>
	    private string _buildUid;
	    private int _hitCount;
	    /// <summary>
	    /// Layers searched when chopping structures, separate from the Enemy/Default mask used by
	    /// Check.
	    /// </summary>
	    private readonly int _layerMask;
	    private float _range;
	    private float _damageMin;
	    private float _damageMax;
	    private Collider _coll;
	    private bool _isCheck;
	    private Survival.Weapon.Models.WeaponModel _model;
	    
	    public Axe(StackContainer container, Arms arms, Builder building, Things.Models.Items itemsDB, AudioPlayer audioPlayer, DamageManager damageManager,  GameSettings settings, ArmsData armsData, Signals.AddItem addItem, GameTimer gameTimer, EndGameTimer endGameTimer)
		    : base(armsData, audioPlayer)
        {
	        this._container = container;
	        this._arms = arms;
	        this._building = building;
	        this._itemsDB = itemsDB;
	        this._addItem = addItem;
	        this._damageManager = damageManager;
	        this._settings = settings;
	        this._gameTimer = gameTimer;
	        this._endGameTimer = endGameTimer;
	        // Only the timer started by this axe clears _timerId, as EndAttack compares ids.
	        _endGameTimer.Listen(EndAttack);
	        this._layerMask = LayerMask.GetMask("Default", "Foundation", "Station", "Wall", "Barricade");
        }
        
	    public string Icon { get { return "function_icon_04"; } }

	    public int Priority { get { return 601; } }

	    public bool IsActual(Windows.ScreenState state)
	    {
		    // Off the game screen the axe is never actual, and a held selection is dropped so it
		    // is read again on return.
		    if (state != Windows.ScreenState.Game)
		    {
			    if (_selected == null) return false;
			    _selected = null;
			    return false;
		    }

		    _selected = _container.Selected();
		    var ret = _selected != null && _selected.Thing != null && _selected.Thing.Use == Things.Enums.ThingUse.Axe;
		    
		    if (ret)
		    {
			    _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
			    UpdateAudioData(_selected.Thing.Uid.Uid);

			    // Stats are reloaded on every actual call, so switching to a different axe changes
			    // range and damage at once.
			    _model = GetWeapon(_selected.Thing.Uid.Uid);
			    _range = _model.Range;
			    _damageMin = _model.MinDamage;
			    _damageMax = _model.MaxDamage;
			    _timeForAttack = _model.TimeForAttack;
		    }

		    return ret;
	    }

	    public void Act()
	    {
		    Press();
	    }

	    public bool Check()
	    {
		    var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		    // The collider and flag saved here are read later by Hit, so the result of the last
		    // Check decides what a swing does.
		    if (Physics.Raycast(ray, out RaycastHit hit, _range, LayerMask.GetMask("Enemy", "Default")))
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
			    // Damage is drawn between the model's minimum and maximum on each hit.
			    var damage = UnityEngine.Random.Range(_damageMin, _damageMax);
			    _damageManager.DoDamage(_coll.gameObject, damage);
			    PlayRandomActionAudio();
		    }
		    else
		    {
			    var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
			    // Structures are reached at twice the weapon range, and trigger colliders are
			    // ignored.
			    if (Physics.Raycast(ray, out RaycastHit hit, _range * 2.0f, _layerMask, QueryTriggerInteraction.Ignore))
			    {
				    var coll = hit.collider;
				    if (coll != null)
				    {
					    Debug.Log("Collider name = " + coll.name);
					    var obj = GetParentObject(hit.transform);
					    if (obj == null) return;

					    var construction = obj.GetComponent<ConstructionInstance>();
					    // Only constructions without a station UI component can be chopped.
					    if (!construction || construction.GetComponent<UIStationComponent>()) return;
            
					    // Trace: the first hit on construction A sets _buildUid to A with count 0,
					    // the second raises it to 1, the third to 2 and removes A. Hitting another
					    // construction restarts the count.
					    if (_buildUid == construction.Uid && _hitCount < 2) _hitCount++;
            
					    if (_buildUid == construction.Uid && _hitCount >= 2)
					    {
						    var recipe = _itemsDB.GetRecipe(construction.Element);
						    if (_building.RemoveObject(construction.Uid) && recipe != null)
						    {
							    var ingrs = recipe.Ingredients.Where(i => !string.IsNullOrEmpty(i.Thing.Uid));
							    foreach (var ingr in ingrs)
							    {
								    // Half of each ingredient is returned, rounded up: an amount
								    // of 5 gives 3, an amount of 1 gives 1.
								    var count = Mathf.CeilToInt(ingr.Amount / 2.0f);
								    _addItem.Fire(ingr.Thing.Uid, count);
							    }
						    }
						    // The tracked target is reset even when removal failed or no recipe
						    // was found.
						    DropCount(string.Empty);
					    }
					    else if(_buildUid != construction.Uid)
					    {
						    DropCount(construction.Uid);
					    }
				    }
			    }
		    }
	    }

	    private void DropCount(string uid)
	    {
		    _buildUid = uid;
		    _hitCount = 0;
	    }

	    private Transform GetParentObject(Transform child)
	    {
		    var c = child;
		    if (c == null || c.parent == null) return null;
		    while (!c.parent.CompareTag("BuildFoundation"))
		    {
			    c = c.parent;
			    if (c == null || c.parent == null) return null;
		    }
		    return c;
	    }

	    public bool IsUse() { return _isUse; }
	    
	    private void EndAttack(int id)
	    {
		    // Timers started elsewhere are ignored.
		    if (id != _timerId) return;
		    _timerId = 0;
	    }
	    
	    private bool _isUse = false;
	    public float Press()
	    {
		    _isUse = true;

		    // A Press while an attack timer runs only marks the axe as in use and starts no second
		    // swing.
		    if (_timerId == 0)
		    {
			    _timerId = _gameTimer.StartWithoutSave(_timeForAttack, true);
			    _arms.UseWeapon(Hit, PlayRandomInAudio);
		    }

		    return 0;
	    }

	    public void Release() { _isUse = false; }

	    public void NotActual() { _isUse = false; }
    }
}

/*
 * Resolves taps on the game view into world actions by casting rays from the main camera. A tap
 * whose pointer moved too far is ignored. In replace mode a tap only selects a construction.
 * Otherwise it tries, in order, a build preview, a station, an enemy, a pickable item and a drop
 * container, and stops at the first match. Enemy and hook actions turn or walk the player first
 * and then press the action button from a coroutine. Shark-attack and replace state arrive through
 * signals subscribed in Awake.
 */
using System.Collections;
using Acme.Gui.Signals;
using Construct.Model;
using Construct.Replace;
using Construct.Replace.Signals;
using DamageSystem.Interfaces;
using Installers;
using Observer;
using Observer.Interfaces;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;
using Ray = UnityEngine.Ray;

namespace Survival.Widgets.UI.Controll
{
    public class UIGameWorldRaycast : MonoBehaviour, IPointerClickHandler
    {
        [Inject] private OpenStation _openStation;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private AutoMove _autoMove;
        [Inject] private DoPickup _doPickup;
        [Inject] private OnPickupDropContainer _onPickupDropContainer;
        [Inject] private FloatingItemsManager.Settings _settings;
        [Inject] private HookDrawer _hook;
        [Inject] private MovementController _movementController;
        [Inject] private SharkAttacked _sharkAttacked;
        [Inject] private TutorialManager _tutorialManager;
        [Inject] private ReplaceSignals _replaceSignals;
        [Inject] private ObserverManager _observerManager;

        private Camera _cam;

        /// <summary>
        /// Bit masks from LayerMask.GetMask, one named layer each, that restrict the ray casts
        /// below.
        /// </summary>
        private int _layerMaskStation;
        private int _layerMaskItem;
        private int _layerMaskDropContainer;
        private int _layerMaskEnemy;

        private RaycastHit _hit;
        private UIHudBeltPanel _belt;
        private UIHudControlsPanel _controls;

        private bool _sharkAttak;
        private bool _isReplace;

        private IObserver<ReplaceCondition> _replaceCondition;

        /// <summary>
        /// QUICK_TURN_SPEED is the turn time passed to look-at and auto-move, and also the extra
        /// wait after a hook turn.
        /// </summary>
        private const float QUICK_TURN_SPEED = 0.1f;
        private const float COMMON_TURN_SPEED = 0.8f;

        private void Awake()
        {
            _cam = Camera.main;

            _layerMaskStation = LayerMask.GetMask("Station");
            _layerMaskItem = LayerMask.GetMask("Item");
            _layerMaskDropContainer = LayerMask.GetMask("DropContainer");
            _layerMaskEnemy = LayerMask.GetMask("Enemy");
            
            _replaceCondition = _observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");
            
            _sharkAttacked.Listen(Attaked);
            _replaceSignals.InitReplace.Listen(OnReplaceInit);
        }

        private void Attaked(bool attacked)
        {
            _sharkAttak = attacked;
        }
            
        private void Start()
        {
            _belt = FindObjectOfType<UIHudBeltPanel>();
            _controls = FindObjectOfType<UIHudControlsPanel>();
        }

        private void OnReplaceInit ()
        {
            _isReplace = true;
        }

        private void CanHit()
        {
            StartCoroutine(DoHit());
        }

        /// <summary>
        /// Started as the auto-move completion callback; it waits one frame and then presses the
        /// action button.
        /// </summary>
        private IEnumerator DoHit()
        {
            yield return null;
            _controls.PressActionButton();
        }

        /// <summary>
        /// Presses the belt's weapon cell. Without a weapon the player only turns toward the enemy.
        /// With one, auto-move walks into weapon range and then attacks, but only on the island or
        /// during a shark attack; otherwise the player just turns.
        /// </summary>
        public void AttackEnemy(IDamageView enemy)
        {
            var weapon = _belt.PressCellWeapon();

            if (weapon == null)
            {
                _lookAt.Fire (enemy.ViewDamage.position, QUICK_TURN_SPEED);
                return;
            }

            if (_movementController.IsOnIsland() || _sharkAttak)
            {
                _autoMove.Fire(enemy.ViewDamage, weapon.Range, QUICK_TURN_SPEED, CanHit);
            }
            else
            {
                _lookAt.Fire (enemy.ViewDamage.position, QUICK_TURN_SPEED);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // 225 is 15 squared, so a pointer that moved 15 pixels or more between press and
            // release counts as a drag and is ignored.
            var distance = (eventData.pressPosition - eventData.position).sqrMagnitude;

            if (distance >= 225f) return;

            var ray = _cam.ScreenPointToRay(eventData.position);
            
            // In replace mode any collider within 10 units is considered. Foundations, walls and
            // ladders (by substring) and pillars (by exact name) can't be chosen, and the tap ends
            // here whether or not something was chosen.
            if (_replaceCondition.Value == ReplaceCondition.Init)
            {
                if (!Physics.Raycast(ray, out _hit, 10f)) return;
                var construction = _hit.transform.GetComponent<ConstructionInstance>();
                if (!construction) return;

                if (construction.Element.Contains("Foundation")
                    || construction.Element.Equals("Pillar")
                    || construction.Element.Contains("Wall")
                    || construction.Element.Contains("Ladder"))
                    return;

                _replaceSignals.ChooseReplace.Fire(construction);

                return;
            }
            
            // Each cast overwrites _hit, so every branch reads only its own result. Ranges are 10
            // for previews, 3 for stations and 40 for the rest.
            if (Physics.Raycast (ray, out _hit, 10f) && _hit.transform.CompareTag ("BuildPreview"))
            {
                _controls.PressActionButton();
                return;
            }

            if (Physics.Raycast (ray, out _hit, 3f, _layerMaskStation))
            {
                var stationComponent = _hit.transform.GetComponent<UIStationComponent>();
                if (stationComponent)
                {
                    _openStation.Fire (stationComponent);
                    return;
                }
            }

            if (Physics.Raycast (ray, out _hit, 40, _layerMaskEnemy))
            {
                var enemy = _hit.transform.GetComponent<IDamageView>();
                if (enemy != null)
                {
                    AttackEnemy(enemy);
                    return;
                }
            }

            if (Physics.Raycast (ray, out _hit, 40, _layerMaskItem))
            {
                var item = _hit.transform.GetComponent<PickableComponent>();
                if (item)
                {
                    // On the island an item is picked up directly at any hit distance. At sea it
                    // is hooked only when closer than 18 units, and a farther hit falls through to
                    // the drop container check.
                    if (_movementController.IsOnIsland())
                    {
                        _doPickup.Fire(item);
                        return;
                    }

                    if (_hit.distance < 18f)
                    {
                        HookPickable(item);
                        return;
                    }
                }
            }

            // Skipped during the tutorial step named here. A hit without a DropContainerComponent
            // ends the tap.
            if (_tutorialManager.CurrentTutorialName() != "Tutorial36_IslandZombie" 
                && Physics.Raycast (ray, out _hit, 40, _layerMaskDropContainer))
            {
                var dropContainer = _hit.transform.GetComponent<DropContainerComponent>();
                if (!dropContainer) return;  
                _onPickupDropContainer.Fire(dropContainer);  
            }
        }
        
        /// <summary>
        /// Items other than the two tutorial ones get a hook drop speed of 1.7 and an aim point
        /// moved back by 1.6 times the floating-item Speed vector. The Hook cell is tried first,
        /// and MetalHook only if that press fails; with neither, nothing happens.
        /// </summary>
        public void HookPickable(PickableComponent item)
        {
            var pickablePosition = item.transform.position;

            if (item.Uid.Equals("TutorialBox") || item && item.Uid == "TutorialThatch")
            {
            }
            else
            {
                _hook.DropSpeed = 1.7f;
                pickablePosition -= _settings.Speed * 1.6f;
            }

            if (_belt.PressCellButton("Hook") || _belt.PressCellButton("MetalHook"))
            {
                StartCoroutine(DoAction(pickablePosition, COMMON_TURN_SPEED));
            }
        }

        /// <summary>
        /// Example: with pauseTime 0.8 the look-at runs for 0.8 seconds and the action button is
        /// pressed after 0.9 seconds.
        /// </summary>
        private IEnumerator DoAction(Vector3 position, float pauseTime)
        {
            _lookAt.Fire(position, pauseTime);
            yield return new WaitForSeconds(pauseTime + QUICK_TURN_SPEED);
            _controls.PressActionButton();
        }

        private void OnDestroy()
        {
            _sharkAttacked.Unlisten(Attaked);
        }

    }
}

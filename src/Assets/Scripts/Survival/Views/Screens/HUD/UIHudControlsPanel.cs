/*
 * The in-game HUD panel that turns look and move touch input into player axis values and routes
 * HUD buttons to caller-supplied actions. Listen must run before Unlisten, because it creates or
 * fetches the touchpad components that Unlisten and the tutorial handlers use. While the tutorial
 * is running, the first look and move touches report tutorial steps. Other methods update the
 * action icon, power bar, dublon button, damage popup and button visibility. LateUpdate handles
 * the Escape key.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Interfaces;
using Acme.Joys;
using InteractableInterface.StandartView;
using Other.UISupport;
using DG.Tweening;
using Survival.Signals;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using System;
using Other;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Views.PrimitiveView;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Views.UIView
{
	public class UIHudControlsPanel : AbstractPanel 
	{
        #region SERIALIZE FIELD
        
		[SerializeField] private GameObject _joystickLook;
		[SerializeField] private GameObject _joystickMove;
		
		[SerializeField] private UISimpleButton _pauseButton;
		[SerializeField] private UISimpleButton _mapButton;
		[SerializeField] private UISimpleButton _homeButton;
		[SerializeField] private UISimpleButton _backpackButton;
		[SerializeField] private UISimpleButton _craftingButton;
		[SerializeField] private UISimpleButton _actionButton;
		[SerializeField] private UISimpleButton _replaceButton;
		
		[SerializeField] private Image _actionImage;
		[SerializeField] private UIProgressBarHideable _power;
		[SerializeField] private global::Tutorial.UITutorialView _tutorialView;
		
		[SerializeField] private Transform _aim;

		[Inject] private TutorialStepDone _stepDone;
		[Inject] private WindowsController _windows;

		public UITouchpad LookTouchpad { get; private set; }
		public UIStick MoveTouchpad { get; private set; }

		#endregion

		#region DUBLON
		[Header("----- Dublon -----")] 
		[SerializeField] private Text _dublonTime;
		[SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton _buttonDubli;
		[SerializeField] private Animator _animDublonDescr;
		[SerializeField] private SplashView _itemAdd;
		#endregion
		#region EnemyDamage

		[Header("Enemy damage")] 
		[SerializeField] private Text _damageText;
		[SerializeField] private global::UnityEngine.Animator _damageAnimator;
		
		#endregion
		
		#region Якорь

		[Header("Плывем к якорю")] 
		[SerializeField] private AnchorSwimControl _anchorSwim;

		#endregion
		
		private Action _onBackpack;

		private ScreenState _opened;

		private bool _listenStep;

		private Animator _actionButtonAnimator;

		#region MONOBEHAVIOUR
		private void Start() {
			
			// Moving the aim to the last sibling makes Unity UI draw it above the other children
			// of the same parent.
			_aim.SetAsLastSibling();
		}

		#endregion

		#region PUBLIC API
		public void Listen(JoysPlayer player, Action onPause, Action onMap, Action onBackpack, Action onCrafting, Action onAction,
			Action<bool, UnityEngine.EventSystems.PointerEventData> onPress, Action onDubli, Action onHome, Action onReplace, Action onExitGame) {
			// Reuses the touchpad components already on the joystick objects, or adds them when
			// they are absent.
			LookTouchpad = _joystickLook.GetComponent<UITouchpad>() ?? _joystickLook.AddComponent<UITouchpad>();
			MoveTouchpad = _joystickMove.GetComponent<UIStick>() ?? _joystickMove.AddComponent<UIStick>();
			// The look pad writes yaw and pitch, and the move stick writes sideways and straight
			// movement, straight into the player's values.
			LookTouchpad.Listen(x => player.Yaw.Value = x, y => player.Pitch.Value = y);
			MoveTouchpad.Listen(x => player.Sideways.Value = x, y => player.Straight.Value = y);
			_pauseButton.Listen(onPause);
			_mapButton.Listen(onMap);
			_homeButton.Listen(onHome);
			_onBackpack = onBackpack;
			_backpackButton.Listen(onBackpack);
			_craftingButton.Listen(onCrafting);
			_actionButton.Listen(onAction, onPress);
			_replaceButton.Listen(onReplace);
			_buttonDubli.Listen(onDubli);
			// Stored for LateUpdate, which invokes it on Escape.
			_exitGame = onExitGame;
			// The tutorial hooks are installed only when the tutorial has started at the moment
			// Listen runs.
			if (global::Tutorial.UITutorialView.IsStart) {
				ListenTutorial();
			}
		}

		public void ShowSwimAnchor(bool show) {
			_anchorSwim.Show(show);
		}

		public override void Unlisten(){
			LookTouchpad.StopMove();
			MoveTouchpad.StopMove();
			_joystickLook.GetComponent<IJoypad>().Unlisten();
			_joystickMove.GetComponent<IJoypad>().Unlisten();
			_actionButton.Unlisten();
			_pauseButton.Unlisten();
			_mapButton.Unlisten();
			_homeButton.Unlisten();
			_backpackButton.Unlisten();
			_craftingButton.Unlisten();
			_replaceButton.Unlisten();
			_buttonDubli.Unlisten();
		}
		#endregion

		#region PRIVATE API
		private void ListenTutorial() {
			// The move handler is added with +=, while the look handler is assigned, which
			// replaces any handler already on LookTouchpad.OnTouch.
			MoveTouchpad.OnTouch += OnTouchMove;
			LookTouchpad.OnTouch = OnTouchLook;

			_tutorialView.Listen();
			_tutorialView.StartTutorial();
		}
		private void OnTouchLook() {
			// Clearing OnTouch makes this run on the first look touch only. The _listenStep flag
			// keeps OnLookDone from being subscribed twice.
			LookTouchpad.OnTouch = null;
			if(!_listenStep) {
				_stepDone.Listen(OnLookDone);
				_listenStep = true;
			}
		}

		private void OnLookDone(string obj) {
			// The subscription ends only when the reported step is "Look" and a subscription is
			// active.
			if(obj == "Look" && _listenStep) {
				_stepDone.Unlisten(OnLookDone);
				_listenStep = false;
			}
		}

		private void OnTouchMove() {
			MoveTouchpad.OnTouch -= OnTouchMove;

			// Two seconds after the first move touch, the stick is stopped and the "Move" tutorial
			// step is fired; the handler was already removed, so this happens once.
			DOVirtual.DelayedCall(2.0f, () => {
				MoveTouchpad.StopMove();
				_stepDone.Fire("Move");
			});
		}

		public void SetDublonButton(bool active) {
			if(!_buttonDubli) return;
			
			_buttonDubli.gameObject.SetActive(active);
			// Being first sibling, the dublon button is drawn beneath every later child of its
			// parent.
			_buttonDubli.transform.SetAsFirstSibling();
		}
		
		public void SetPower(float amount) {
			// Out-of-range input is clamped, so 1.4 becomes 1 and -0.2 becomes 0.
			_power.Set(Mathf.Clamp(amount,0,1));
		}

		public void SetAction(string icon) {
			_actionImage.sprite = UISupport.GetSprite(icon);
		}

		public void OnScreenStateChange(ScreenState obj) {
			if (_damageText)
				_damageText.text = string.Empty;
			
			_opened = obj;
			// Opening a screen stops the move stick, so movement input does not carry over while
			// the screen is open.
			if (_opened is ScreenState.OPEN && MoveTouchpad)
				MoveTouchpad.StopMove();
		}
		
		public void DublonClose()
		{
			try
			{
				// DOKill(true) completes any running tween on the button before the 0.2 second
				// shake starts, so repeated calls do not stack shakes.
				_buttonDubli.transform.DOKill(true);
				_buttonDubli.transform.DOShakePosition(0.2f, 1, 10, 90, false, true);	
			}
			catch (NullReferenceException e)
			{
				Debug.LogError(e.Message);
			}
		}

		public void SetDublonTime(string time)
		{
			_dublonTime.text = time;
		}

		public void ShowItemGet(global::Survival.Views.PrimitiveView.Models.ItemAdd item) {
			if (!_itemAdd)
				return;
			_itemAdd.ShowItemGet(item);
		}
        
        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }
        
		public void SetBlink(bool cond) {
			// Does nothing while the action image is inactive. Otherwise the Animator on the image
			// is looked up once and cached.
			if (!_actionImage.isActiveAndEnabled)
				return;
			
			if (!_actionButtonAnimator) {
				_actionButtonAnimator = _actionImage.GetComponent<Animator>();
			}
			_actionButtonAnimator.SetBool("Cond", cond);
		}
		
		private Action _exitGame;

		private void LateUpdate() {
			// Escape triggers the exit action only when the windows controller reports exactly one
			// open window. The null-conditional call covers the case where Listen has not run.
			if (_windows != null && _windows.OpenWindows() == 1 && Input.GetKeyUp(KeyCode.Escape)) {
				_exitGame?.Invoke();
			}
		}

		public void PressActionButton()
		{
			// Simulates a tap: a click on the InteractableComponent and a pointer down, then a
			// pointer up 0.1 seconds later, all with null event data.
			_actionButton.GetComponent<InteractableComponent>().OnPointerClick(null);
			_actionButton.OnPointerDown((null));
			DOVirtual.DelayedCall(0.1f, () => { _actionButton.OnPointerUp(null); });
		}
		
		public void ShowButtons(bool showMap, bool showHome, bool showReplace) {
			// Each button is toggled only when its hierarchy state differs from the requested one.
			if (_mapButton.gameObject.activeInHierarchy != showMap)
				_mapButton.gameObject.SetActive(showMap);
			if (_homeButton.gameObject.activeInHierarchy != showHome)
				_homeButton.gameObject.SetActive(showHome);
			if (_replaceButton.gameObject.activeInHierarchy != showReplace)
				_replaceButton.gameObject.SetActive(showReplace);
		}

		public void ShowEnemyDamage(int amount) {
			_damageText.text = amount.ToString();
			// The "Damage" trigger plays the popup animation after the number is written.
			_damageAnimator.SetTrigger("Damage");
		}
		#endregion
	}
}

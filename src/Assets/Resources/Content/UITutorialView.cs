/*
 * Runs a fixed sequence of on-screen tutorial steps on a first launch. Each UITutorialElement
 * shows a highlight and background for one step; UITutorialView activates them in array order,
 * shows the text message keyed "Tutorial.<uid>", and waits for a step-done signal carrying that
 * step's uid before moving on. After the last step it clears IsStart, stops listening and hides
 * the background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Statistics;
using Survival.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Acme.Helpers.GameObjectHelpers;

namespace Tutorial
{
	[Serializable]
	public class UITutorialElement
	{
		[SerializeField] private string _uid;
		[SerializeField] private GameObject _element;
		[SerializeField] private GameObject _background;
		[SerializeField] private Transform _elementTouch;

		public string Uid => _uid;

		public void Activate()
		{
			_element.SetActive(true);
			_background.SetActive(true);
			// Moving the touch transform to last sibling draws it above its siblings in the UI;
			// Deactivate sends it back to first.
			_elementTouch.SetAsLastSibling();
		}

		public void Deactivate()
		{
			_element.SetActive(false);
			_background.SetActive(false);
			_elementTouch.SetAsFirstSibling();
		}
	}
	
	public class UITutorialView : MonoBehaviour
	{
		[SerializeField] private UITutorialElement[] _tutorial;
		[SerializeField] private Image _background;
		
		[Inject] private StatisticsManager _statistics;
		[Inject] private TutorialStepDone _stepDone;
		[Inject] private Acme.Analytics.AnalyticsManager _analytics;
		[Inject] private TextMessageSignals _textMessage;
		[Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
		[Inject] private Adrvertise.AnalyticsRaft _analyticsRaft;

		UITutorialElement _currentElement = null;

		int _currentIndex = 0;
		
		private bool _listen;

		/// <summary>
		/// Shared across instances; true only when neither a launch count nor a global entry for
		/// player.gameLaunch exists.
		/// </summary>
		public static bool IsStart { get; private set; }

		private void Awake()
		{
			// A launch count above zero or any global entry means this is not the first start.
			if (_statistics.Get("player.gameLaunch") > 0 || _statistics.GetGlobalEntry("player.gameLaunch") != null)
				IsStart = false; 
			else
				IsStart = true;
		}

	    private IEnumerator TestStart()
	    {
		    yield return new WaitForSecondsRealtime(0.5f);
		    
		     _stepDone.Fire("Look");
	    }

	    private void Start()
	    {
		   transform.SetAsLastSibling();
	    }

	    public void Listen()
	    {
		    // Subscribes at most once, only while IsStart is set and before any step has advanced.
		    if (_listen || !IsStart)
			    return;

		    if (_currentIndex == 0)
		    {
			    _stepDone.Listen(Next);
			    _listen = true;
		    }
	    }


		public void StartTutorial()
		{
			_analyticsRaft.OnTutorialEvent("move.left.side");	
			
			_background.Activate();
			
			StartTutorial(_currentIndex);
		}

		private void Next(string uid)
		{
			// Signals for other uids are ignored, so steps can only complete in array order.
			if (_currentElement.Uid == uid)
			{
				_currentElement.Deactivate();
				
				_analytics.Event("tutorial.event.start", new Dictionary<string, object>
				{
					{"name", _currentElement.Uid}
				});
				
				_analyticsRaft.OnTutorialEvent("move.right.side");	

				
				_currentElement = null;
				
				_textMessage.Hide.Fire();
				
				// Index is advanced before the call, e.g. finishing step 0 starts step 1.
				StartTutorial(++_currentIndex);
			}
		}

		private void StartTutorial(int index)
		{
			if(index < _tutorial.Length)
			{
				// Keeps a new step from replacing one still active.
				if (_currentElement != null)
				{
					return;
				}
				
				_currentElement = _tutorial[index];
				_currentElement.Activate();
				
				_textMessage.Show.Fire($"Tutorial.{_currentElement.Uid}");
				
				_analytics.Event("tutorial.event.start", new Dictionary<string, object>
				{
					{"name", _currentElement.Uid}
				});
			}
			else
			{
				// Index passed the end: the tutorial is marked finished and Next is unsubscribed.
				IsStart = false;
				_stepDone.Unlisten(Next);
				
				_background.Deactivate();
			}
		}
	}
}

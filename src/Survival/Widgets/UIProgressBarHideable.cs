/*
 * Shows a fill bar that fades in over 0.35 seconds when the value leaves zero and fades out over
 * 0.2 seconds when it returns to zero. Changes smaller than 0.001 are ignored.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIProgressBarHideable : MonoBehaviour
	{
		[SerializeField] private CanvasGroup _container;
		[SerializeField] private Image _bar;
		
		private float _value;
		
		private void Start()
		{
			_container.alpha = 0f;
		}

		public void Set(float value)
		{
			if (Math.Abs(value - _value) < 0.001f) return;

			if (Math.Abs(value) < 0.001f)
			{
				_container.DOKill(false);
				_container.DoAlpha(0f, 0.2f);
			}
			else if (Math.Abs(_value) < 0.001f)
			{
				_container.DoAlpha(1f, 0.35f);
			}

			_value = value;
			_bar.fillAmount = value;
		}
	}
}

/*
 * Models a survival stat that drains over time and, once empty, keeps reporting damage. Update
 * runs each frame. While Value is positive it adds Time.deltaTime to Timer and subtracts
 * Decreasing whenever Delay elapses. At zero it calls the callback registered through Listen with
 * Uid and Damage, at most once per DelayDamage seconds. Change clamps the result, while SetValue
 * does not, and several properties write through to the Settings object held by reference.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class Status
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
			/// <summary>
			/// When false, Change caps only at int.MaxValue, so Value can exceed Maximum.
			/// </summary>
			public bool Limit;
            public int Maximum;
            public int Start;
            public int Decreasing;
            public float Delay;
            public float PeriodAdv;
            public int Damage;
            public float DelayDamage;
            public int RegenerateValue;
            public float RegeneratePeriod;
            public Gradient Gradient;
            /// <summary>
            /// Read as percentages: CurrentAlertNormilized divides by 100, so 25 becomes 0.25.
            /// </summary>
            public int[] Alerts;
        }
        
        [NonSerialized] private bool _isPause;
        
        [NonSerialized]
        public int CurrentAlertStep;

        /// <summary>
        /// Starts at 0, so damage fires on the first empty frame once Time.time exceeds it.
        /// </summary>
        [NonSerialized] private float _nextTimeDamage;

        [NonSerialized] public float TimerAdv;

        [NonSerialized] public float Timer;
        private readonly Settings _settings;
        private Action<string, int> _onDamage;

        public Status(Settings settings)
        {
            _settings = settings;
        }

        public string Uid => _settings.Uid;
        public int Value { get; private set; }

        public float Period => _settings.PeriodAdv;

        public float Delay => _settings.Delay;
        public int Start => _settings.Start;

        public int Maximum
        {
            get => _settings.Maximum;
            // Writes into the shared Settings instance, so every Status built from it sees the new
            // Maximum.
            set => _settings.Maximum = value;
        }

        public int Regenerate
        {
            get => _settings.RegenerateValue;
            set => _settings.RegenerateValue = value;
        }

        public float RegeneratePeriod
        {
            get => _settings.RegeneratePeriod;
            set => _settings.RegeneratePeriod = value;
        }
        
        public bool IsMaximum => Value >= Maximum;

        public void Listen(Action<string, int> onDamage)
        {
            _onDamage = onDamage;
        }

        public void Unlisten()
        {
            _onDamage = null;
        }
        
        public void Update()
        {
            if (_isPause)
            {
                return;
            }
            
            if (Value > 0)
            {
                Timer += Time.deltaTime;

                if (Timer >= _settings.Delay)
                {
                    Decrease(_settings.Decreasing);
                    // Resetting to zero drops overshoot: with Delay 1 and Timer at 1.02, the next
                    // decrease waits a full second.
                    Timer = 0f;
                }
            }
            else
            {
                // Also turns a negative value from SetValue into zero.
                Value = 0;

                if (_nextTimeDamage < Time.time)
                {
                    _onDamage?.Invoke(Uid, _settings.Damage);
                    _nextTimeDamage = Time.time + _settings.DelayDamage;
                }
            }
        }

        public void OnPause(bool onPause)
        {
            _isPause = onPause;
        }

        public void SetValue(int value)
        {
            Value = value;
        }

        public void Change(int amount)
        {
            Value = Mathf.Clamp(Value + amount, 0, _settings.Limit ? Maximum : int.MaxValue);
        }

        private void Decrease(int amount)
        {
            if (amount > 0)
            {
                // Zero or negative Decreasing never changes Value.
                Change(-amount);
            }
        }

        public float Normalized()
        {
            // With Maximum 0, float division gives infinity, or NaN if Value is also 0.
            return (float)Value / (float)Maximum;
        }

        public Color CurrentColor()
        {
            return _settings.Gradient.Evaluate(Normalized());
        }
        
        public float CurrentAlertNormilized()
        {
            // With Alerts {50, 20}, step 1 gives 0.2 and step 2 gives -1.
            return CurrentAlertStep < _settings.Alerts.Length ? (float)_settings.Alerts[CurrentAlertStep] / 100 : -1f;
        }
    }
}

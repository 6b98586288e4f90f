/*
 * Keeps screen-space health bars for damageable objects, keyed by the transform each one reports
 * as its damage view point. Create builds a panel from the view, registers it full and hidden
 * until the caller sets AvailableToShow, and returns it. Remove destroys a panel and drops it.
 * Each LateStep repositions every available bar: a bar is shown only when its target is in front
 * of the player and within 20 units of the camera, and it is placed slightly above the target in
 * screen coordinates.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using DamageSystem.HealthBar;
using DamageSystem.Interfaces;
using Spreadsheets.Stepables;
using Survival;
using Survival.Views;
using UnityEngine;

namespace DamageSystem.HelthBar
{
    public class HealthBarManager : IHud, ILateStepable, IPanel
    {
        private readonly UIHealthBarView _view;
        private readonly Camera _camera;
        private readonly Movement _player;
        private Dictionary<Transform, UIHealthBarPanel> _healthBars;

        private float _delta;

        public HealthBarManager(UIHealthBarView view, Movement player, Camera camera)
        {
            _view = view;
            _player = player;
            _camera = camera;

            _healthBars = new Dictionary<Transform, UIHealthBarPanel>();
        }

        public string Uid
        {
            get { return "HealthBars"; }
        }

        public bool IsPaused
        {
            get { return !_view.IsActive; }
        }

        public void LateStep()
        {
            UpdatePositons();
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public UIHealthBarPanel Create(GameObject gameObject)
        {
            UIHealthBarPanel panel = _view.Create();

            // The object must carry an IDamageView. A null view point falls back to the object's
            // own transform, and Remove applies the same fallback so that both reach the same key.
            Transform viewDamage = gameObject.GetComponent<IDamageView>().ViewDamage;

            if (viewDamage == null)
            {
                Debug.LogError("[HealthBarManager] can't find ViewDamage in IDamageView component of " + gameObject.name + "\nattach the health bar directly");
                viewDamage = gameObject.transform;
            }

            // Dictionary.Add throws when a bar already exists for this transform, so each target
            // can hold at most one bar.
            _healthBars.Add(viewDamage, panel);
            // World-unit lift above each target used for screen placement. It is a single value
            // shared by all bars and is set again on every Create.
            _delta = 0.2f;
            panel.SetNormalizedValue(1.0f);
            panel.AvailableToShow = false;

            return panel;
        }

        public void Remove(GameObject gameObject)
        {
            // Returns without effect for a null object or for one that has no IDamageView.
            if (gameObject == null || gameObject.GetComponent<IDamageView>() == null)
            {
                return;
            }

            Transform viewDamage = gameObject.GetComponent<IDamageView>().ViewDamage;
            if (viewDamage == null)
            {
                viewDamage = gameObject.transform;
            }

            if (_healthBars.ContainsKey(viewDamage))
            {
                _healthBars[viewDamage].Destroy();
                _healthBars.Remove(viewDamage);
            }
        }

        private void UpdatePositons()
        {
            foreach (KeyValuePair<Transform, UIHealthBarPanel> pair in _healthBars)
            {
                if (pair.Value.AvailableToShow == false)
                {
                    continue;
                }

                Vector3 model = pair.Key.position - _player.transform.position;
                // Dot product of the player's forward direction and the unit direction to the
                // target. A target straight ahead gives 1 and one straight behind gives -1, so a
                // positive value means the target lies within 90 degrees of where the player
                // faces.
                float f = Vector3.Dot(_player.transform.forward, model.normalized);
                // Visibility range is measured from the camera, while facing is measured from the
                // player.
                float d = Vector3.Distance(_camera.transform.position, pair.Key.position);

                if (f > 0 && d <= 20)
                {
                    pair.Value.Show(true);

                    // WorldToScreenPoint turns the lifted world point into pixel coordinates for
                    // the panel.
                    Vector3 screenPoint = _camera.WorldToScreenPoint(pair.Key.position + (Vector3.up * _delta));
                    pair.Value.SetPosition(screenPoint);
                }
                else
                {
                    pair.Value.Show(false);
                }
            }
        }
    }
}

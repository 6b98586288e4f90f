/*
 * Gives a damageable object a view point for UI and manages a pickup marker whose callback fires
 * the pickup signal with the object's DropContainerComponent. CreateMarkerForPickUp publishes the
 * marker through the listen signal, and OnPickup withdraws it. SetModel should come first so that
 * the marker id carries the enemy uid. Each LateUpdate rescales the marker and lifts it above
 * ViewDamage according to the player's distance. DrownShallowly sinks an object with no nearby
 * foundation, station or default collider and then bobs it up and down with no end.
 */
using System;
using DamageSystem.Interfaces;
using DG.Tweening;
using Installers;
using Markers.Models;
using Markers.Signals;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace DamageSystem
{
    public class DamageView : MonoBehaviour, IDamageView
    {
        [Inject]
        protected ListenMarker _listenMarker;

        [Inject]
        protected UnlistenMarker _unlistenMarker;

        [Inject]
        protected Movement _player;

        [Inject]
        protected OnPickupDropContainer _onPickupDropContainer;

        [Inject]
        private AutoMove _autoMove;

        [SerializeField]
        protected MarkerSettings _marker;
        [SerializeField]
        private AudioClip _getDamageSound;

        protected Marker _markerForPickUp;
        protected EnemyModel _model;

        private AudioSource _audio;

        public virtual void OnDamage()
        {
        }

        /// <summary>
        /// Returns the configured view transform. A null view comes back as null, and callers such
        /// as HealthBarManager handle that case. Only a missing settings object throws; that is
        /// caught, logged and answered with this object's own transform.
        /// </summary>
        public Transform ViewDamage
        {
            get
            {
                try
                {
                    return _marker.view;
                }
                catch (NullReferenceException e)
                {
                    Debug.LogError("[DamageView] can't find Marker.View in prefab\ndo _marker.view = transform");
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                    return transform;
                }
            }
        }

        /// <summary>
        /// Looks up the AudioSource on first use and plays nothing if the object has none.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            if (_audio != null)
            {
                _audio.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Callback handed to the pickup marker. It fires the pickup signal with this object's
        /// DropContainerComponent, or logs and returns when the component is absent.
        /// </summary>
        protected void PickUp()
        {
            if (gameObject == null)
            {
                return;
            }

            DropContainerComponent d = gameObject.GetComponent<DropContainerComponent>();

            if (d == null)
            {
                Debug.LogError("[DamageView] can't find DropContainerComponent in " + name);
                return;
            }

            _onPickupDropContainer.Fire(d);
        }

        public void SetModel(EnemyModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Builds the marker only once; later calls while it exists do nothing. The id is the model
        /// uid, or the text "null" without a model, joined with the instance id, so two views of
        /// the same model still get distinct ids.
        /// </summary>
        public virtual void CreateMarkerForPickUp()
        {
            string uid;

            if (_model == null)
            {
                Debug.Log("Set null model for pickup Marker");
                uid = "null";
            }
            else
            {
                uid = _model.Uid;
            }

            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Marker(
                    uid + gameObject.GetInstanceID(),
                    "icon_loot_01",
                    transform.position,
                    7.0f,
                    new Color(39.0f / 255, 167.0f / 255, 5.0f / 255, 1),
                    new Color(39.0f / 255, 167.0f / 255, 5.0f / 255, 1),
                    true,
                    true,
                    true,
                    PickUp
                    );
                _listenMarker.Fire(_markerForPickUp);
            }
        }

        /// <summary>
        /// Clearing the field lets a later CreateMarkerForPickUp publish a fresh marker.
        /// </summary>
        public virtual void OnPickup()
        {
            if (_markerForPickUp != null)
            {
                _unlistenMarker.Fire(_markerForPickUp);
                _markerForPickUp = null;
            }
        }

        /// <summary>
        /// Sinks the object only when nothing on the Foundation, Station or Default layers lies
        /// within 0.3 units. DOMoveY tweens it to world height -0.4 over 2.5 seconds, and floating
        /// starts when that tween completes.
        /// </summary>
        public void DrownShallowly()
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, 0.3f, LayerMask.GetMask("Foundation", "Station", "Default"));
            if (cols.Length == 0)
            {
                transform.DOMoveY(-0.4f, 2.5f).OnComplete(() =>
                {
                    Float(0.03f, 1.5f);
                });
            }
        }

        /// <summary>
        /// Each tween's completion starts the next one with the sign of delta flipped. With 0.03
        /// and 1.5 the object bobs between two heights 0.03 apart, one leg every 1.5 seconds, and
        /// nothing stops it.
        /// </summary>
        private void Float(float delta, float time)
        {
            transform.DOMove(transform.position + Vector3.up * delta, time).OnComplete(() =>
            {
                Float(-delta, time);
            });
        }

        protected virtual void LateUpdate()
        {
            // Runs after the frame's movement so the marker follows the object's current position.
            ScaleMarker(_markerForPickUp, new Vector3(0, _marker.pickupMarkerRiseUnderCorpse, 0));
        }

        /// <summary>
        /// Clamps at the band ends and interpolates linearly inside it. At or below minDistance,
        /// scale is maxScale and lift is minDelta. At or above maxDistance, scale is minScale and
        /// lift is maxDelta.
        /// </summary>
        protected void ScaleMarker(Marker marker, Vector3 up)
        {
            if (marker != null)
            {
                float scale;
                float delta;
                float dist = Vector3.Distance(_player.Position, transform.position);

                if (dist <= _marker.minDistance)
                {
                    scale = _marker.maxScale;
                    delta = _marker.minDelta;
                }
                else if (dist >= _marker.maxDistance)
                {
                    scale = _marker.minScale;
                    delta = _marker.maxDelta;
                }
                else
                {
                    // With defaults 5, 10, 1 and 0.5 at dist 7.5: (0.5*7.5 - (10 - 2.5)) / (5 -
                    // 10) = (3.75 - 7.5) / -5 = 0.75, halfway between maxScale and minScale.
                    scale = (-(_marker.minScale - _marker.maxScale) * dist - (_marker.maxDistance * _marker.maxScale - _marker.minDistance * _marker.minScale)) / (_marker.minDistance - _marker.maxDistance);
                    // With minDelta 0 and maxDelta 1 at dist 7.5: (-7.5 - (0 - 5)) / -5 = 0.5.
                    delta = (-(_marker.maxDelta - _marker.minDelta) * dist - (_marker.maxDistance * _marker.minDelta - _marker.minDistance * _marker.maxDelta)) / (_marker.minDistance - _marker.maxDistance);
                }

                marker.Scale = scale;
                // The lift is along the up vector, so a rise of 1 with delta 0.5 puts the marker
                // half a unit above the view point.
                marker.Position = ViewDamage.position + up * delta;
            }
        }

        /// <summary>
        /// Distance band and the scale and lift values at its ends, read by ScaleMarker. When
        /// minDistance equals maxDistance, one of the clamped branches always applies.
        /// </summary>
        [Serializable]
        public class MarkerSettings
        {
            public Transform view;

            public float minDelta;
            public float maxDistance = 10.0f; //SCALE
            public float maxScale = 1.0f;

            public float maxDelta = 1.0f;
            public float minDistance = 5.0f; //e.distance<5 maximum scale
            public float minScale = 0.5f;    //e.distance>10 minimum scale
            public float pickupMarkerRiseUnderCorpse = 1.0f;
        }
    }
}

/*
 * Enemy projectile that moves itself instead of using physics. Shoot records its start, speed,
 * damage and owner, then sphere-casts ahead so that scenery cuts the flight short. LateUpdate
 * moves it forward on each unpaused frame until that distance is passed. Touching a collider
 * tagged Player fires the two damage signals. Both endings go through Hit, which shows a splash or
 * shrinks the bullet and then destroys it after the hit clip's length.
 */
namespace Survival.Ai.Components
{
    using Enemy.Models;
    using Interfaces;
    using Object = UnityEngine.Object;
    using Signals;
    using System.Collections;
    using UnityEngine;
    using Zenject;
    using DG.Tweening;

    public class Bullet : MonoBehaviour, IPause
    {
        [InjectAttribute] private Damage _damage;
        [InjectAttribute] private DamageWithPosition _damageWithPosition;

        [SerializeField]
        private float _speed = 1F;
        [SerializeField]
        private AudioClip _hit;
        [SerializeField]
        private int _currentDamage;
        [SerializeField]
        private Vector3 _start;
        [SerializeField]
        private ParticleEmitter _splash;

        private float _distance;
        private EnemyIndex _parent;
        private AudioSource _audioSource;
        /// <summary>
        /// Half the mesh height; used as the sphere-cast radius and as the gizmo size.
        /// </summary>
        private float _radius;
        /// <summary>
        /// Stays true unless the sphere-cast finds scenery, and chooses the splash or the shrink in
        /// Hit.
        /// </summary>
        private bool _inEmptiness = true;
        private bool _end;

        public bool Pause { get; set; }

        public void Shoot(float speed, int damage, float maxDistance, EnemyIndex parent)
        {
            _currentDamage = damage;
            _speed = speed;
            _start = transform.position;
            _distance = maxDistance;
            _parent = parent;
            if (_audioSource == null)
                _audioSource = GetComponent<AudioSource>();
            var meshRenderer = gameObject.GetComponent<MeshRenderer>();
            _radius = meshRenderer.bounds.size.y / 2f;
            var mask = LayerMask.GetMask("Default", "Island", "DropContainer");
            var hits = Physics.SphereCastAll(transform.position, _radius, transform.forward, maxDistance, mask);
            if (hits.Length > 0)
            {
                // The flight ends at the first reported hit's distance instead of the full
                // maxDistance.
                _distance = hits[0].distance;
                _inEmptiness = false;
            }
        }

        public void Move()
        {
            transform.position += (transform.forward * _speed * Time.deltaTime);
        }

        private void LateUpdate()
        {
            if (Pause)
                return;
            Move();
            // _end stops Hit from repeating while the bullet keeps moving during its destroy
            // delay.
            if (PathOver() && !_end)
                Hit(false);
        }

        private bool PathOver()
        {
            // Compared as squares: with a distance of 15, travelling 15.1 gives 228.01 > 225, so
            // the path is over.
            return _distance * _distance < SqrPath();
        }

        private float SqrPath()
        {
            return (transform.position - _start).sqrMagnitude;
        }

        private void Hit(bool player = false)
        {
            if (player || !_inEmptiness)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                _splash.gameObject.SetActive(true);
                _audioSource.PlayOneShot(_hit);
            }
            else
                transform.DOScale(0, _hit.length).SetEase(Ease.Linear);
            // StartCoroutine runs Destroy up to its first yield right away, so _end is already
            // true when Hit returns.
            StartCoroutine(Destroy());
        }

        private IEnumerator Destroy()
        {
            _end = true;
            yield return new WaitForSeconds(_hit.length);
            Object.Destroy(gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Once the bullet is ending, another contact with the player deals no further damage.
            if(_end || !other.CompareTag("Player"))
                return;
            _damage.Fire(_parent.Uid, _currentDamage);
            _damageWithPosition.Fire(_parent.ToString(), _currentDamage, transform.position);
            Hit(true);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(transform.position, _radius);
        }
    }
}

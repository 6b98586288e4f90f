/*
 * Reports a tagged "Player" collider entering or leaving this trigger to the IPlayerDetect
 * component found on the assigned object.
 */
using UnityEngine;

namespace Survival.Controllers
{
    public class TriggerPlayerDetect : MonoBehaviour
    {
        [SerializeField]
        private GameObject _object;
        private IPlayerDetect _detect;

        private void Start()
        {
            _detect = _object.GetComponent<IPlayerDetect>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other == null) return;

            // Retries the lookup when an enter event comes before Start or after a failed lookup,
            // and gives up quietly if the component is still missing.
            if (_detect == null)
            {
                Start();
            }

            if (_detect == null) return;
            if (other.CompareTag("Player"))
            {
                _detect.PlayerDetect(true);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                _detect.PlayerDetect(false);
            }
        }
    }
}

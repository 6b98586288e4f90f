/*
 * Tells the player's Movement when it enters or leaves this ladder's trigger, passing the ladder
 * object. On destruction it calls ExitLadder for the last player recorded, so that player is not
 * left attached to a removed ladder.
 */
using Survival.Views;
using UnityEngine;

namespace Survival.Controllers
{
    public class LadderController : MonoBehaviour
    {
        private Movement _player;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                _player = other.GetComponent<Movement>();
                _player.EnterLadder(this.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                _player = other.GetComponent<Movement>();
                _player.ExitLadder(this.gameObject);
            }
        }

        private void OnDestroy()
        {
            // _player is kept after OnTriggerExit, so destruction also calls ExitLadder for a
            // player who already left.
            if (_player)
            {
                _player.ExitLadder(this.gameObject);
            }
        }
    }
}

/*
 * Receives whether the player is currently detected, as one boolean.
 */
namespace Survival.Controllers
{
    public interface IPlayerDetect
    {
        void PlayerDetect(bool detect);
    }
}

/*
 * Kinds of respawn: None, NewGame, OneWay, Video and GameOver.
 */
namespace Survival.Controllers
{
    public enum RespawnType
    {
        None,
        NewGame,
        OneWay,
        Video,
        GameOver
    }
}

/*
 * Lists window states, where Normal, Game and Raft are aliases of None.
 */
namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Normal = None,
        Game = None,
        OPEN,
        Pause,
        Backpack,
        Crafting,
        Station,
        Raft = None,
        /// <summary>
        /// Because Raft is 0, World takes the value 1, the same as OPEN.
        /// </summary>
        World
    }
}

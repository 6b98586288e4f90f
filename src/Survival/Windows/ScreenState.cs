namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Normal,
        Game,
        OPEN,
        Pause,
        Backpack,
        Crafting,
        Station,
        Raft,
        World
    }
}

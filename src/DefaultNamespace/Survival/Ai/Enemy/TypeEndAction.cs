/*
 * Ways an enemy action can end; Step.Next maps each one to a marker.
 */
namespace DefaultNamespace.Survival.Ai.Enemy
{
    public enum TypeEndAction
    {
        Done,
        Fail,
        AddAction
    }
}

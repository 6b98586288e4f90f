/*
 * An empty ScriptableObject type with no fields or members of its own.
 */
namespace Other.ScriptableObject
{
    public class WorldTime : UnityEngine.ScriptableObject
    {
    }
}

/*
 * A ScriptableObject type that declares no fields or members of its own.
 */
namespace Setting.ScriptableObject
{
    public class ResourcesDataBase : UnityEngine.ScriptableObject
    {
    }
}

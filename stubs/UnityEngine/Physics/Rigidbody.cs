// Stand-in for the Unity engine (UnityEngine.Rigidbody): the body that its children's colliders belong to; Physics sends their
// trigger messages to its GameObject too, as Unity does for a compound collider (the catching net's child trigger).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}

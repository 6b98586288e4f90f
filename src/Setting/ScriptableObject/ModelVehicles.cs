namespace Setting.ScriptableObject
{
    public class ModelVehicles : UnityEngine.ScriptableObject
    {
    }
}

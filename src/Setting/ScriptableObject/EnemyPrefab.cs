namespace Setting.ScriptableObject
{
    public class EnemyPrefab : UnityEngine.ScriptableObject
    {
    }
}

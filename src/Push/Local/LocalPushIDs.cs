/*
 * An enum named for local push ids that declares no members.
 */
namespace Push.Local
{
    public enum LocalPushIDs
    {
    }
}

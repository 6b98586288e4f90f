/*
 * Contract for scheduling and cancelling local pushes by integer id.
 */
namespace Push.Local
{
    public interface ILocalPush
    {
        void SendPush(int id, string title, string message, long delay);
        void CancelPush(int id);
    }
}

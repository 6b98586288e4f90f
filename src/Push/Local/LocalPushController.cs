/*
 * Forwards push scheduling and cancellation unchanged to the ILocalPush provider given at
 * construction, so callers depend on this class rather than on one provider.
 */
namespace Push.Local
{
    public class LocalPushController
    {
        private readonly ILocalPush _provider;

        public LocalPushController(ILocalPush provider)
        {
            _provider = provider;
        }

        public void SendPush(int id, string title, string message, long delay)
        {
            _provider.SendPush(id, title, message, delay);
        }

        public void CancelPush(int id)
        {
            _provider.CancelPush(id);
        }
    }
}

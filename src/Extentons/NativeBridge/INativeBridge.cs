/*
 * Common contract for invoking a named native method with arguments.
 */
namespace Extentons.NativeBridge
{
    public interface INativeBridge
    {
        void Invoke(string method, params object[] args);
    }
}

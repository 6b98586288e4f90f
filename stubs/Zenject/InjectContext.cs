// Replacement for Zenject: what a FromMethod binding is told about the injection it serves.
namespace Zenject
{
    public class InjectContext
    {
        internal InjectContext(DiContainer container)
        {
            Container = container;
        }

        public DiContainer Container { get; }
    }
}

// Replacement for Zenject: [Inject] that leaves the member unset when nothing is bound.
namespace Zenject
{
    public class InjectOptionalAttribute : InjectAttribute
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }
}

// Stand-in for the Boo runtime (Boo.Lang, bundled with old Unity): its List<T>, a plain generic list.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}

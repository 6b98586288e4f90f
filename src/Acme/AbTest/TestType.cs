/*
 * Kinds of A/B test; None means no test is active.
 */
namespace Acme.AbTest
{
    public enum TestType
    {
        None,
        Events
    }
}

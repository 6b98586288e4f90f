/*
 * Reports an A/B test assignment: a dotted name.group label, and per-group data indexed by Group
 * when a test is active, else entry 0.
 */
namespace Acme.AbTest
{
    public class AbTestManager
    {
        public bool IsActive => TestType != TestType.None;

        public int Group { get; }

        public string TestName { get; }

        public TestType TestType { get; }

        public string GetGroupName()
        {
            return TestName + "." + Group;
        }

        public T GetGroupData<T>(T[] data)
        {
            return data[IsActive ? Group : 0];
        }
    }
}

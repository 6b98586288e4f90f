/*
 * Immutable progress for one quest step: its key, current and needed amounts as integers, and
 * whether it is finished.
 */
namespace Quests
{
    public class StepProgress
    {
        public StepProgress(string key, int now, int need, bool isFinish)
        {
            Key = key;
            Now = now;
            Need = need;
            IsFinish = isFinish;
        }

        public string Key { get; }
        public int Now { get; }
        public int Need { get; }
        public bool IsFinish { get; }
    }
}

/*
 * Step progress for one quest by uid; the parameterless constructor gives an empty uid and an
 * empty step array.
 */
namespace Quests
{
    public class QuestProgress
    {
        public QuestProgress()
            : this(string.Empty, new StepProgress[0])
        {
        }

        public QuestProgress(string uid, StepProgress[] steps)
        {
            Uid = uid;
            Steps = steps;
        }

        public string Uid { get; }
        public StepProgress[] Steps { get; }
    }
}

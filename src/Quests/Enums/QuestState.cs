/*
 * The three states a QuestEntry can hold: Start, Done and Finished.
 */
namespace Quests.Enums
{
    public enum QuestState
    {
        Start,
        Done,
        Finished
    }
}

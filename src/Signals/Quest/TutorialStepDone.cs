/*
 * Declares three Zenject signals: TutorialStepDone and TutorialQuestStart carry a string, and
 * TutorialDone carries nothing.
 */
namespace Survival.Signals
{
    public class TutorialStepDone : Zenject.Signal<string, TutorialStepDone>
    {
    }

    public class TutorialDone : Zenject.Signal<TutorialDone>
    {
    }

    public class TutorialQuestStart : Zenject.Signal<string, TutorialQuestStart>
    {
    }
}

/*
 * Zenject signal carrying a quest uid and its selection steps.
 */
using Quests;
using Zenject;

namespace InteractableTutorial.Signals
{
    public class RegisterTutorialStep : Signal<string, SelectSteps, RegisterTutorialStep>
    {
    }
}

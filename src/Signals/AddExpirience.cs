/*
 * Declares two Zenject signals: AddExpirience carries an int, and LevelUp carries an int and a
 * bool.
 */
namespace Survival.Signals
{
    public class AddExpirience : Zenject.Signal<int, AddExpirience>
    {
    }

    public class LevelUp : Zenject.Signal<int, bool, LevelUp>
    {
        
    }
}

/*
 * Zenject signals: a payload-free interface-initialised signal, and enemy creation and destruction
 * signals that carry the enemy manager.
 */
using Survival.Ai.Enemy.Interfaces;
using Zenject;

namespace Survival.Signals
{
    public class OnInterfaceInitialized : Signal<OnInterfaceInitialized> { }
    
    public class EnemyCreate : Signal<IEnemyManager, EnemyCreate> { }
    public class EnemyDestroy : Signal<IEnemyManager, EnemyDestroy> { }
}

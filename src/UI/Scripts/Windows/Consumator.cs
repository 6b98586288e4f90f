/*
 * Applies a consumable item from an inventory cell to the player. Consume checks that the cell and
 * its thing exist. Apply then accepts only Food, Consumable or Water kinds: it fires the Consume
 * signal, changes hunger and thirst by the item's values and plays a sound. Only when the item's
 * OnConsume.Remove is set does the cell lose one unit. In that case a usage statistic and status
 * messages are also fired, and any replacement thing is added to the injected container.
 */
#region Imports

using Containers.Controllers;
using Containers.Models;
using Other;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using Things.Models;

#endregion

namespace Survival.Windows
{
    public class Consumator
    {
        #region Properties

        private readonly AudioPlayer _audioPlayer;
        private readonly StackContainer _container;
        private readonly Consume _consume;
        private readonly StatisticsInc _statisticsInc;
        private readonly EventMessage _eventMessage;
        private readonly PlayerStatus _playerStatus;

        #endregion

        #region Constructors

        public Consumator(StackContainer container, Consume consume,
            StatisticsInc statisticsInc, EventMessage eventMessage, AudioPlayer audioPlayer, PlayerStatus playerStatus)
        {
            _playerStatus = playerStatus;
            _container = container;
            _consume = consume;
            _statisticsInc = statisticsInc;
            _eventMessage = eventMessage;
            _audioPlayer = audioPlayer;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null item returns false, so Apply also rejects null without throwing.
        /// </summary>
        public bool Consumable(Item item)
        {
            return item != null && (
                item.Kind == Things.Enums.ThingClass.Food ||
                item.Kind == Things.Enums.ThingClass.Consumable ||
                item.Kind == Things.Enums.ThingClass.Water
            );
        }

        public void Consume(Cell cell)
        {
            if (cell == null)
            {
                return;
            }

            var item = cell.Thing;
            if (item == null)
            {
                return;
            }

            // When Apply returns false, the item is not a consumable kind and nothing else
            // happens.
            if (Apply(item))
            {
                // With Remove unset, the effects still apply but the item stays in the cell and no
                // statistic or message is fired.
                if (item.OnConsume.Remove)
                {
                    _statisticsInc.Fire("item.use." + item.Uid.Uid);
                    if (item.OnConsume.Thirst > 0)
                    {
                        // Messages appear only for positive changes; for example, thirst 5 sends
                        // "ThirstUp. + 5".
                        _eventMessage.Fire("ThirstUp. + " + item.OnConsume.Thirst, EventMessageType.Status);
                    }

                    if (item.OnConsume.Hunger > 0)
                    {
                        _eventMessage.Fire("HungerUp. + " + item.OnConsume.Hunger, EventMessageType.Status);
                    }

                    // Exactly one unit is taken, whatever the stack size.
                    cell.Remove(1);

                    if (!string.IsNullOrEmpty(item.OnConsume.Replacement))
                    {
                        // One unit of the replacement thing goes into the injected container, not
                        // back into this cell directly.
                        _container.Put(new ThingType(item.OnConsume.Replacement), 1);
                    }
                }
            }
        }

        private bool Apply(Item item)
        {
            if (!Consumable(item))
            {
                return false;
            }

            _consume.Fire(item);
            // The item's values are passed to Change unchecked, so negative values reduce hunger
            // or thirst.
            _playerStatus.Hunger.Change(item.OnConsume.Hunger);
            _playerStatus.Thirst.Change(item.OnConsume.Thirst);
            _audioPlayer.PlayConsume();
            return true;
        }

        #endregion
    }
}

/*
 * Zenject item signals: a string with an int, a cell group with extra arguments, a payload-free
 * buffered signal, and an Item.
 */
using Containers.Models;
using Zenject;

namespace Survival.Signals
{
    public class AddItem : Signal<string, int, AddItem>{}

    public class AddItemGroup : Signal<Cell[], float, string, System.Action, AddItemGroup> { }

    public class AddBufferedItem : Signal<AddBufferedItem>{}
    
    public class Consume : Signal<Things.Models.Item, Consume> { }
}

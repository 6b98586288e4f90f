using System.Linq;
using System.Text.RegularExpressions;
using Containers;
using Containers.Controllers;
using Dublons.Signals;
using Survival.Signals;
using Survival.Views.Other;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>J14-J19: the backpack, its extension and overflow, the belt and name, the item card, the items-received feed.</summary>
    public class InventoryTests : GameTest
    {
        /// <summary>
        /// Every container here is looked up at index 0.
        /// </summary>
        private static IStorage Storage(string uid) => Resolve<ContainersFactory>().Container(uid, 0);

        /// <summary>
        /// Gives one token per cell: "." for an empty cell, otherwise the uid followed by the
        /// quantity with no space. For example, "Hook1 Hammer1 Axe1 . ." is a five-cell belt.
        /// </summary>
        private static string Content(string uid) =>
            string.Join(" ", Storage(uid).Cells.Select(c => c.IsEmpty() ? "." : c.Thing.Uid.Uid + c.Quantity));

        /// <summary>The console's drag, on cells whose paths are not unique: the cell of a display by its index.</summary>
        private static void Drag(string fromDisplay, int from, string toDisplay, int to) => Drag(Cell(fromDisplay, from), Cell(toDisplay, to));

        /// <summary>
        /// Inactive displays are skipped. If no active display has the name, or more than one does,
        /// Single throws.
        /// </summary>
        private static UIDragItemCell Cell(string display, int index) =>
            UnityEngine.Object.FindObjectsOfType<UIDragContainerDisplay>().Single(d => d.gameObject.activeInHierarchy && d.name == display).Cells[index];

        [Fact]
        public void StartIngredientsFillBackpackAndBeltAndAStackMovesBetweenThem()
        {
            StartIn("Game");
            Assert.Equal("Hook1 Hammer1 Axe1 . .", Content("Belt"));
            Assert.StartsWith("Wood6 Plastic4 Rope2 Bottle12 Coconut2 FishFresh2 .", Content("Backpack"));
            // The backpack starts with 20 cells. Each extension below adds 5.
            Assert.Equal(20, Storage("Backpack").Length);

            Run("tap _backpackButton");
            // Inventory cell 1 holds Plastic4 and goes to the empty belt cell 3. Hook1 then comes
            // from belt cell 0 into the cell Plastic left.
            Drag("_inventory", 1, "_belt", 3);
            Drag("_belt", 0, "_inventory", 1);

            Assert.Equal(". Hammer1 Axe1 Plastic4 .", Content("Belt"));
            Assert.StartsWith("Wood6 Hook1 Rope2", Content("Backpack"));
        }

        [Fact]
        public void J14_OpenTheBackpackAndMoveItems()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            // The first cell's label shows the 6 of Wood6.
            Assert.Contains("_inventoryExtendable(Clone)/_inventory/_prefab(Clone)/_label text=\"6\"", Run("screen"));

            // The second drag lands on the cell that now holds Wood6, and the expected contents
            // show the two swap. In the third, FishFresh2 stays in cell 5 and the belt is
            // unchanged, so that move to the belt is refused.
            Drag("_inventory", 0, "_inventory", 10);
            Drag("_inventory", 1, "_inventory", 10);
            Drag("_inventory", 5, "_belt", 4);

            Assert.StartsWith(". Wood6 Rope2 Bottle12 Coconut2 FishFresh2 . . . . Plastic4 .", Content("Backpack"));
            Assert.Equal("Hook1 Hammer1 Axe1 . .", Content("Belt"));
            Run("tap _backpack(Clone)/_close");
            Assert.DoesNotContain("_inventoryExtendable", Run("screen"));
        }

        [Fact]
        public void J15_ExpandTheBackpackForDublons()
        {
            StartIn("Game");
            // Adds 15 to the starting 1 dublon, making 16. The first extension costs 5 (16 to 11)
            // and the second costs 10 (11 to 1).
            Resolve<DublonSignals>().DublonAdd.Fire(15, "test");
            Run("tap _backpackButton");
            Assert.Contains("_cost text=\"5\"", Run("screen"));

            Run("tap _buyCells");
            Run("tap _extendButton");

            Assert.Equal(25, Storage("Backpack").Length);
            Run("wait 1");
            var screen = Run("screen");
            Assert.Contains("_dublons text=\"11\"", screen);
            Assert.Contains("_cost text=\"10\"", screen);

            Run("tap _buyCells"); // the second, with the backpack still open
            Run("tap _extendButton");
            Run("wait 1");

            Assert.Equal(30, Storage("Backpack").Length);
            Assert.Contains("_dublons text=\"1\"", Run("screen"));
        }

        [Fact]
        public void J16_ItemsBeyondAFullBackpackAskForSpaceAndAreDroppedOnClose()
        {
            StartIn("Game");
            // 400 wood is more than 20 cells take. Once the popup closes, the stack container
            // counts 300 wood, so the rest is dropped.
            Resolve<AddItem>().Fire("Wood", 400);
            Run("wait 0.2");

            Assert.Equal(20, Storage("Backpack").Cells.Count(c => !c.IsEmpty()));
            Assert.Contains("_notEnoughSpacePopup(Clone)/_extendButton", Run("screen"));
            Run("tap _notEnoughSpacePopup(Clone)/_closeButton");

            Assert.DoesNotContain("_notEnoughSpacePopup", Run("screen"));
            Run("wait 0.2");
            Assert.Equal(300, Resolve<StackContainer>().Count("Wood"));
        }

        [Fact]
        public void J16_ExtendedFromThePopupAfterTheBankTheBackpackTakesTheWaitingItemsAndShowsItsNewCells()
        {
            StartIn("Game");
            // With the starting 6 wood this makes the 320 counted once the extension takes the
            // waiting items.
            Resolve<AddItem>().Fire("Wood", 314);
            Run("wait 0.2");
            Run("tap _notEnoughSpacePopup(Clone)/_extendButton");
            // Yes opens the bank. Its video adds 5 dublons to the starting 1, enough for the
            // extension's cost of 5. The popup is still waiting when the bank closes.
            Run("tap _yesNoPopup(Clone)/_yesButton");
            Run("tap VideoCell/_showButton");
            Run("wait 1");
            Run("tap _bankView(Clone)/_close");
            Run("tap _notEnoughSpacePopup(Clone)/_extendButton");

            Assert.Equal(320, Resolve<StackContainer>().Count("Wood"));
            Run("tap _backpackButton");
            // Counts the tappable backpack cells: 20 plus the 5 just bought.
            Assert.Equal(25, Regex.Matches(Run("screen"), @"_inventory/_prefab\(Clone\) \[tap\]").Count);
        }

        [Fact]
        public void J17_RenameEquipClothesAndSelectABeltSlot()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            Run("tap _nameButton");
            Run("type _changeNamePopup(Clone)/_inputField Sailor");
            Run("tap _changeNamePopup(Clone)/_accept");

            var screen = Run("screen");
            Assert.DoesNotContain("_changeNamePopup", screen);
            Assert.Contains("_playerName text=\"Sailor\"", screen);

            Resolve<AddItem>().Fire("Hat", 1);
            Resolve<AddItem>().Fire("Pants", 1);
            Run("wait 0.1");
            // The starting items fill cells 0 to 5, so Hat lands in cell 6 and Pants in cell 7.
            // Equipment has four cells, and only slots 0 and 2 end up filled.
            Drag("_inventory", 6, "_itemsRight", 0);
            Drag(Cell("_inventory", 7), UnityEngine.Object.FindObjectOfType<ClothDragRelease>());
            Assert.Equal("Hat1 . Pants1 .", Content("Equipment"));
            Assert.Contains("_itemsRight/_prefab(Clone)/_icon sprite=Pants", Run("screen"));

            Run("tap _backpack(Clone)/_close");
            // Clicks belt cell 1, which holds Hammer, with no event data.
            UnityEngine.Object.FindObjectOfType<UIHudBeltPanel>().GetComponentInChildren<UIContainerDisplay>()._cells[1].OnPointerClick(null);
            Assert.Equal("Hammer", Storage("Belt").Selected.Thing.Uid.Uid);
        }

        /// <summary>J17/J7: back with the rename popup over the backpack closes neither; with the popup closed it closes the backpack.</summary>
        [Fact]
        public void J17_BackWithTheRenamePopupOverTheBackpackLeavesBoth()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            Run("tap _nameButton");
            Run("key Escape");
            // The screen is read before the popup closes, with both windows still open after
            // Escape.
            var screen = Run("screen");
            Run("tap _changeNamePopup(Clone)/_close");
            Run("key Escape");

            // The backpack's close button is listed before the popup's accept, so both were on
            // screen together.
            Assert.Matches("_backpack\\(Clone\\)/_close(.|\n)*_changeNamePopup\\(Clone\\)/_accept", screen);
            Assert.DoesNotContain("_backpack(Clone)", Run("screen"));
        }

        [Fact]
        public void J18_InspectTheBackpackCard()
        {
            StartIn("Game");
            Run("tap _backpackButton");
            Run("tap _inventoryInfoNEW(Clone)/_backpack");

            var screen = Run("screen");
            // The backpack has 20 of a possible 30 cells, the size reached after two extensions in
            // J15. The 5 is the first extension's cost.
            Assert.Contains("_backpackInfoPanel(Clone)/_slots text=\"20/30\"", screen);
            Assert.Contains("_backpackInfoPanel(Clone)/_cost text=\"5\"", screen);
        }

        /// <summary>J18/J14: the card of a tapped backpack item goes with the backpack, closed by its button or by back.</summary>
        [Fact]
        public void J18_TheItemCardGoesWithTheBackpack()
        {
            StartIn("Game");
            // Each way of closing starts from a freshly opened backpack.
            foreach (var close in new[] { "tap _backpack(Clone)/_close", "key Escape" })
            {
                Run("tap _backpackButton");
                // "#1" picks the second cell, which holds Plastic4.
                Run("tap _inventory/_prefab(Clone)#1");
                Assert.Contains("_itemDescription/_title text=\"PLASTIC\"", Run("screen"));
                Run(close);

                Assert.DoesNotContain("_itemDescription/_title", Run("screen"));
            }
        }

        [Fact]
        public void J19_ReceivedItemsShowInTheFeed()
        {
            StartIn("Game");
            Resolve<AddItem>().Fire("Wood", 3);
            Run("wait 0.3");

            // The entry shows within 0.3 s of the items arriving and is gone 3 s later.
            Assert.Contains("_label text=\"3 x Wood\"", Run("screen"));
            Run("wait 3");
            Assert.DoesNotContain("3 x Wood", Run("screen"));
        }
    }
}

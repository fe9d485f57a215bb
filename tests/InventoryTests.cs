/*
 * Checks the player's inventory through terminal commands, keys on the inventory screen and the
 * slot groups' own methods. Most tests start a new game, drive it with commands such as add, del,
 * use, equip and allitems, and then compare output lines or the slots read back through Slots. The
 * screen tests wait between keys so that each slide or menu settles before the next press. The
 * last test builds a SlotsGroup on its own, with no game, to check stack limits and slot order.
 */
using System.Linq;
using Gamekit2D;
using Ixralin;
using Ixralin.Inventory;
using Xunit;

namespace Tests
{
    public class InventoryTests : GameTest
    {
        /// <summary>
        /// Prefix of every output line printed by the inventory screen's text elements; tests
        /// append the element's path under InventoryRoot.
        /// </summary>
        const string Screen = "[screen] Managers/UI/Inventory/InventoryRoot/";

        /// <summary>
        /// Read on every use, so it always follows the current player instance.
        /// </summary>
        static InventoryController Inventory => PlayerCharacter.PlayerInstance.InventoryController;

        /// <summary>
        /// Lists each slot as "name xN", with GetSlot giving the name and its out value the count;
        /// the expected arrays use this form.
        /// </summary>
        static string[] Slots(SlotsGroup group) =>
            Enumerable.Range(0, group.Count).Select(i => group.GetSlot(i, out int n) + " x" + n).ToArray();

        [Fact]
        public void TerminalAddsRemovesListsAndFillsTheInventory()
        {
            StartNewGame();
            Type("add Medkit 4");
            Type("del Medkit 2");
            Type("add Foo");
            Type("inventory");
            Assert.Contains("Medkit: x2", OutputLines);
            Assert.Contains("0: Medkit x 2", OutputLines);
            // An unknown name gives an error line, and the Medkits added earlier are still listed.
            Assert.Contains("Error: Trying to add [Foo] such doesn't exist!", OutputLines);

            // The Medkit x3 in the expected list shows that allitems replaces the earlier Medkit
            // x2 instead of adding to it; the arrays fix both contents and slot order.
            Type("allitems");
            Assert.Equal(new[] { "O2Pack x3", "Medkit x3", "Sonar x2", "Bullet.SPP x12", "Tank x1", "Valve x2", "DUX x1" }, Slots(Inventory.CommonSlots));
            Assert.Equal(new[] { "Key1 x1", "Keycard x1", "Pistol x1" }, Slots(Inventory.KeySlots));
            Assert.Equal(new[] { "Reports x1", "Note1 x1", "Note2 x1" }, Slots(Inventory.NoteSlots));
        }

        [Fact]
        public void UseRaisesOxygenAndOpensTheNote()
        {
            StartNewGame();
            // o2low lowers the oxygen first, leaving room for the pack's gain to show.
            Type("o2low");
            Type("add O2Pack 2");
            var breather = PlayerCharacter.PlayerInstance.breather;
            float before = breather.m_oxygen;
            Type("use O2Pack");
            Assert.Contains("O2Pack used.", OutputLines);
            // Only a lower bound of 24 is checked for the pack's gain.
            Assert.True(breather.m_oxygen > before + 24);
            Assert.Contains(OutputLines, l => l.StartsWith("[screen] Managers/UI/HUD/HudBase/OxygenText: 3"));
            // Two packs added and one used leaves exactly one.
            Assert.True(Inventory.HasItem("O2Pack") && !Inventory.HasItem("O2Pack", 2));

            Type("add Note1");
            Type("use Note1");
            // Using a note opens its text on screen; the second wait lets E close it, and the note
            // stays in the inventory.
            Seconds(1f);
            Assert.Contains("Day 12. The pumps failed again. The code of the lab door is 1234.", Output);
            Type("key E");
            Seconds(1f);
            Assert.True(Inventory.HasItem("Note1"));
            Assert.DoesNotContain(OutputLines, l => l.StartsWith("Error"));

            Type("use Tank");
            Type("use Sonar");
            // Neither Tank nor Sonar was added, yet the two give different messages: Tank is
            // judged not usable, Sonar is reported missing.
            Assert.Contains("Tank  is not usable.", OutputLines);
            Assert.Contains("Has not Sonar item.", OutputLines);
        }

        [Fact]
        public void UsingTheDeviceItemPlacesTheDeviceAtThePlayer()
        {
            StartNewGame();
            PlayerCharacter.PlayerInstance.transform.position = new UnityEngine.Vector3(4f, 0f, 0f);
            Type("add DUX");
            Type("use DUX");
            Assert.Contains("DUX used.", OutputLines);
            var device = UnityEngine.Object.FindObjectOfType<DUX>();
            Assert.NotNull(device);
            // The player was placed at x 4, and the device appears at that same x while the item
            // is used up.
            Assert.Equal(4f, device.transform.position.x);
            Assert.False(Inventory.HasItem("DUX"));
        }

        [Fact]
        public void TheFirstWeaponIsEquippedAndCanBeUnequipped()
        {
            StartNewGame();
            Type("add Pistol");
            // Adding the first weapon equips it without any equip command.
            Assert.True(Inventory.HasEquipped("Pistol"));
            Type("unequip Pistol");
            Type("equip Pistol");
            // equip refuses a non-weapon, and the pistol stays equipped.
            Type("equip Medkit");
            Assert.Contains("Pistol unequipped.", OutputLines);
            Assert.Contains("Pistol equipped.", OutputLines);
            Assert.Contains("Medkit is not equippable.", OutputLines);
            Assert.True(Inventory.HasEquipped("Pistol"));

            // Emptied, the inventory lets its weapon go before it is filled again; the weapon deleted, the player lets go of it.
            Type("allitems");
            Frames(1);
            // A single FireWeapon after allitems shows that the old weapon was let go and not kept
            // beside the new one.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<FireWeapon>());
            Type("del Pistol");
            // A WeaponBlending of 0 shows that the player's animator is back to having no weapon.
            Assert.Equal(0f, PlayerCharacter.PlayerInstance.GetComponent<UnityEngine.Animator>().GetFloat("WeaponBlending"));
        }

        [Fact]
        public void TheScreenCombinesTheTankWithTheValve()
        {
            StartNewGame();
            Type("add Medkit 2");
            Type("add Tank");
            Type("add Valve 2");
            // Space opens the screen; the wait of one second lets its slide-in finish.
            Type("key Space");
            Seconds(1f);
            Assert.Contains(Screen + "InfoRoot/InfoName: Medkit", OutputLines);
            Assert.Contains(Screen + "m_ItemPanel/m_ItemBoxesParent/ItemBox_00/TxtAmount: 2x", OutputLines);
            Assert.Contains(Screen + "Tabs/Key/Title: Key items", OutputLines);
            // Half a second after each key lets the selection and menus settle; the three E
            // presses take the tank through its choices into a combine with a valve.
            foreach (var line in new[] { "key RightArrow", "key E", "key E", "key E" })
            {
                Type(line);
                Seconds(0.5f);
            }
            Assert.Contains(Screen + "ChoicesRoot/Choice0/Text: Combine", OutputLines);
            Assert.Contains(Screen + "InfoRoot/InfoSecondItem: Combine the Empty tank with...", OutputLines);
            Assert.Contains(Screen + "InfoRoot/InfoName: Oxygen pack", OutputLines);
            // The combine uses the tank and one of the two valves; the oxygen pack it makes lands
            // after the valve instead of in the tank's old slot.
            Assert.Equal(new[] { "Medkit x2", "Valve x1", "O2Pack x1" }, Slots(Inventory.CommonSlots));
            // X closes the screen.
            Type("key X");
            Seconds(0.5f);
            Assert.False(InventoryUI.Instance.InventoryRoot.activeSelf);
            // Space closes it too, and opens it again.
            Type("key Space");
            Seconds(1f);
            Type("key Space");
            Seconds(1f);
            // The first Space reopens the screen, the second closes it again a second later, and a
            // third opens it.
            Assert.False(InventoryUI.Instance.InventoryRoot.activeSelf);
            Type("key Space");
            Seconds(1f);
            Assert.True(InventoryUI.Instance.InventoryRoot.activeSelf);
        }

        [Fact]
        public void LeftStopsAtTheRowsFirstBoxAndThrowingAwayTheLastItemKeepsTheScreenGoing()
        {
            StartNewGame();
            Type("allitems");
            Type("key Space");
            Seconds(1f);
            // The keys move down a row, press left against the row's first box, then reach Throw
            // away; the asserts show that left did not wrap to the Empty tank and that the DUX was
            // thrown away.
            foreach (var line in new[] { "key S", "key A", "key D", "key E", "key D", "key E" })
            {
                Type(line);
                Seconds(0.5f);
            }
            Assert.DoesNotContain(Screen + "InfoRoot/InfoName: Empty tank", OutputLines);
            Assert.Contains(Screen + "ChoicesRoot/Choice1/Text: Throw away", OutputLines);
            Assert.DoesNotContain("DUX x1", Slots(Inventory.CommonSlots));
            ClearOutput();
            // With the row's last item thrown away, W still moves the selection, landing on the
            // oxygen pack.
            Type("key W");
            Seconds(0.5f);
            Assert.Contains(Screen + "InfoRoot/InfoName: Oxygen pack", OutputLines);
        }

        [Fact]
        public void DeathWhileTheSelectionSlidesClosesTheScreen()
        {
            StartNewGame();
            Type("allitems");
            Type("key Space");
            Seconds(1f);
            // D is held down so the selection is still sliding when the player dies; the key is
            // released only after the death.
            Type("key D down");
            Frames(3);
            Type("die");
            Type("key D up");
            Seconds(1f);
            // Death closes the screen even during the slide.
            Assert.False(InventoryUI.Instance.InventoryRoot.activeSelf);
        }

        [Fact]
        public void AnItemWithNothingToCombineWithKeepsTheChoiceMenu()
        {
            StartNewGame();
            Type("add Tank");
            Type("add Medkit");
            Type("key Space");
            Seconds(1f);
            // The first E opens the tank's choices, and the second picks Combine, for which there
            // is nothing in the inventory to combine with.
            Type("key E");
            Seconds(0.5f);
            Type("key E");
            Seconds(0.5f);
            Assert.Contains("MEC! Bruno.ogg", Output);
            Assert.True(InventoryUI.Instance.ChoicesRoot.activeSelf);
            Assert.Equal(new[] { "Tank x1", "Medkit x1" }, Slots(Inventory.CommonSlots));
            // Asked with the valve first and the tank second, TryCombine gives no result.
            Assert.Null(ItemManager.TryCombine("Valve", "Tank"));
        }

        [Fact]
        public void SlotsStackUpToTheirLimitAndKeepPriorityOrder()
        {
            // Four slots; the asserts imply stacks of 3 for Medkit and of 1 for Reports and
            // Pistol.
            var group = new SlotsGroup("T", 4);
            Assert.True(group.Add("Medkit", 4, out _));
            // Medkit 4 took two slots (3 and 1); O2Pack 7 needs more than the two free slots, so
            // Add fails, and the final list shows none of it was added.
            Assert.False(group.Add("O2Pack", 7, out _));
            Assert.True(group.Add("Reports", 1, out int reports));
            Assert.Equal(0, reports);
            Assert.True(group.Add("Pistol", 1, out _)); // a unique item takes the last free slot
            Assert.False(group.Add("Reports", 1, out _));
            Assert.False(group.Add("Medkit", 5, out _)); // no slot for the rest: the stack held is not topped up
            // Two more Medkits top the stack of 1 up to 3; all of them fit, so Add succeeds.
            Assert.True(group.Add("Medkit", 2, out _));
            // Slots follow item priority, not the order of adding: Reports, added third, comes
            // first.
            Assert.Equal(new[] { "Reports x1", "Medkit x3", "Medkit x3", "Pistol x1" }, Slots(group));
        }
    }
}

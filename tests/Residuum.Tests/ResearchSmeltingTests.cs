/*
 * Tests drive a game Session with scripted commands such as "click", "wait", "tap tile" and
 * "texts", then check the pool inventory, research unlocks, smelter inventories and which UI
 * objects exist. Build places a structure through the building menu and forces it to finish
 * without the normal hauling. Lines turns the "texts" dump into exact strings for Contains checks.
 * Tests read and write static game state directly (PuppetMaster.PoolTile, Research.UnlockedTech,
 * TaskQueue.Tasks) to set up each case and observe its result.
 */
using System.Linq;
using Residuum.Structure.Smelter;
using Residuum.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Residuum.Tests
{
    /// <summary>Research, the pool's resources menu, smelting and the crafting menu.</summary>
    public class ResearchSmeltingTests
    {
        /// <summary>
        /// Animator parameter hashes that a research button sets after Discover; tests read them to
        /// see whether the click was denied or accepted.
        /// </summary>
        private static readonly int IsDenied = Animator.StringToHash("IsDenied");
        private static readonly int IsAccepted = Animator.StringToHash("IsAccepted");

        /// <summary>
        /// Places a building through the building menu. Its cost is put on the tile as if minions had
        /// carried it there (construction is another issue's job), and the minion walks over to finish it.
        /// </summary>
        private static Tile Build(Session session, string type)
        {
            var tile = Session.EmptyTile;
            Session.Pick(session, tile, "Build");
            session.Run("click " + type + "Button", "wait 2");
            var minion = GameObject.Find("Minions").transform.GetChild(0).GetComponent<Minion>();
            // Stops whatever the minion started and empties the queue, so it does not go fetching
            // the cost itself; the cost is placed directly on the tile instead, and the minion is
            // only sent there to finish construction.
            minion.StopAllCoroutines();
            minion.CurrentTask = null;
            TaskQueue.Tasks.Clear();
            Session.PutCost(tile);
            minion.MoveTo(tile);
            // Steps the game one second at a time until the structure reports constructed, giving
            // up after 60 steps.
            Session.RunUntil(session, () => tile.structure.IsConstructed, "wait 1", 60);
            session.Run("tap tile 4 4", "wait 2");
            return tile;
        }

        /// <summary>
        /// Splits on '\n' and trims a trailing '\r', so LF and CRLF output both compare equal to
        /// the exact strings asserted below.
        /// </summary>
        private static string[] Lines(string output) => output.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();

        [Fact]
        public void ResearchOnAThinkingSpotUnlocksATechnologyAndItsBuilding()
        {
            var session = Session.Placed(minion: true);
            var pool = PuppetMaster.PoolTile.Inventory.ItemValue;
            pool[Inventory.Type.Dirt] = 50;
            var spot = Build(session, "ThinkingSpot");
            // 10 ResiduumMaterial is exactly the Walls1 cost, so after Discover the pool drops 10
            // - 10 = 0.
            pool[Inventory.Type.ResiduumMaterial] = 10;

            Session.Pick(session, spot, "Research");
            // Selecting Walls1 shows its name, and the button still reads "Discover" while the
            // technology is locked.
            var shown = Lines(session.Run("click Walls1", "texts"));
            Assert.Contains("Research Name: Walls1", shown);
            Assert.Contains("Discover Text: Discover", shown);

            Assert.Contains("Discover Text: Discovered", Lines(session.Run("click Discover", "texts")));
            Assert.True(Research.UnlockedTech[Research.Technologies.Walls1]);
            Assert.Equal(0, pool[Inventory.Type.ResiduumMaterial]);

            // The research layout turns upright with the screen and back.
            var menu = GameObject.Find("Research Menu");
            // A 1080x1920 screen is portrait; the menu swaps its horizontal layout group for a
            // vertical one, and the landscape size swaps it back with reverseArrangement set.
            session.Run("screen 1080 1920", "wait 0.1");
            Assert.Null(menu.GetComponent<HorizontalLayoutGroup>());
            Assert.NotNull(menu.GetComponent<VerticalLayoutGroup>());
            session.Run("screen 1920 1080", "wait 0.1");
            Assert.Null(menu.GetComponent<VerticalLayoutGroup>());
            Assert.True(menu.GetComponent<HorizontalLayoutGroup>().reverseArrangement);

            // With Walls1 unlocked, the building menu now offers DirtWallButton.
            session.Run("click Close", "wait 2", "tap tile 4 4", "wait 2");
            Session.Pick(session, Session.EmptyTile, "Build");
            Assert.NotNull(GameObject.Find("DirtWallButton"));
        }

        [Fact]
        public void DiscoverIsDeniedWhileAPrerequisiteIsLockedOrResiduumIsShort()
        {
            var session = Session.Placed();
            var pool = PuppetMaster.PoolTile.Inventory.ItemValue;
            // The research menu is opened directly through the overlay, without a thinking spot,
            // and one frame lets it set itself up.
            Session.Overlay.researchMenu.SetActive(true);
            session.Run("frames 1");

            pool[Inventory.Type.ResiduumMaterial] = 100;
            // Woodcutter has a prerequisite that is still locked, so even 100 ResiduumMaterial is
            // refused and the pool is left untouched.
            session.Run("click Woodcutter", "click Discover");
            Assert.True(Session.Find<Animator>("Woodcutter").GetBool(IsDenied));
            Assert.False(Research.UnlockedTech[Research.Technologies.Woodcutter]);
            Assert.Equal(100, pool[Inventory.Type.ResiduumMaterial]);

            // 9 is one short of the Walls1 cost of 10.
            pool[Inventory.Type.ResiduumMaterial] = 9;
            session.Run("click Walls1", "click Discover");
            var walls = Session.Find<Animator>("Walls1");
            Assert.True(walls.GetBool(IsDenied));
            Assert.False(Research.UnlockedTech[Research.Technologies.Walls1]);
            Assert.Equal(9, pool[Inventory.Type.ResiduumMaterial]);

            // Exactly the cost is enough.
            pool[Inventory.Type.ResiduumMaterial] = 10;
            // Walls1 stays selected from the previous click, so only Discover is clicked.
            session.Run("click Discover");
            Assert.True(walls.GetBool(IsAccepted));
            Assert.True(Research.UnlockedTech[Research.Technologies.Walls1]);
            Assert.Equal(0, pool[Inventory.Type.ResiduumMaterial]);

            // Discover again on the discovered technology takes nothing.
            pool[Inventory.Type.ResiduumMaterial] = 10;
            // Walls1 is already unlocked, so the pool stays at 10.
            session.Run("click Discover");
            Assert.Equal(10, pool[Inventory.Type.ResiduumMaterial]);
        }

        [Fact]
        public void ResourcesShowsTheElevenAmountsWhileOpen()
        {
            var session = Session.Placed();
            Session.Pick(session, PuppetMaster.PoolTile, "Resources");
            var shown = Lines(session.Run("texts"));
            // On a fresh pool, exactly eleven resource lines read zero.
            Assert.Equal(11, shown.Count(line => line.EndsWith(" Amount: 0")));

            PuppetMaster.PoolTile.Inventory.ItemValue[Inventory.Type.Dirt] = 7;
            // The short wait lets the open menu refresh, so the new Dirt value of 7 shows;
            // clicking Dust tests an item button in resources mode.
            session.Run("wait 0.1", "click Dust");
            Assert.Contains("Dirt Amount: 7", Lines(session.Run("texts")));
            // Not opened for smelting: the item buttons do nothing.
            Assert.Equal("", Session.Note);
            Assert.NotNull(GameObject.Find("Pool Menu"));

            // Closing and waiting removes the menu, so Find no longer returns it.
            session.Run("click Close", "wait 2");
            Assert.Null(GameObject.Find("Pool Menu"));
        }

        [Fact]
        public void RefineryRefinesWhatAMinionBringsAndStoresTheOutputInThePool()
        {
            // The pool gets 100 Iron, and the refinery is later filled from it.
            var session = Session.Placed(debug: true, minion: true);
            var tile = Build(session, "Smelter1");
            var smelter = (SmelterBase)tile.structure;
            var pool = PuppetMaster.PoolTile.Inventory.ItemValue;
            pool[Inventory.Type.Iron] = 100;

            Session.Pick(session, tile, "Refine");
            Assert.Contains("Smelt Dust: 0", Lines(session.Run("texts")));
            // Smelt Input opens the pool menu; picking Iron closes it and records Iron as the
            // refinery's selected input.
            session.Run("click Smelt Input", "click Iron");
            Assert.Null(GameObject.Find("Pool Menu"));
            Assert.Equal(Inventory.Type.Iron, smelter.selectedResource);
            // A minion carries 10 Iron from the pool to the refinery, leaving 100 - 10 = 90.
            Session.RunUntil(session, () => TaskQueue.Tasks.Count == 0 && tile.Inventory.ItemValue[Inventory.Type.Iron] == 10, "wait 1", 60);
            Assert.Equal(90, pool[Inventory.Type.Iron]);
            Assert.Equal(10, tile.Inventory.ItemValue[Inventory.Type.Iron]);

            // Dust keeps coming until the refinery is full; then the rest goes back.
            Session.Pick(session, tile, "Fuel");
            // Fuel keeps Dust coming until the refinery reports full. Meanwhile smelting turns
            // each input item into two output items, e.g. input left at 7 means 3 used and 6
            // output.
            Session.RunUntil(session, () => Session.Note == "That refinery is full.", "wait 1", 60);
            Assert.Equal(smelter.maxInventory, tile.Inventory.ItemValue[Inventory.Type.Dust]);
            var input = tile.Inventory.ItemValue[Inventory.Type.Iron];
            var output = smelter.smelterInv.ItemValue[Inventory.Type.Iron];
            Assert.True(input < 10);
            Assert.Equal(2 * (10 - input), output);
            var shown = Lines(session.Run("texts"));
            Assert.Contains("Smelt Dust: " + smelter.maxInventory, shown);
            Assert.Contains("Smelt Input Amount: " + input, shown);
            Assert.Contains("Smelt Output Amount: " + output, shown);

            // Store moves output to the pool. Smelting can continue during the waits, so stored
            // may exceed the earlier output. Still, twice the Iron used always equals what was
            // stored plus what remains in output.
            Session.Pick(session, tile, "Store");
            Session.RunUntil(session, () => pool[Inventory.Type.Iron] > 90 && TaskQueue.Tasks.Count == 0, "wait 1", 60);
            session.Run("wait 3");
            var stored = pool[Inventory.Type.Iron] - 90;
            Assert.True(stored >= output);
            Assert.Equal(2 * (10 - tile.Inventory.ItemValue[Inventory.Type.Iron]), stored + smelter.smelterInv.ItemValue[Inventory.Type.Iron]);
        }

        [Fact]
        public void SmelterPaysOneDustPerFiveItemsAndAPoweredOneNeedsPowerInstead()
        {
            var session = Session.Placed(debug: true, minion: true);
            var tile = Build(session, "Smelter1");
            var smelter = (SmelterBase)tile.structure;
            var inventory = tile.Inventory.ItemValue;
            // Input and fuel are set directly on the tile, bypassing minions: 6 Iron and 1 Dust.
            smelter.selectedResource = Inventory.Type.Iron;
            inventory[Inventory.Type.Iron] = 6;
            inventory[Inventory.Type.Dust] = 1;
            // One item at once, then one every 8 s: five by 32 s, and the Dust is spent.
            session.Run("wait 33");
            // By 33 s five items are done: 6 - 5 = 1 left, 5 * 2 = 10 output, and the one Dust is
            // spent.
            Assert.Equal(1, inventory[Inventory.Type.Iron]);
            Assert.Equal(10, smelter.smelterInv.ItemValue[Inventory.Type.Iron]);
            Assert.Equal(0, inventory[Inventory.Type.Dust]);
            // With no Dust left, the last Iron is not smelted even after another 9 s.
            session.Run("wait 9");
            Assert.Equal(1, inventory[Inventory.Type.Iron]);

            var advancedTile = Build(session, "Smelter2");
            var advanced = (SmelterBase)advancedTile.structure;
            advanced.selectedResource = Inventory.Type.Iron;
            advancedTile.Inventory.ItemValue[Inventory.Type.Iron] = 2;
            session.Run("wait 1");
            // Smelter2 does nothing while unpowered; once powered, both items finish within 4.1 s,
            // giving 2 * 2 = 4 output.
            Assert.Equal(0, advanced.smelterInv.ItemValue[Inventory.Type.Iron]);
            advanced.IsPowered = true;
            session.Run("wait 4.1");
            Assert.Equal(0, advancedTile.Inventory.ItemValue[Inventory.Type.Iron]);
            Assert.Equal(4, advanced.smelterInv.ItemValue[Inventory.Type.Iron]);

            // Its menu has no fuel slot.
            Session.Pick(session, advancedTile, "Refine");
            // No line starts with "Smelt Dust", which shows the powered refinery's menu has no
            // fuel slot.
            Assert.DoesNotContain(Lines(session.Run("texts")), line => line.StartsWith("Smelt Dust"));
        }

        [Fact]
        public void CraftOnACraftingStationOpensTheCraftingMenu()
        {
            var session = Session.Placed(debug: true, minion: true);
            // Builds a crafting station and checks that its Craft action opens the crafting menu.
            var tile = Build(session, "Crafter1");
            Session.Pick(session, tile, "Craft");
            Assert.NotNull(GameObject.Find("Crafting Menu"));
        }

        [Fact]
        public void PoolMenuRefusesAlloysDustAndResiduumAndSendsARawResource()
        {
            var session = Session.Placed(debug: true);
            var alloy = Session.Overlay.alloySmeltMenu;
            // Nothing in the game opens the alloy menu.
            alloy.SetActive(true);
            // "Alloy Input 1" opens the pool menu for the alloy slot whose image is images[1].
            session.Run("frames 1", "click Alloy Input 1");
            foreach (var (type, notice) in new[]
                     {
                         ("Dust", "You cannot refine Dust as it is too unstable."),
                         ("ResiduumMaterial", "You cannot refine Residuum. It needs to be brewed into a finer form."),
                         ("Morrowium", "You cannot refine an alloy as it is already in it's purest form."),
                     })
            {
                // Clears the notification so a notice left from the previous refusal cannot
                // satisfy the next check.
                Session.NotificationText.text = "";
                session.Run("click " + type);
                Assert.Equal(notice, Session.Note);
                // A refused item leaves the pool menu open for another choice.
                Assert.NotNull(GameObject.Find("Pool Menu"));
            }

            // Iron is accepted: the menu closes and only the chosen slot's image shows the iron
            // sprite.
            session.Run("click Iron");
            Assert.Null(GameObject.Find("Pool Menu"));
            var images = alloy.GetComponent<AlloySmeltMenu>().images;
            Assert.Same(Residuum.IronSprite, images[1].sprite);
            Assert.NotSame(Residuum.IronSprite, images[0].sprite);
        }

    }
}

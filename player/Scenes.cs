// player/ is the host standing in for the Unity player and the scene files.
// The three scenes (load, menu, main) built in code, as a scene file would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Residuum.Scene;
using Residuum.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Residuum.Player.Prefabs;
using ContextMenu = Residuum.UI.ContextMenu;

namespace Residuum.Player
{
    /// <summary>
    /// Builds the three scenes in code. Register maps each scene name to its builder, and the
    /// engine runs that builder when the scene is loaded. Builders read Screen.width and
    /// Screen.height at build time.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // These must be registered before Engine.LoadScene is called, as Program does.
            Engine.RegisterScene(Residuum.LoadSceneName, BuildLoad);
            Engine.RegisterScene(Residuum.MenuSceneName, BuildMenu);
            Engine.RegisterScene(Residuum.MainSceneName, BuildMain);
        }

        private static Transform Canvas()
        {
            // Each scene's canvas matches the screen size at build time, with a GraphicRaycaster
            // beside the Canvas.
            var canvas = Widget("Canvas", null, 0, 0, Screen.width, Screen.height);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            return canvas.transform;
        }

        // ---- load ----

        private static void BuildLoad()
        {
            var canvas = Canvas();
            var load = Obj("Load").AddComponent<Load>();
            // The load scene uses fixed coordinates, not ones scaled to the screen.
            load.loadingBarForeground = Img("Loading Bar", canvas, 960, 500);
            load.loadingBarText = Label("Loading Text", canvas, "Loading", 960, 560);

            // Public instance fields are filled by type. Sprite and Material fields get blank
            // objects named after the field. GameObject fields get the placeholder prefab that
            // LoadPrefab chooses from the field name. Fields of any other type are left as they
            // are.
            foreach (var field in typeof(Load).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(Sprite)) field.SetValue(load, new Sprite { name = field.Name });
                else if (field.FieldType == typeof(Material)) field.SetValue(load, new Material { name = field.Name });
                else if (field.FieldType == typeof(GameObject)) field.SetValue(load, LoadPrefab(field.Name));
            }

            // Any public field still null afterwards stops the build and names every such field.
            // Value-type fields are never null, so they never appear in the list.
            var unset = typeof(Load).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(load) == null).ToList();
            if (unset.Count > 0) throw new InvalidOperationException("Load fields left unset: " + string.Join(", ", unset.Select(f => f.Name)));
        }

        /// <summary>
        /// These kinds are built without a world Canvas.
        /// </summary>
        private static readonly string[] BareKinds =
        {
            "nothing", "extension", "null", "dirt", "dust", "forest", "gold", "iron", "lead", "stone", "water",
            "kokium", "magisteel", "morrowium"
        };

        /// <summary>The placeholder prefab for a Load field such as "dirtHutPrefab", named "DirtHut".</summary>
        private static GameObject LoadPrefab(string field)
        {
            // The "Prefab" suffix is cut by length, so "ironWallConnectorPrefab" becomes kind
            // "ironWallConnector" and name "IronWallConnector".
            var kind = field.Substring(0, field.Length - "Prefab".Length);
            var name = char.ToUpperInvariant(kind[0]) + kind.Substring(1);
            // Exact kinds are checked first. Then wall pieces, then bare kinds, and anything else
            // becomes a full structure with a Canvas.
            switch (kind)
            {
                case "tile": return TilePrefab();
                case "zoomTile": return ZoomTilePrefab();
                case "minion": return MinionPrefab();
                case "gremlin": return GremlinPrefab();
                case "simulatedCamera": return SimulatedCameraPrefab();
                case "simulatedFloor": return SimulatedFloorPrefab();
                case "augmentedSessionOrigin": return AugmentedSessionOriginPrefab();
                case "augmentedSession": return AugmentedSessionPrefab();
                case "visiblePlane": return PlanePrefab("Visible Plane", true);
                case "invisiblePlane": return PlanePrefab("Invisible Plane", false);
                case "healthImage": return HealthImagePrefab();
                case "pool": return PoolPrefab(name);
                case "residuum": return ResiduumDepositPrefab(name);
            }
            if (kind == "dirtWallCorner" || kind.EndsWith("WallConnector")) return WallCornerPrefab(name);
            if (BareKinds.Contains(kind)) return BarePrefab(name);
            return StructurePrefab(name);
        }

        // ---- menu ----

        private static void BuildMenu()
        {
            // The menu scene's EventSystem is created before any UI.
            Obj("EventSystem").AddComponent<EventSystem>();
            var canvas = Canvas();
            var menu = Obj("Menu").AddComponent<Menu>();

            // Both panels use fixed coordinates regardless of the screen size.
            var mainPanel = Widget("Main Menu", canvas, 960, 540, 400, 600);
            var options = Widget("Options Menu", canvas, 960, 540, 400, 600);
            // Options starts hidden. Its button passes the options panel to Menu.OpenMenu, and
            // Back passes the main panel.
            options.SetActive(false);

            Label("Title", mainPanel.transform, "Residuum", 960, 900);
            menu.augmentedRealityStatusText = Label("AR Status", mainPanel.transform, "", 960, 300);
            menu.newGameButton = Btn("New Game", mainPanel.transform, 960, 700, Call(menu, nameof(Menu.NewGame)));
            menu.loadGameButton = Btn("Load Game", mainPanel.transform, 960, 640, Call(menu, nameof(Menu.LoadGame)));
            // Both buttons start non-interactable, so Commands.Click skips their onClick until
            // something makes them interactable.
            menu.newGameButton.interactable = false;
            menu.loadGameButton.interactable = false;
            Btn("Options", mainPanel.transform, 960, 580, Call(menu, nameof(Menu.OpenMenu), options));
            Btn("Exit", mainPanel.transform, 960, 520, Call(menu, nameof(Menu.ExitGame)));

            menu.augmentedRealityPlanesVisibleToggle = MakeToggle("AR Planes Visible", options.transform, 960, 700, true);
            menu.debugModeToggle = MakeToggle("Debug Mode", options.transform, 960, 640, false);
            Btn("Back", options.transform, 960, 520, Call(menu, nameof(Menu.OpenMenu), mainPanel));

            // This matches the panel that starts active.
            menu.currentActiveMenu = mainPanel;
        }

        private static Toggle MakeToggle(string name, Transform parent, float x, float y, bool on)
        {
            var toggle = Widget(name, parent, x, y, 160, 30).AddComponent<Toggle>();
            toggle.isOn = on;
            return toggle;
        }

        // ---- main ----

        private static void BuildMain()
        {
            // Creation order sets update order: Interaction runs before the UI.
            var mainObject = Obj("Main");
            // Main, Interaction and SaveExit all sit on the object named "Main".
            // Commands.NewestTile finds the Interaction by that name.
            var main = mainObject.AddComponent<Main>();
            var interaction = mainObject.AddComponent<Interaction.Interaction>();
            var saveExit = mainObject.AddComponent<SaveExit>();
            var nodeParent = Obj("Nodes").transform;
            var minionParent = Obj("Minions").transform;
            var gremlinParent = Obj("Gremlins").transform;
            var pooler = Obj("Object Pooler").AddComponent<ObjectPooler>();
            // The pool keeps 20 bullet prefabs.
            pooler.objectToPool = BulletPrefab();
            pooler.amountToPool = 20;

            var canvasTransform = Canvas();
            var canvas = canvasTransform.GetComponent<Canvas>();
            // Every main-scene position is measured from the screen size at build time. For
            // example, Save & Exit sits 100 px in from the right edge and 20 px down from the top.
            float w = Screen.width, h = Screen.height;

            main.minionParent = minionParent;
            main.gremlinParent = gremlinParent;
            main.poweredStructures = new List<Structure.Structure>();

            // The main scene starts in Place mode, and the guide label's text starts at one node.
            interaction.mode = Interaction.Interaction.InteractionMode.Place;
            interaction.nodeParent = nodeParent;
            interaction.placeableNodesGuideText = Label("Nodes To Place", canvasTransform, "Nodes to Place: 1", w / 2, h - 60);
            interaction.hardwareTypeDebugText = Label("Hardware Type", canvasTransform, "", 80, h - 20);
            interaction.environmentTypeDebugText = Label("Environment Type", canvasTransform, "", 80, h - 50);
            interaction.interactionStatusText = Label("Interaction Status", canvasTransform, "", 80, h - 80);
            saveExit.interaction = interaction;

            // The zoom overlay holds only its tiles; the menus are its siblings so pan and zoom move the tiles alone.
            var overlayObject = Widget("Zoom Overlay", canvasTransform, 0, 0, 450, 450);
            var overlay = overlayObject.AddComponent<ZoomOverlay>();
            interaction.zoomOverlay = overlay;
            overlay.canvas = canvas;
            overlay.rectTransform = overlayObject.GetComponent<RectTransform>();
            overlay.interaction = interaction;
            overlay.debugText = Label("Zoom Debug", canvasTransform, "", 80, h - 110);

            overlay.buildingMenu = MakeBuildingMenu(canvasTransform, w, h);
            overlay.poolMenu = MakePoolMenu(canvasTransform, w, h);
            // The smelt and alloy menus get the pool menu because their input buttons open it.
            overlay.smeltMenu = MakeSmeltMenu(canvasTransform, overlay.poolMenu, w, h);
            var alloy = MakeAlloySmeltMenu(canvasTransform, overlay.poolMenu, w, h);
            overlay.alloySmeltMenu = alloy.gameObject;
            // This must run after the pool, smelt and alloy menus exist, because every pool item
            // points at all three.
            WirePoolButtons(overlay.poolMenu, overlay.smeltMenu, alloy);
            overlay.researchMenu = MakeResearchMenu(canvasTransform, w, h);
            overlay.craftingMenu = MakeCraftingMenu(canvasTransform, w, h);

            // Close starts hidden and shares its name with a context-menu option, which is why
            // Commands.Drag looks in the context menu first.
            var close = Btn("Close", canvasTransform, 80, h - 20, Call(overlay, nameof(ZoomOverlay.BeginClose)));
            close.gameObject.SetActive(false);
            overlay.closeButton = close.gameObject;

            Btn("Save & Exit", canvasTransform, w - 100, h - 20, Call(saveExit, nameof(SaveExit.SaveAndExit)));
            var debugMenu = Widget("Debug Menu", canvasTransform, w - 100, h - 80);
            // Allow Gremlins is reachable only after the debug menu is activated.
            Btn("Allow Gremlins", debugMenu.transform, w - 100, h - 80, Call(main, nameof(Main.AllowGremlinSpawn)));
            debugMenu.SetActive(false);
            main.debugMenu = debugMenu;

            overlay.contextMenu = MakeContextMenu(canvasTransform, overlay, w, h);

            var notification = Widget("Notification", canvasTransform, w / 2, h - 120, 600, 60);
            // The tag lets the notification be found without a direct reference.
            notification.tag = "NotificationText";
            // Its clip for Notify ends in the animation event SetTrigger, which clears the flag.
            notification.AddComponent<Animator>().AddClip("Notify", 2f, nameof(NotificationResizer.SetTrigger));
            // The resizer is given its own RectTransform to resize.
            notification.AddComponent<NotificationResizer>().rectTransform = notification.GetComponent<RectTransform>();
            Tmp("Notification Text", notification.transform, "", w / 2, h - 120);
            overlay.notificationPopup = notification;
        }

        private static BuildingMenu MakeBuildingMenu(Transform canvas, float w, float h)
        {
            var go = Widget("Building Menu", canvas, w - 200, h / 2, 300, 600);
            // The building menu's Image and ScrollRect start disabled and its viewport inactive,
            // so the menu shows nothing until activated.
            go.AddComponent<Image>().enabled = false;
            var scroll = go.AddComponent<ScrollRect>();
            scroll.enabled = false;
            var viewport = Widget("Viewport", go.transform, w - 200, h / 2, 300, 600);
            var content = Widget("Content", viewport.transform, w - 200, h / 2, 300, 0);
            scroll.content = content.GetComponent<RectTransform>();
            viewport.SetActive(false);
            var menu = go.AddComponent<BuildingMenu>();
            menu.content = content;
            // The button prefab is an asset. Its two listeners run PlaceBuilding, then CloseMenu.
            menu.buttonPrefab = MakeBuildingButton();
            return menu;
        }

        private static GameObject MakeBuildingButton()
        {
            var go = Widget("Building Button", null, 0, 0, 300, 60);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            var building = go.AddComponent<BuildingButton>();
            building.text = Label("Building Name", go.transform);
            building.image = Img("Building Icon", go.transform);
            button.onClick.AddPersistentListener(building, nameof(BuildingButton.PlaceBuilding));
            button.onClick.AddPersistentListener(building, nameof(BuildingButton.CloseMenu));
            return Asset(go);
        }

        private static SmeltMenu MakeSmeltMenu(Transform canvas, PoolMenu poolMenu, float w, float h)
        {
            var go = Widget("Smelt Menu", canvas, w / 2, h / 2, 400, 300);
            go.AddComponent<Image>().enabled = false;
            var menu = go.AddComponent<SmeltMenu>();
            var panel = Widget("Smelt Panel", go.transform, w / 2, h / 2, 400, 300);

            var fuel = Widget("Fuel Slot", panel.transform, w / 2 - 120, h / 2 + 50, 80, 80);
            menu.fuelImage = fuel.AddComponent<Image>();
            // The fuel slot is a plain widget as input0. input1 is a button that opens the pool
            // menu and then calls UseMenuForSmelt(false).
            menu.input0 = fuel;
            var input = Btn("Smelt Input", panel.transform, w / 2 + 120, h / 2 + 50,
                Call(poolMenu, nameof(PoolMenu.Open)), Call(poolMenu, nameof(PoolMenu.UseMenuForSmelt), false));
            menu.inputImage = input.GetComponent<Image>();
            menu.input1 = input.GetComponent<RectTransform>();
            menu.outputImage = Img("Output Slot", panel.transform, w / 2, h / 2 - 80);
            // The three texts come in slot order: fuel, input, output.
            menu.text = new List<TextMeshProUGUI>
            {
                Tmp("Smelt Dust", fuel.transform, "", w / 2 - 120, h / 2 + 10),
                Tmp("Smelt Input Amount", input.transform, "", w / 2 + 120, h / 2 + 10),
                Tmp("Smelt Output Amount", panel.transform, "", w / 2, h / 2 - 120),
            };
            // Only the panel starts hidden; the Smelt Menu object itself stays active.
            panel.SetActive(false);
            return menu;
        }

        private static PoolMenu MakePoolMenu(Transform canvas, float w, float h)
        {
            var go = Widget("Pool Menu", canvas, w / 2, h / 2, 600, 400);
            go.AddComponent<Image>();
            var menu = go.AddComponent<PoolMenu>();
            var content = Widget("Pool Content", go.transform, w / 2, h / 2, 600, 400);
            menu.content = content.transform;

            // Every inventory type except NothingResource gets a tile, in enum order.
            var types = Enum.GetValues<Inventory.Type>().Where(t => t != Inventory.Type.NothingResource).ToList();
            var texts = new Dictionary<Inventory.Type, TextMeshProUGUI>();
            for (var i = 0; i < types.Count; i++)
            {
                var row = i / 4;
                // A row widget is made whenever i % 4 is 0. Rows are content's only children, so
                // GetChild(row) finds the current row.
                if (i % 4 == 0) Widget("Row " + (row + 1), content.transform, w / 2, h / 2 + 120 - row * 120, 600, 100);
                // For i = 5, row = 1 and column = 1, so x = w/2 − 225 + 150 = w/2 − 75 and y = h/2
                // + 120 − 120 = h/2.
                var x = w / 2 - 225 + i % 4 * 150;
                var y = h / 2 + 120 - row * 120;
                var item = Widget(types[i].ToString(), content.transform.GetChild(row), x, y, 100, 100);
                item.AddComponent<Image>();
                item.AddComponent<Button>().enabled = false;
                item.AddComponent<PoolMenuButton>().resourceType = types[i];
                texts[types[i]] = Tmp(types[i] + " Amount", item.transform, "0", x, y - 40);
            }

            // Each lookup throws KeyNotFoundException if that type is missing from the enum.
            menu.dirtText = texts[Inventory.Type.Dirt];
            menu.residuumText = texts[Inventory.Type.ResiduumMaterial];
            menu.woodText = texts[Inventory.Type.Wood];
            menu.stoneText = texts[Inventory.Type.Stone];
            menu.dustText = texts[Inventory.Type.Dust];
            menu.ironText = texts[Inventory.Type.Iron];
            menu.goldText = texts[Inventory.Type.Gold];
            menu.leadText = texts[Inventory.Type.Lead];
            menu.morrowiumText = texts[Inventory.Type.Morrowium];
            menu.kokiumText = texts[Inventory.Type.Kokium];
            menu.magisteelText = texts[Inventory.Type.Magisteel];
            go.SetActive(false);
            return menu;
        }

        private static void WirePoolButtons(PoolMenu poolMenu, SmeltMenu smeltMenu, AlloySmeltMenu alloy)
        {
            // This walks the rows and items that MakePoolMenu built. Each item's Button was left
            // disabled there, but it still gets its SendResourceToMenu listener.
            foreach (Transform row in poolMenu.content)
            foreach (Transform item in row)
            {
                var button = item.GetComponent<PoolMenuButton>();
                button.poolMenu = poolMenu;
                button.smeltMenu = smeltMenu;
                button.alloySmeltMenu = alloy;
                item.GetComponent<Button>().onClick.AddPersistentListener(button, nameof(PoolMenuButton.SendResourceToMenu));
            }
        }

        private static AlloySmeltMenu MakeAlloySmeltMenu(Transform canvas, PoolMenu poolMenu, float w, float h)
        {
            var go = Widget("Alloy Smelt Menu", canvas, w / 2, h / 2, 400, 300);
            go.AddComponent<Image>();
            var menu = go.AddComponent<AlloySmeltMenu>();
            menu.images = new List<Image>();
            for (var n = 0; n < 2; n++)
            {
                // Each slot first calls SetInput with its index, then opens the pool menu, then
                // calls UseMenuForSmelt(true).
                var slot = Btn("Alloy Input " + n, go.transform, w / 2 - 100 + n * 200, h / 2,
                    Call(menu, nameof(AlloySmeltMenu.SetInput), n),
                    Call(poolMenu, nameof(PoolMenu.Open)), Call(poolMenu, nameof(PoolMenu.UseMenuForSmelt), true));
                menu.images.Add(slot.GetComponent<Image>());
            }
            go.SetActive(false);
            return menu;
        }

        private static GameObject MakeResearchMenu(Transform canvas, float w, float h)
        {
            var go = Widget("Research Menu", canvas, w / 2, h / 2, 1140, 600);
            var menu = go.AddComponent<ResearchMenu>();
            go.AddComponent<HorizontalLayoutGroup>();
            var tree = Widget("Tree Panel", go.transform, w / 2 - 100, h / 2, 940, 600);
            var info = Widget("Info Panel", go.transform, w / 2 + 470, h / 2, 200, 600);
            menu.treePanel = tree.GetComponent<RectTransform>();
            menu.infoPanel = info.GetComponent<RectTransform>();
            menu.icon = Img("Research Icon", info.transform, w / 2 + 470, h / 2 + 200);
            menu.nameText = Tmp("Research Name", info.transform, "", w / 2 + 470, h / 2 + 120);
            menu.costText = Tmp("Research Cost", info.transform, "", w / 2 + 470, h / 2 + 80);
            menu.descriptionText = Tmp("Research Description", info.transform, "", w / 2 + 470, h / 2);
            var discover = Btn("Discover", info.transform, w / 2 + 470, h / 2 - 200, Call(menu, nameof(ResearchMenu.Unlock)));
            Tmp("Discover Text", discover.transform, "Discover", w / 2 + 470, h / 2 - 200);
            menu.discoverButtonText = discover.gameObject;

            // The technologies come from the keys of Research.Prerequisites. When that is null,
            // the tree is empty.
            var techs = Research.Prerequisites?.Keys.ToList() ?? new List<Research.Technologies>();
            for (var i = 0; i < techs.Count; i++)
            {
                // The grid has 8 columns spaced 120 apart and rows 80 apart. For i = 9, x = w/2 −
                // 400 and y = h/2 + 180.
                float x = w / 2 - 520 + i % 8 * 120, y = h / 2 + 260 - i / 8 * 80;
                var name = techs[i].ToString();
                var go2 = Widget(name, tree.transform, x, y, 110, 70);
                var button = go2.AddComponent<ResearchButton>();
                button.technology = techs[i];
                button.researchMenu = menu;
                button.image = go2.AddComponent<Image>();
                go2.AddComponent<Animator>();
                button.nameText = Tmp(name + " Name", go2.transform, name, x, y);
                // Every technology gets the same cost of 10 and a generated description.
                button.residuumCost = 10;
                button.descriptionText = "Unlocks " + name + ".";
                go2.AddComponent<Button>().onClick.AddPersistentListener(button, nameof(ResearchButton.SendData));
            }
            go.SetActive(false);
            return go;
        }

        private static GameObject MakeCraftingMenu(Transform canvas, float w, float h)
        {
            var go = Widget("Crafting Menu", canvas, w / 2, h / 2, 600, 400);
            go.AddComponent<Image>();
            var crafting = go.AddComponent<Crafting>();
            crafting.contentPanel = Widget("Crafting Content", go.transform, w / 2 - 100, h / 2, 400, 400);
            crafting.nameText = Tmp("Crafting Name", go.transform, "", w / 2 + 200, h / 2 + 100);
            crafting.descriptionText = Tmp("Crafting Description", go.transform, "", w / 2 + 200, h / 2);
            // The Craft button gets no listeners.
            crafting.craftButton = Btn("Craft", go.transform, w / 2 + 200, h / 2 - 150).gameObject;
            go.SetActive(false);
            return go;
        }

        private static ContextMenu MakeContextMenu(Transform canvas, ZoomOverlay overlay, float w, float h)
        {
            var go = Widget("Context Menu", canvas, w / 2, h / 2, 200, 200);
            // The context menu carries its own EventSystem and GraphicRaycaster.
            go.AddComponent<EventSystem>();
            go.AddComponent<GraphicRaycaster>();
            var menu = go.AddComponent<ContextMenu>();
            // Options must stay child 0, because Commands.Drag looks for wedges by name under
            // child 0 of "Context Menu".
            Widget("Options", go.transform, w / 2, h / 2, 200, 200);
            var text = Tmp("Option Text", go.transform, "", w / 2, h / 2);
            var centre = Img("Centre", go.transform, w / 2, h / 2);
            text.gameObject.SetActive(false);
            centre.gameObject.SetActive(false);
            menu.optionText = text;
            menu.zoomOverlay = overlay;
            // Four sprites, named Wedge 1 to Wedge 4.
            menu.sprites = Enumerable.Range(1, 4).Select(n => new Sprite { name = "Wedge " + n }).ToList();

            // The option prefab has an Image and an EventTrigger with no entries. Drag and Release
            // in Commands call it only when it is the pointer's target.
            var wedge = Widget("Context Option", null, 0, 0, 200, 200);
            wedge.AddComponent<Image>();
            wedge.AddComponent<EventTrigger>();
            menu.contextOption = Asset(wedge);
            return menu;
        }
    }
}

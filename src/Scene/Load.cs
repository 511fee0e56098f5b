/*
 * Runs the loading scene. Start copies each prefab, sprite and material from the inspector into
 * the matching static member of Residuum, reloads the static tables of Research, PuppetMaster,
 * Factory and TaskQueue, and then opens the menu scene. All these steps are queued as a list of
 * delegates and handed to the Do coroutine. Do runs one step per frame and moves the loading bar
 * and its text after each. Because the scene change is the last step, the menu appears only after
 * every earlier step has finished. An exception in any step ends the coroutine, so the steps after
 * it, including the scene change, never run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Residuum.Structure;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Structure = Residuum.Structure.Structure;

namespace Residuum.Scene
{
    /// <summary>
    /// Sits in the loading scene and does all of its work from Start. A slot left empty in the
    /// inspector is copied into Residuum as null, and no error is raised at this point.
    /// </summary>
    public class Load : MonoBehaviour
    {
        #region Inspector Variables
        /// <summary>
        /// Do updates this after each step: fillAmount is 1/n after the first of n steps and 1
        /// after the last. Unity draws a partial fill only when this Image's type is set to Filled.
        /// </summary>
        public Image loadingBarForeground;
        /// <summary>
        /// Shows the same progress as the bar, as a count of finished steps out of the total.
        /// </summary>
        public Text loadingBarText;
        
        /// <summary>
        /// Plane, camera and AR Foundation session prefabs, which the first steps of Start copy
        /// into Residuum.
        /// </summary>
        public GameObject visiblePlanePrefab;
        public GameObject invisiblePlanePrefab;
        public GameObject simulatedFloorPrefab;
        public GameObject simulatedCameraPrefab;
        public GameObject augmentedSessionOriginPrefab;
        public GameObject augmentedSessionPrefab;

        /// <summary>
        /// Prefabs for tiles, units and map contents. Each is copied by one step in Start into the
        /// Residuum static with the matching name.
        /// </summary>
        public GameObject tilePrefab;
        public GameObject zoomTilePrefab;
        public GameObject minionPrefab;
        public GameObject gremlinPrefab;
        public GameObject dirtHutPrefab;
        public GameObject poolPrefab;
        public GameObject thinkingSpotPrefab;
        public GameObject nullPrefab;
        public GameObject nothingPrefab;
        public GameObject dustPrefab;
        public GameObject forestPrefab;
        public GameObject goldPrefab;
        public GameObject ironPrefab;
        public GameObject leadPrefab;
        public GameObject residuumPrefab;
        public GameObject stonePrefab;
        public GameObject waterPrefab;
            
        /// <summary>
        /// Building prefabs, with the wall connectors further down. Like the fields above, these
        /// are read only by Start.
        /// </summary>
        public GameObject extensionPrefab;
        public GameObject woodTurbinePrefab;
        public GameObject dirtMoundPrefab;
        public GameObject dirtPrefab;
        public GameObject dirtHolePrefab;
        public GameObject craftingStationPrefab;
        public GameObject conveyorBeltPrefab;
        public GameObject furnacePrefab;
        public GameObject dirtWallPrefab;
        public GameObject dirtWallCornerPrefab;
            
        public GameObject mine1Prefab;
        public GameObject mine2Prefab;
        public GameObject conveyor2Prefab;
        public GameObject conveyor3Prefab;
        public GameObject craftingStation2Prefab;
        public GameObject craftingStation3Prefab;
        public GameObject craftingStation4Prefab;
        public GameObject dockPrefab;
        public GameObject dustMinePrefab;
        public GameObject farmPrefab;
        public GameObject fencePrefab;
        public GameObject generatorPrefab;
        public GameObject greatHousePrefab;
        public GameObject greatTowerPrefab;
        public GameObject hunterShackPrefab;
        public GameObject hydroelectricGeneratorPrefab;
        public GameObject industrialWallPrefab;
        public GameObject kokiumTowerPrefab;
        public GameObject kokiumPrefab;
        public GameObject logCabinPrefab;
        public GameObject luxuryHousePrefab;
        public GameObject magisteelHousePrefab;
        public GameObject magisteelPrefab;
        public GameObject monolithPrefab;
        public GameObject morrowiumPrefab;
        public GameObject pumpPrefab;
        public GameObject quarryPrefab;
        public GameObject reinforcedHousePrefab;
        public GameObject reinforcedTowerPrefab;
        public GameObject residuumBreweryPrefab;
        public GameObject residuumMinePrefab;
        public GameObject smelterPrefab;
        public GameObject spirePrefab;
        public GameObject stoneHousePrefab;
        public GameObject stoneTowerPrefab;
        public GameObject stoneWallPrefab;
        public GameObject teleporterPrefab;
        public GameObject woodTowerPrefab;
        public GameObject woodcutterPrefab;
        public GameObject woodWallConnectorPrefab;
        public GameObject stoneWallConnectorPrefab;
        public GameObject greatWallConnectorPrefab;
        public GameObject industrialWallConnectorPrefab;
        public GameObject kokiumWallConnectorPrefab;
        public GameObject greatWallPrefab;
        public GameObject kokiumWallPrefab;
        
        /// <summary>
        /// Handed to Residuum.HealthImagePrefab by its own step in Start.
        /// </summary>
        public GameObject healthImagePrefab;
        
        /// <summary>
        /// Sprites are copied one per step into Residuum. The order of these fields has no effect,
        /// because Start's list sets the order.
        /// </summary>
        public Sprite nullSprite;
        public Sprite dirtHutSprite;
        public Sprite dirtSprite;
        public Sprite poolSprite;
        public Sprite stoneSprite;
        public Sprite thinkingSpotSprite;
        public Sprite nothingSprite;
        public Sprite monolithSprite;
        public Sprite forestSprite;
        public Sprite waterSprite;
        public Sprite dustSprite;
        public Sprite residuumSprite;
        public Sprite ironSprite;
        public Sprite goldSprite;
        public Sprite leadSprite;
        public Sprite errorSprite;
        public Sprite woodTurbineSprite;
        public Sprite extensionSprite;
        public Sprite dirtMoundSprite;
        public Sprite dirtHoleSprite;
        public Sprite craftingStationSprite;
        public Sprite conveyorBeltSprite;
        public Sprite furnaceSprite;
        public Sprite dirtWallSprite;
        public Sprite mine1Sprite;
        public Sprite mine2Sprite;
        public Sprite conveyor2Sprite;
        public Sprite conveyor3Sprite;
        public Sprite craftingStation2Sprite;
        public Sprite craftingStation3Sprite;
        public Sprite craftingStation4Sprite;
        public Sprite dockSprite;
        public Sprite dustMineSprite;
        public Sprite farmSprite;
        public Sprite fenceSprite;
        public Sprite generatorSprite;
        public Sprite greatHouseSprite;
        public Sprite greatTowerSprite;
        public Sprite houseSprite;
        public Sprite hunterShackSprite;
        public Sprite hydroelectricGeneratorSprite;
        public Sprite industrialWallSprite;
        public Sprite kokiumTowerSprite;
        public Sprite kokiumSprite;
        public Sprite logCabinSprite;
        public Sprite luxuryHouseSprite;
        public Sprite magisteelHouseSprite;
        public Sprite magisteelSprite;
        public Sprite morrowiumSprite;
        public Sprite pumpSprite;
        public Sprite quarrySprite;
        public Sprite reinforcedHouseSprite;
        public Sprite reinforcedTowerSprite;
        public Sprite residuumBrewerySprite;
        public Sprite residuumMineSprite;
        public Sprite smelterSprite;
        public Sprite spireSprite;
        public Sprite stoneHouseSprite;
        public Sprite stoneTowerSprite;
        public Sprite stoneWallSprite;
        public Sprite teleporterSprite;
        public Sprite woodTowerSprite;
        public Sprite woodcutterSprite;
        public Sprite emptyResourceSprite;
        public Sprite greatWallSprite;
        public Sprite kokiumWallSprite;
        
        /// <summary>
        /// Materials. Some of the Residuum members they are copied into have lower-case names, such
        /// as highlight and nodeMaterial, and the entries in Start use those names as they are.
        /// </summary>
        public Material waterMaterial;
        public Material highlight;
        public Material nodeMaterial;
        public Material leadMaterial;
        public Material residuumMaterial;
        public Material blackMaterial;
        public Material ironMaterial;
        public Material goldMaterial;
        public Material stoneBaseOpaqueMaterial;
        #endregion

        #region Main Functions

        /// <summary>
        /// Builds the whole step list up front and starts a single coroutine. The work is then
        /// spread over frames while the scene keeps rendering, and Start returns without waiting
        /// for it.
        /// </summary>
        private void Start()
        {
            // Each entry is one step and one tick of the bar. The asset copies come first, then
            // the four table reloads passed as method groups, and the scene change comes last. To
            // add an asset, add a field above and an entry here; the total shown in the text grows
            // with the list, so nothing else needs changing. For example, with 200 entries each
            // step would move the bar by 0.005.
            StartCoroutine(Do(new Action[]
            {
                () => Residuum.VisiblePlanePrefab = visiblePlanePrefab,
                () => Residuum.InvisiblePlanePrefab = invisiblePlanePrefab,
                () => Residuum.SimulatedFloorPrefab = simulatedFloorPrefab,
                () => Residuum.SimulatedCameraPrefab = simulatedCameraPrefab,
                () => Residuum.AugmentedSessionOriginPrefab = augmentedSessionOriginPrefab,
                () => Residuum.AugmentedSessionPrefab = augmentedSessionPrefab,
                
                () => Residuum.TilePrefab = tilePrefab,
                () => Residuum.ZoomTilePrefab = zoomTilePrefab,
                () => Residuum.MinionPrefab = minionPrefab,
                () => Residuum.GremlinPrefab = gremlinPrefab,
                () => Residuum.DirtHutPrefab = dirtHutPrefab,
                () => Residuum.NullPrefab = nullPrefab,
                () => Residuum.DirtPrefab = dirtPrefab,
                () => Residuum.PoolPrefab = poolPrefab,
                () => Residuum.ThinkingSpotPrefab = thinkingSpotPrefab,
                () => Residuum.NothingPrefab = nothingPrefab,
                () => Residuum.DustPrefab = dustPrefab,
                () => Residuum.ForestPrefab = forestPrefab,
                () => Residuum.GoldPrefab = goldPrefab,
                () => Residuum.IronPrefab = ironPrefab,
                () => Residuum.ResiduumPrefab = residuumPrefab,
                () => Residuum.StonePrefab = stonePrefab,
                () => Residuum.WaterPrefab = waterPrefab,
                () => Residuum.LeadPrefab = leadPrefab,
                () => Residuum.ExtensionPrefab = extensionPrefab,
                () => Residuum.WoodTurbinePrefab = woodTurbinePrefab,
                () => Residuum.DirtMoundPrefab = dirtMoundPrefab,
                () => Residuum.DirtHolePrefab = dirtHolePrefab,
                () => Residuum.CraftingStationPrefab = craftingStationPrefab,
                () => Residuum.ConveyorBeltPrefab = conveyorBeltPrefab,
                () => Residuum.FurnacePrefab = furnacePrefab,
                () => Residuum.DirtWallPrefab = dirtWallPrefab,
                () => Residuum.DirtWallCornerPrefab = dirtWallCornerPrefab,
                () => Residuum.Mine1Prefab = mine1Prefab,
                () => Residuum.Mine2Prefab = mine2Prefab,
                () => Residuum.Conveyor2Prefab = conveyor2Prefab,
                () => Residuum.Conveyor3Prefab = conveyor3Prefab,
                () => Residuum.CraftingStation2Prefab = craftingStation2Prefab,
                () => Residuum.CraftingStation3Prefab = craftingStation3Prefab,
                () => Residuum.CraftingStation4Prefab = craftingStation4Prefab,
                () => Residuum.DockPrefab = dockPrefab,
                () => Residuum.DustMinePrefab = dustMinePrefab,
                () => Residuum.FarmPrefab = farmPrefab,
                () => Residuum.FencePrefab = fencePrefab,
                () => Residuum.GeneratorPrefab = generatorPrefab,
                () => Residuum.GreatHousePrefab = greatHousePrefab,
                () => Residuum.GreatTowerPrefab = greatTowerPrefab,
                () => Residuum.HunterShackPrefab = hunterShackPrefab,
                () => Residuum.HydroelectricGeneratorPrefab = hydroelectricGeneratorPrefab,
                () => Residuum.IndustrialWallPrefab = hydroelectricGeneratorPrefab,
                () => Residuum.IndustrialWallPrefab = industrialWallPrefab,
                () => Residuum.KokiumPrefab = kokiumPrefab,
                () => Residuum.KokiumTowerPrefab = kokiumTowerPrefab,
                () => Residuum.LogCabinPrefab = logCabinPrefab,
                () => Residuum.LuxuryHousePrefab = luxuryHousePrefab,
                () => Residuum.MagisteelPrefab = magisteelPrefab,
                () => Residuum.MagisteelHousePrefab = magisteelHousePrefab,
                () => Residuum.MonolithPrefab = monolithPrefab,
                () => Residuum.MorrowiumPrefab = morrowiumPrefab,
                () => Residuum.PumpPrefab = pumpPrefab,
                () => Residuum.QuarryPrefab = quarryPrefab,
                () => Residuum.ReinforcedHousePrefab = reinforcedHousePrefab,
                () => Residuum.ReinforcedTowerPrefab = reinforcedTowerPrefab,
                () => Residuum.ResiduumBreweryPrefab = residuumBreweryPrefab,
                () => Residuum.ResiduumMinePrefab = residuumMinePrefab,
                () => Residuum.SmelterPrefab = smelterPrefab,
                () => Residuum.SpirePrefab = smelterPrefab,
                () => Residuum.SpirePrefab = spirePrefab,
                () => Residuum.StoneHousePrefab = stoneHousePrefab,
                () => Residuum.StoneTowerPrefab = stoneTowerPrefab,
                () => Residuum.StoneWallPrefab = stoneWallPrefab,
                () => Residuum.TeleporterPrefab = teleporterPrefab,
                () => Residuum.WoodTowerPrefab = woodTowerPrefab,
                () => Residuum.WoodcutterPrefab = woodcutterPrefab,
                () => Residuum.WoodWallConnectorPrefab = woodWallConnectorPrefab,
                () => Residuum.StoneWallConnectorPrefab = stoneWallConnectorPrefab,
                () => Residuum.GreatWallConnectorPrefab = greatWallConnectorPrefab,
                () => Residuum.IndustrialWallConnectorPrefab = industrialWallConnectorPrefab,
                () => Residuum.KokiumWallConnectorPrefab = kokiumWallConnectorPrefab,
                () => Residuum.GreatWallPrefab = greatWallPrefab,
                () => Residuum.KokiumWallPrefab = kokiumWallPrefab,
                
                () => Residuum.HealthImagePrefab = healthImagePrefab,
                
                () => Residuum.NothingSprite = nothingSprite,
                () => Residuum.MonolithSprite = monolithSprite,
                () => Residuum.NullSprite = nullSprite,
                () => Residuum.DirtHutSprite = dirtHutSprite,
                () => Residuum.DirtSprite = dirtSprite,
                () => Residuum.PoolSprite = poolSprite,
                () => Residuum.StoneSprite = stoneSprite,
                () => Residuum.ThinkingSpotSprite = thinkingSpotSprite,
                () => Residuum.ForestSprite = forestSprite,
                () => Residuum.WaterSprite = waterSprite,
                () => Residuum.DustSprite = dustSprite,
                () => Residuum.ResiduumSprite = residuumSprite,
                () => Residuum.IronSprite = ironSprite,
                () => Residuum.GoldSprite = goldSprite,
                () => Residuum.LeadSprite = leadSprite,
                () => Residuum.ErrorSprite = errorSprite,
                () => Residuum.WoodTurbineSprite = woodTurbineSprite,
                () => Residuum.ExtensionSprite = extensionSprite,
                () => Residuum.DirtMoundSprite = dirtMoundSprite,
                () => Residuum.DirtHoleSprite = dirtHoleSprite,
                () => Residuum.CraftingStationSprite = craftingStationSprite,
                () => Residuum.ConveyorBeltSprite = conveyorBeltSprite,
                () => Residuum.FurnaceSprite = furnaceSprite,
                () => Residuum.DirtWallSprite = dirtWallSprite,
                () => Residuum.Mine1Sprite = mine1Sprite,
                () => Residuum.Mine2Sprite = mine2Sprite,
                () => Residuum.Conveyor2Sprite = conveyor2Sprite,
                () => Residuum.Conveyor3Sprite = conveyor3Sprite,
                () => Residuum.CraftingStation2Sprite = craftingStation2Sprite,
                () => Residuum.CraftingStation3Sprite = craftingStation3Sprite,
                () => Residuum.CraftingStation4Sprite = craftingStation4Sprite,
                () => Residuum.DockSprite = dockSprite,
                () => Residuum.DustMineSprite = dustMineSprite,
                () => Residuum.FarmSprite = farmSprite,
                () => Residuum.FenceSprite = fenceSprite,
                () => Residuum.GeneratorSprite = generatorSprite,
                () => Residuum.GreatHouseSprite = greatHouseSprite,
                () => Residuum.GreatTowerSprite = greatTowerSprite,
                () => Residuum.HouseSprite = houseSprite,
                () => Residuum.HunterShackSprite = hunterShackSprite,
                () => Residuum.HydroelectricGeneratorSprite = hydroelectricGeneratorSprite,
                () => Residuum.IndustrialWallSprite = hydroelectricGeneratorSprite,
                () => Residuum.IndustrialWallSprite = industrialWallSprite,
                () => Residuum.KokiumSprite = kokiumSprite,
                () => Residuum.KokiumTowerSprite = kokiumTowerSprite,
                () => Residuum.LogCabinSprite = logCabinSprite,
                () => Residuum.LuxuryHouseSprite = luxuryHouseSprite,
                () => Residuum.MagisteelSprite = magisteelSprite,
                () => Residuum.MagisteelHouseSprite = magisteelHouseSprite,
                () => Residuum.MonolithSprite = monolithSprite,
                () => Residuum.MorrowiumSprite = morrowiumSprite,
                () => Residuum.PumpSprite = pumpSprite,
                () => Residuum.QuarrySprite = quarrySprite,
                () => Residuum.ReinforcedHouseSprite = reinforcedHouseSprite,
                () => Residuum.ReinforcedTowerSprite = reinforcedTowerSprite,
                () => Residuum.ResiduumBrewerySprite = residuumBrewerySprite,
                () => Residuum.ResiduumMineSprite = residuumMineSprite,
                () => Residuum.SmelterSprite = smelterSprite,
                () => Residuum.SpireSprite = smelterSprite,
                () => Residuum.SpireSprite = spireSprite,
                () => Residuum.StoneHouseSprite = stoneHouseSprite,
                () => Residuum.StoneTowerSprite = stoneTowerSprite,
                () => Residuum.StoneWallSprite = stoneWallSprite,
                () => Residuum.TeleporterSprite = teleporterSprite,
                () => Residuum.WoodTowerSprite = woodTowerSprite,
                () => Residuum.WoodcutterSprite = woodcutterSprite,
                () => Residuum.EmptyResourceSprite = emptyResourceSprite,
                () => Residuum.GreatWallSprite = greatWallSprite,
                () => Residuum.KokiumWallSprite = kokiumWallSprite,
                
                () => Residuum.WaterMaterial = waterMaterial,
                () => Residuum.highlight = highlight,
                () => Residuum.nodeMaterial = nodeMaterial,
                () => Residuum.leadMaterial = leadMaterial,
                () => Residuum.residuumMaterial = residuumMaterial,
                () => Residuum.blackMaterial = blackMaterial,
                () => Residuum.stoneBaseOpaqueMaterial = stoneBaseOpaqueMaterial,
                () => Residuum.ironMaterial = ironMaterial,
                () => Residuum.goldMaterial = goldMaterial,

                Research.ReloadDictionaries,
                PuppetMaster.ReloadDictionaries,
                Factory.ReloadDictionaries,
                TaskQueue.ReloadLists,

                () => SceneManager.LoadScene("menu"),
            }));
        }

        /// <summary>
        /// Runs the actions in list order, one per frame, and updates the bar after each. With 4
        /// actions the fill reads 0.25, 0.5, 0.75 and 1 after steps 1 to 4. An empty list ends the
        /// coroutine at once and leaves the bar and text as they were. If an action throws, Unity
        /// stops the coroutine there, so the bar stays at the last finished step.
        /// </summary>
        private IEnumerator Do(IReadOnlyList<Action> actions)
        {
            // i is zero-based, so i + 1 below is the number of finished steps, and the first
            // update already shows progress.
            for (var i = 0; i < actions.Count; i++)
            {
                // The step runs before the bar moves, so the bar shows only finished work.
                actions[i]();
                // The 1f makes the division a float one, since integer 1 / Count would give 0.
                // After the third of four steps: 1/4 * 3 = 0.75.
                loadingBarForeground.fillAmount = 1f / actions.Count * (i + 1);
                // The text counts finished steps like the bar: "Loading (1/180)" after the first.
                loadingBarText.text = "Loading (" + (i + 1) + "/" + actions.Count + ")";
                // Yielding null waits one frame so Unity can redraw the bar before the next step.
                // Without it, every step would run in a single frame and the bar would show only
                // its final state.
                yield return null;
            }
        }

        #endregion
    }
}

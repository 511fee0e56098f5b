/*
 * Defines the game-wide state and the tile and task model. The static Residuum class holds scene
 * names, flags, sensitivity values and public static prefab, sprite and material references; the
 * references have no initializer, so each is null until something assigns it. TaskQueue creates
 * Task records with ever-increasing IDs and appends them to one shared list, which ReloadLists
 * must create before any task is made. Tile sits in a Node's grid and links itself into the
 * pathfinding graph when Initialize runs. Setting Tile.StructureType replaces the tile's structure
 * object and registers it in Factory.TilesWithStructures. SerializableTile keeps only the
 * structure type and position, and rebuilds a tile from TilePrefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Residuum.Pathfinder;
using Residuum.Structure;
using UnityEngine;


namespace Residuum
{
    /// <summary>
    /// Shared static settings and asset references. The scene names are constants, while both bool
    /// flags start false and can be changed at run time.
    /// </summary>
    public static class Residuum
    {
        public const string LoadSceneName = "load";
        public const string MenuSceneName = "menu";
        public const string MainSceneName = "main";
        public static bool AugmentedRealityPlanesVisible = false;
        public static bool DebugMode = false;

        /// <summary>
        /// TilePrefab must be assigned before SerializableTile.Deserialize runs, since Deserialize
        /// instantiates it directly.
        /// </summary>
        public static GameObject VisiblePlanePrefab;
        public static GameObject InvisiblePlanePrefab;
        public static GameObject SimulatedFloorPrefab;
        public static GameObject SimulatedCameraPrefab;
        public static GameObject AugmentedSessionOriginPrefab;
        public static GameObject AugmentedSessionPrefab;
        public static GameObject TilePrefab;
        public static GameObject ZoomTilePrefab;
        public static GameObject NullPrefab;
        public static GameObject MinionPrefab;
        public static GameObject GremlinPrefab;
        public static GameObject DirtHutPrefab;
        public static GameObject ThinkingSpotPrefab;
        public static GameObject DirtPrefab;
        public static GameObject PoolPrefab;
        public static GameObject NothingPrefab;
        public static GameObject DustPrefab;
        public static GameObject ForestPrefab;
        public static GameObject GoldPrefab;
        public static GameObject IronPrefab;
        public static GameObject LeadPrefab;
        public static GameObject ResiduumPrefab;
        public static GameObject StonePrefab;
        public static GameObject WaterPrefab;
        public static GameObject ExtensionPrefab;
        public static GameObject WoodTurbinePrefab;
        public static GameObject DirtMoundPrefab;
        public static GameObject DirtHolePrefab;
        public static GameObject CraftingStationPrefab;
        public static GameObject ConveyorBeltPrefab;
        public static GameObject FurnacePrefab;
        public static GameObject DirtWallPrefab;
        public static GameObject DirtWallCornerPrefab;

        public static GameObject Mine1Prefab;
        public static GameObject Mine2Prefab;
        public static GameObject Conveyor2Prefab;
        public static GameObject Conveyor3Prefab;
        public static GameObject CraftingStation2Prefab;
        public static GameObject CraftingStation3Prefab;
        public static GameObject CraftingStation4Prefab;
        public static GameObject DockPrefab;
        public static GameObject DustMinePrefab;
        public static GameObject FarmPrefab;
        public static GameObject FencePrefab;
        public static GameObject GeneratorPrefab;
        public static GameObject GreatHousePrefab;
        public static GameObject GreatTowerPrefab;
        public static GameObject HousePrefab;
        public static GameObject HunterShackPrefab;
        public static GameObject HydroelectricGeneratorPrefab;
        public static GameObject IndustrialWallPrefab;
        public static GameObject KokiumTowerPrefab;
        public static GameObject KokiumPrefab;
        public static GameObject LogCabinPrefab;
        public static GameObject LuxuryHousePrefab;
        public static GameObject MagisteelHousePrefab;
        public static GameObject MagisteelPrefab;
        public static GameObject MonolithPrefab;
        public static GameObject MorrowiumPrefab;
        public static GameObject PumpPrefab;
        public static GameObject QuarryPrefab;
        public static GameObject ReinforcedHousePrefab;
        public static GameObject ReinforcedTowerPrefab;
        public static GameObject ResiduumBreweryPrefab;
        public static GameObject ResiduumMinePrefab;
        public static GameObject SmelterPrefab;
        public static GameObject SpirePrefab;
        public static GameObject StoneHousePrefab;
        public static GameObject StoneTowerPrefab;
        public static GameObject StoneWallPrefab;
        public static GameObject TeleporterPrefab;
        public static GameObject WoodTowerPrefab;
        public static GameObject WoodcutterPrefab;
        public static GameObject WoodWallConnectorPrefab;
        public static GameObject StoneWallConnectorPrefab;
        public static GameObject GreatWallConnectorPrefab;
        public static GameObject IndustrialWallConnectorPrefab;
        public static GameObject KokiumWallConnectorPrefab;
        public static GameObject GreatWallPrefab;
        public static GameObject KokiumWallPrefab;

        /// <summary>
        /// Sprites are kept separately from prefabs; menus get a structure's sprite through the
        /// Factory rather than reading these fields by name.
        /// </summary>
        public static GameObject HealthImagePrefab;
        public static Sprite NullSprite;
        public static Sprite DirtHutSprite;
        public static Sprite DirtSprite;
        public static Sprite PoolSprite;
        public static Sprite StoneSprite;
        public static Sprite ThinkingSpotSprite;
        public static Sprite NothingSprite;
        public static Sprite MonolithSprite;
        public static Sprite ForestSprite;
        public static Sprite WaterSprite;
        public static Sprite DustSprite;
        public static Sprite ResiduumSprite;
        public static Sprite IronSprite;
        public static Sprite GoldSprite;
        public static Sprite LeadSprite;
        public static Sprite ErrorSprite;
        public static Sprite WoodTurbineSprite;
        public static Sprite ExtensionSprite;
        public static Sprite DirtMoundSprite;
        public static Sprite DirtHoleSprite;
        public static Sprite CraftingStationSprite;
        public static Sprite ConveyorBeltSprite;
        public static Sprite FurnaceSprite;
        public static Sprite DirtWallSprite;

        public static Sprite Mine1Sprite;
        public static Sprite Mine2Sprite;
        public static Sprite Conveyor2Sprite;
        public static Sprite Conveyor3Sprite;
        public static Sprite CraftingStation2Sprite;
        public static Sprite CraftingStation3Sprite;
        public static Sprite CraftingStation4Sprite;
        public static Sprite DockSprite;
        public static Sprite DustMineSprite;
        public static Sprite FarmSprite;
        public static Sprite FenceSprite;
        public static Sprite GeneratorSprite;
        public static Sprite GreatHouseSprite;
        public static Sprite GreatTowerSprite;
        public static Sprite HouseSprite;
        public static Sprite HunterShackSprite;
        public static Sprite HydroelectricGeneratorSprite;
        public static Sprite IndustrialWallSprite;
        public static Sprite KokiumTowerSprite;
        public static Sprite KokiumSprite;
        public static Sprite LogCabinSprite;
        public static Sprite LuxuryHouseSprite;
        public static Sprite MagisteelHouseSprite;
        public static Sprite MagisteelSprite;
        public static Sprite MorrowiumSprite;
        public static Sprite PumpSprite;
        public static Sprite QuarrySprite;
        public static Sprite ReinforcedHouseSprite;
        public static Sprite ReinforcedTowerSprite;
        public static Sprite ResiduumBrewerySprite;
        public static Sprite ResiduumMineSprite;
        public static Sprite SmelterSprite;
        public static Sprite SpireSprite;
        public static Sprite StoneHouseSprite;
        public static Sprite StoneTowerSprite;
        public static Sprite StoneWallSprite;
        public static Sprite TeleporterSprite;
        public static Sprite WoodTowerSprite;
        public static Sprite WoodcutterSprite;
        public static Sprite EmptyResourceSprite;
        public static Sprite GreatWallSprite;
        public static Sprite KokiumWallSprite;

        public static Material WaterMaterial;
        public static Material highlight;
        public static Material nodeMaterial;
        public static Material residuumMaterial;
        public static Material leadMaterial;
        public static Material blackMaterial;
        public static Material ironMaterial;
        public static Material goldMaterial;
        public static Material stoneBaseOpaqueMaterial;

        /// <summary>
        /// Calls action once per pair in enumeration order, passing the pair and its zero-based
        /// position; the post-increment hands over the current count before raising it, so the
        /// third pair receives 2.
        /// </summary>
        public static void Each<T>(this IEnumerable<KeyValuePair<T, Action>> ie, Action<KeyValuePair<T, Action>, int> action)
        {
            var i = 0;
            foreach (var e in ie) action(e, i++);
        }

        /// <summary>
        /// All three sensitivity values start at 1.
        /// </summary>
        public static float RotationSensitivity = 1;
        public static float MovementSensitivity = 1;
        public static float ZoomSensitivity = 1;
    }

    /// <summary>
    /// Shared task list plus an ID counter. Tasks stays null until ReloadLists runs, so calling
    /// CreateTask before then throws a NullReferenceException at Tasks.Add.
    /// </summary>
    public static class TaskQueue
    {
        public static List<Task> Tasks;
        /// <summary>
        /// ReloadLists does not reset this counter, so IDs keep rising across reloads and are never
        /// reused within a run.
        /// </summary>
        private static int _uniqueId;

        /// <summary>
        /// Replaces the list with a fresh empty one. Tasks already handed out remain usable objects
        /// but are no longer in the queue.
        /// </summary>
        public static void ReloadLists()
        {
            Tasks = new List<Task>();
        }

        /// <summary>
        /// The defaults describe a task that moves nothing: zero resources, Dirt as the type, the
        /// Nothing structure, no loop and a null cost. The returned Task is the same object that
        /// was added to Tasks, so later changes by the caller are seen through the queue.
        /// </summary>
        public static Task CreateTask(Task.TaskTypes type, Tile tile, int numberOfMinionsNeeded, int numberOfResourcesToMove = 0, Inventory.Type typeToMove = Inventory.Type.Dirt, 
            Structure.Structure.Type structureType = Structure.Structure.Type.Nothing, bool loop = false, Dictionary<Inventory.Type, int> currentResourceCost = null)
        {
            var task = new Task {
                Tile = tile,
                UniqueID = _uniqueId,
                NumberOfMinionsNeeded = numberOfMinionsNeeded,
                Type = type,
                NumberOfResourcesToMove = numberOfResourcesToMove,
                TypeToMove = typeToMove,
                StructureType = structureType,
                loop = loop, 
                CurrentResourceCost = currentResourceCost
            };
            // The counter is raised only after it has been copied into the task. The first task
            // therefore gets ID 0, the next gets 1, and each ID equals the number of tasks created
            // before it.
            _uniqueId++;
            Tasks.Add(task);

            return task;
        }
    }
    
    /// <summary>
    /// Plain mutable data record with no behaviour. Minions or other systems read and change its
    /// public fields directly.
    /// </summary>
    public class Task
    {
        public Tile Tile;
        public int UniqueID;
        public int NumberOfMinionsNeeded;

        public TaskTypes Type;

        public int NumberOfResourcesToMove;
        public Inventory.Type TypeToMove;

        public Structure.Structure.Type StructureType;

        public bool loop;
        /// <summary>
        /// Null when CreateTask is called without a cost; BuildingMenu passes the structure's
        /// ResourceCost here.
        /// </summary>
        public Dictionary<Inventory.Type, int> CurrentResourceCost;

        public enum TaskTypes
        {
            ConstructBuilding,
            CollectAndStore,
            CollectAndMove,
            RemoveResource,
            MineResource
        }
    }

    /// <summary>
    /// One cell of a Node's tile grid. It owns an Inventory and a structure object, and it forwards
    /// Unity's Start and Update to that structure.
    /// </summary>
    public class Tile : MonoBehaviour 
    {
        public Node node;
        /// <summary>
        /// Backing field for StructureType, which holds the enum's default value until Initialize
        /// assigns it through the setter.
        /// </summary>
        private global::Residuum.Structure.Structure.Type _structureType;
        public Vector2 position;

        public global::Residuum.Structure.Structure structure;
        public Inventory Inventory;
        public Graph.Node pathNode;

        /// <summary>
        /// Start gives the tile a fresh Inventory and reloads its dictionaries before the structure
        /// starts. Any contents assigned earlier are discarded.
        /// </summary>
        private void Start()
        {
            Inventory = new Inventory();
            Inventory.ReloadDictionaries();
            structure.Start();
        }

        /// <summary>
        /// Passes every frame's update to the current structure.
        /// </summary>
        private void Update()
        {
            structure.Update();
        }

        /// <summary>
        /// Assigning StructureType here runs the full setter, so the prefab is instantiated before
        /// any neighbours are linked. Each neighbour's pathNode is read at this moment, which means
        /// the order in which a node's tiles are initialized decides what gets linked.
        /// </summary>
        public void Initialize(Node node, Vector2 position, global::Residuum.Structure.Structure.Type structureType = global::Residuum.Structure.Structure.Type.Nothing)
        {
            this.node = node;
            this.position = position;
            StructureType = structureType;

            var newNeighbours = new List<Graph.Node>();
            
            // Matches the four orthogonal neighbours. For a tile at (3,4), these are (4,4), (2,4),
            // (3,5) and (3,3). The tile itself is also visited but never matches any of the four
            // offsets.
            foreach (var row in this.node.tiles)
                foreach (var tile in row)
                    if (tile.position == new Vector2(this.position.x + 1, this.position.y) ||
                        tile.position == new Vector2(this.position.x - 1, this.position.y) ||
                        tile.position == new Vector2(this.position.x, this.position.y + 1) ||
                        tile.position == new Vector2(this.position.x, this.position.y - 1)) {
                        newNeighbours.Add(tile.pathNode);
                    } 

            // Edge tiles also link to the adjacent Node. The x axis maps to North and South, and
            // the y axis maps to West and East, so a corner tile at (0,0) gains both NorthNode and
            // WestNode.
            if (this.position.x <= 0) newNeighbours.Add(this.node.NorthNode);
            if (this.position.x >= 8) newNeighbours.Add(this.node.SouthNode);
            if (this.position.y <= 0) newNeighbours.Add(this.node.WestNode);
            if (this.position.y >= 8) newNeighbours.Add(this.node.EastNode);

            // Built last, so it carries the complete neighbour list together with the tile's world
            // position.
            pathNode = new Graph.Node(newNeighbours, this, this.node.graph, this.transform.position);
        }

        /// <summary>
        /// Changing the type tears down the old prefab, builds a new structure from the Factory,
        /// claims surrounding tiles as Extensions, registers the tile and then starts the
        /// structure.
        /// </summary>
        public global::Residuum.Structure.Structure.Type StructureType
        {
            get => _structureType;
            set
            {
                // Structure is the read-only property over the structure field, so this removes
                // the previously instantiated prefab.
                if (Structure != null) Destroy(Structure.InstantiatedPrefab);
                _structureType = value;
                // If the new type's structure has no prefab, the setter stops here. The type is
                // recorded, but no new structure is created, registered or started.
                if (!Factory.CreateStructure(_structureType).MakeStructure().Prefab) return;

                // A second structure object is built for actual use; the one made for the prefab
                // check above is discarded.
                var structure = Factory.CreateStructure(_structureType).MakeStructure();

                structure.InstantiatedPrefab = Instantiate(structure.Prefab, transform);
                this.structure = structure;
                this.structure.Tile = this;
                // Every other tile in the same node within Chebyshev distance BufferSize becomes
                // an Extension. With BufferSize 1 at (4,4), the eight tiles from (3,3) to (5,5)
                // are converted, while (4,4) itself is excluded because its distance is 0.
                if(this.structure.BufferSize >= 1)
                {
                    var bufferTiles = node.tiles
                        .SelectMany(row => row, (row, tile) => new { row, tile })
                        .Select(a => new { a, distance = (int) Math.Max(Math.Abs(position.x - a.tile.position.x), Math.Abs(position.y - a.tile.position.y)) })
                        .Where(a => (a.distance <= this.structure.BufferSize) && a.distance > 0)
                        .Select(a => a.a.tile);

                    foreach (Tile bufferTile in bufferTiles)
                    {
                        // Each assignment runs this same setter on the buffer tile, destroying
                        // whatever prefab that tile had.
                        bufferTile.StructureType = global::Residuum.Structure.Structure.Type.Extension;
                    }
                }
                // Without the ContainsKey branch, Add would throw for a tile that already has an
                // entry; with it, the existing entry is overwritten instead.
                if(Factory.TilesWithStructures.ContainsKey(this))
                {
                    Factory.TilesWithStructures[this] = this.structure;
                }
                else
                {
                    Factory.TilesWithStructures.Add(this, this.structure);
                }
                // Called only after Tile is set and the tile is registered, so the structure can
                // already reach its tile when it starts.
                this.structure.Start();
            }
        }

        public global::Residuum.Structure.Structure Structure => structure;

        /// <summary>
        /// Stores the structure enum as an int and the position as a two-element [x, y] float
        /// array.
        /// </summary>
        [Serializable]
        public class SerializableTile
        {
            public int structure;
            public float[] position;

            public SerializableTile(Tile tile)
            {
                structure = (int) tile.StructureType;
                position = new[] {tile.position.x, tile.position.y};
            }

            /// <summary>
            /// Instantiates a new tile and calls Initialize immediately, so the structure setter
            /// and neighbour linking both run before this method returns.
            /// </summary>
            public Tile Deserialize(Node node)
            {
                var tile = UnityEngine.Object.Instantiate(Residuum.TilePrefab).GetComponent<Tile>();
                tile.Initialize(node, new Vector2(position[0], position[1]), (global::Residuum.Structure.Structure.Type) structure);
                return tile;
            }
        }
    }
}

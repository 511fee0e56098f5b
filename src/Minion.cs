/*
 * A minion takes the first task from the shared TaskQueue whenever it has none and runs it as a
 * chain of coroutines. The coroutines walk it along a pathfinder route and move items one at a
 * time between tile inventories and its own. Collect takes items from a source tile, then starts a
 * follow-up, usually Store. Store empties the minion's inventory into a target tile, clears
 * CurrentTask (requeuing it when loop is set) and resets _collecting. ConstructBuilding waits on
 * that flag between carries. Update advances movement each frame while MoveTo has set _moveState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Residuum.Interaction;
using Residuum.Structure;
using Residuum.Structure.Resource;
using Residuum.Structure.Smelter;
using Residuum.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Residuum
{
    public class Minion : MonoBehaviour
    {
        /// <summary>
        /// Current movement speed in units per second; Move lowers it near resource waypoints and
        /// puts it back to _maxSpeed near other waypoints.
        /// </summary>
        public float speed;
        /// <summary>
        /// Every item moved waits 1 / itemsToCollectPerSecond seconds of real time, so this must be
        /// positive: with zero the division gives infinity and the wait never ends.
        /// </summary>
        public int itemsToCollectPerSecond;
        /// <summary>
        /// MoveTo starts every route from this tile's pathNode, so it must be set before the first
        /// move; Move updates it at each waypoint reached.
        /// </summary>
        public Tile currentTile;
        /// <summary>
        /// Null means idle, and FixedUpdate then pulls the next task from the queue.
        /// </summary>
        public Task CurrentTask;
        /// <summary>
        /// Mine stops gathering once the minion holds this many of the mined type.
        /// </summary>
        public int maxInventory;
        private GameObject _mainGO;
        private Inventory _inventory;
        private bool _moveState;
        private int _pathIndex;
        /// <summary>
        /// Route from MoveTo, ordered from the start to the goal after the reverse there.
        /// </summary>
        private List<Pathfinder.Graph.Node> _path;
        /// <summary>
        /// Set when Collect starts and cleared when its chain ends, either by Store or by Collect
        /// itself when no follow-up is given.
        /// </summary>
        private bool _collecting;
        /// <summary>
        /// Full speed, set to 0.25 in Start; Move compares speed against it to tell whether it has
        /// already been lowered.
        /// </summary>
        private float _maxSpeed;
        private float _currentTime;
        /// <summary>
        /// World positions of _path, index for index, with the final one nudged by MoveTo.
        /// </summary>
        private List<Vector3> _pathPositions;
        private readonly int _moving = Animator.StringToHash("Moving");



        /// <summary>
        /// The Main object found here is the one whose Interaction component RemoveResource reads.
        /// </summary>
        private void Start()
        {
            _inventory = new Inventory();
            _inventory.ReloadDictionaries();
            _mainGO = GameObject.Find("Main");
            _maxSpeed = 0.25f;
            _pathPositions = new List<Vector3>();
        }

        private void Update()
        {
            // Movement runs per frame with Time.deltaTime, while task polling runs on the fixed
            // step.
            if (_moveState) Move();
        }

        private void FixedUpdate()
        {
            if (CurrentTask == null) FindTask();
        }

        /// <summary>
        /// The head of the queue is removed as it is taken, so no other minion can pick the same
        /// task; an unknown task type throws.
        /// </summary>
        private void FindTask()
        {
            if (TaskQueue.Tasks.Count <= 0) return;
            CurrentTask = TaskQueue.Tasks[0];
            TaskQueue.Tasks.RemoveAt(0);
            switch (CurrentTask.Type)
            {
                case Task.TaskTypes.ConstructBuilding:
                    StartCoroutine(ConstructBuilding());
                    break;
                case Task.TaskTypes.CollectAndStore:
                    // With all and storeInPool both true, Collect reads the count from the tile
                    // and builds the Store to the pool itself.
                    StartCollecting(CurrentTask.Tile, CurrentTask.TypeToMove, true, true);
                    break;
                case Task.TaskTypes.CollectAndMove:
                    // Store(...) only creates the iterator here; its body does not run until
                    // Collect starts it after the last item is taken.
                    StartCollecting(PuppetMaster.PoolTile, CurrentTask.TypeToMove, false, false,
                        CurrentTask.NumberOfResourcesToMove,
                        Store(CurrentTask.Tile, CurrentTask.TypeToMove));
                    break;
                case Task.TaskTypes.RemoveResource:
                    StartCoroutine(RemoveResource(CurrentTask.Tile));
                    break;
                case Task.TaskTypes.MineResource:
                    StartCoroutine(Mine(CurrentTask.Tile, CurrentTask.TypeToMove));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// When more than one minion is still needed, this minion carries only the first remaining
        /// cost entry and puts the task back at the head of the queue for the next idle minion. The
        /// last minion needed carries each remaining entry in turn, waiting for _collecting to
        /// clear between them, then walks to the site.
        /// </summary>
        private IEnumerator ConstructBuilding()
        {
            // A building already finished ends the task without carrying anything.
            if (CurrentTask.Tile.structure.IsConstructed)
            {
                CurrentTask = null;
                _collecting = false;
            }
            else
            {
                if (CurrentTask.NumberOfMinionsNeeded > 1)
                {
                    CurrentTask.NumberOfMinionsNeeded--;
                    StartCoroutine(Collect(
                        PuppetMaster.PoolTile,
                        CurrentTask.CurrentResourceCost.Keys.First(),
                        false,
                        false,
                        CurrentTask.CurrentResourceCost.Values.First(),
                        Store(CurrentTask.Tile, CurrentTask.CurrentResourceCost.Keys.First())));
                    // The claimed entry is dropped so the requeued task holds only what is
                    // unclaimed; with cost {Stone 4, Iron 2} and two minions needed, this one
                    // carries 4 Stone and the next one carries the 2 Iron.
                    CurrentTask.CurrentResourceCost.Remove(CurrentTask.CurrentResourceCost.Keys.First());
                    if (CurrentTask.Type == Task.TaskTypes.ConstructBuilding) TaskQueue.Tasks.Insert(0, CurrentTask);
                    // Resumes only after the whole Collect and Store chain has finished.
                    yield return new WaitUntil(() => !_collecting);
                }
                else
                {
                    foreach (var cost in CurrentTask.CurrentResourceCost)
                    {
                        StartCoroutine(Collect(
                            PuppetMaster.PoolTile,
                            cost.Key,
                            false,
                            false,
                            cost.Value,
                            Store(CurrentTask.Tile, cost.Key)));
                        yield return new WaitUntil(() => !_collecting);
                    }
                }

                // Store clears CurrentTask when a delivery ends, and in that case the coroutine
                // stops here.
                if (CurrentTask == null) yield break;
                MoveTo(CurrentTask.Tile);
            }
        }

        /// <summary>
        /// Walks to the tile, fades its structure out and credits five matching items to the
        /// minion. It carries them to the pool and then clears the tile. While only one node exists
        /// in Interaction.nodes, the last tile of a type on that node is refused.
        /// </summary>
        private IEnumerator RemoveResource(Tile tile)
        {
            MoveTo(tile);
            while (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                yield return new WaitForFixedUpdate();
            // The count includes the tile itself, so a result of one means it is the only tile of
            // its type on the node.
            var sameTypeCount = 0;
            if (_mainGO.GetComponent<Interaction.Interaction>().nodes.Count == 1)
            {
                foreach (var list in tile.node.tiles)
                foreach (var nodeTile in list)
                    if (nodeTile.StructureType == tile.StructureType)
                        sameTypeCount++;
            }

            if (sameTypeCount == 1)
            {
                NotificationHandler.Notify("You need at least one of each resource on the starting node.");
                CurrentTask = null;
                yield break;
            }

            var renderers = GetRenderers(tile.structure.InstantiatedPrefab.transform, new List<Renderer>());
            // Alpha drops by 0.01 per fixed step, so the fade takes about 100 steps.
            for (var alpha = 1f; alpha > 0; alpha -= 0.01f)
            {
                yield return new WaitForFixedUpdate();
                foreach (var rend in renderers)
                {
                    var color = rend.material.color;
                    // Index 3 of a Color is its alpha channel.
                    color[3] = alpha;
                    rend.material.color = color;
                }
            }

            _inventory.ItemValue[tile.Inventory.StructureToInventoryConversion[tile.StructureType]] += 5;
            StartCoroutine(Store(PuppetMaster.PoolTile,
                tile.Inventory.StructureToInventoryConversion[tile.StructureType]));
            // Store has already started and carries the items over later frames; the structure
            // type is cleared right away.
            tile.StructureType = Structure.Structure.Type.Nothing;
        }

        /// <summary>
        /// Recursively adds renderers below transform to the list and returns it. Children with a
        /// renderer are added directly, and children with their own children are searched again.
        /// The transform passed in is added only when it has no children, so each renderer is added
        /// once.
        /// </summary>
        private List<Renderer> GetRenderers(Transform transform, List<Renderer> renderers)
        {
            if (transform.childCount == 0)
            {
                renderers.Add(transform.GetComponent<Renderer>());
                return renderers;
            }

            for (var i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<Renderer>())
                    renderers.Add(transform.GetChild(i).GetComponent<Renderer>());
                if (transform.GetChild(i).childCount > 0)
                    renderers = GetRenderers(transform.GetChild(i).transform, renderers);
            }

            return renderers;
        }

        private void StartCollecting(Tile t, Inventory.Type typeToMove, bool all, bool storeInPool,
            int numToMove = 0, IEnumerator callback = null)
        {
            StartCoroutine(Collect(t, typeToMove, all, storeInPool, numToMove, callback));
        }

        /// <summary>
        /// Walks to the tile, then moves one item per interval from it to the minion until
        /// numToMove are taken. If the source runs dry, it tells the player what is short, stops
        /// the task from looping and returns the partial load to the same tile.
        /// </summary>
        private IEnumerator Collect(Tile tile, Inventory.Type typeToMove, bool all, bool storeInPool,
            int numToMove = 0, IEnumerator callback = null)
        {
            _collecting = true;
            // A smelter keeps its refined output apart from its input, so that is what is taken.
            var inventory = tile.structure is SmelterBase smelter ? smelter.smelterInv : tile.Inventory;

            // With all set, the count is read from that inventory (a smelter's output) at start,
            // so items added later are not taken.
            if (all) numToMove = inventory.ItemValue[typeToMove];
            // storeInPool replaces any callback that was passed in.
            if (storeInPool) callback = Store(PuppetMaster.PoolTile, typeToMove);

            //Move to that tile.
            MoveTo(tile);

            //Continue when we get there.
            while (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                yield return new WaitForFixedUpdate();

            while (numToMove > 0)
            {
                // If the minion is off the tile, this waits one fixed step before taking the next
                // item; it does not walk back.
                if (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                    yield return new WaitForFixedUpdate();
                yield return new WaitForSecondsRealtime(1f / itemsToCollectPerSecond);
                if (inventory.ItemValue[typeToMove] <= 0)
                {
                    var resourceNotification = "";
                    // For construction, each cost that the tile holds less of than a new structure
                    // of that type needs is named. Only the first non-Residuum entry gets a count,
                    // taken against the pool. For example, a cost of Stone 10 with 7 in the pool
                    // gives "You need more 3 more Stone."
                    if (CurrentTask.Type == Task.TaskTypes.ConstructBuilding)
                    {
                        foreach (var cost in Factory.CreateStructure(CurrentTask.StructureType).MakeStructure()
                            .ResourceCost)
                            if (tile.Inventory.ItemValue[cost.Key] < cost.Value)
                            {
                                if (resourceNotification == "")
                                {
                                    if (cost.Key == Inventory.Type.ResiduumMaterial)
                                        resourceNotification += "Residuum";
                                    else
                                        resourceNotification += cost.Value -
                                                                PuppetMaster.PoolTile.Inventory.ItemValue[cost.Key] +
                                                                " more " + cost.Key;
                                }
                                else
                                {
                                    if (cost.Key == Inventory.Type.ResiduumMaterial)
                                        resourceNotification += ", Residuum";
                                    else
                                        resourceNotification += ", " + cost.Key;
                                }
                            }
                    }
                    else
                    {
                        if (CurrentTask.TypeToMove == Inventory.Type.ResiduumMaterial)
                            resourceNotification += "Residuum";
                        else
                            resourceNotification += CurrentTask.TypeToMove;
                    }

                    NotificationHandler.Notify("You need more " + resourceNotification + ".");
                    // With loop cleared, Store ends the task instead of requeuing it.
                    CurrentTask.loop = false;
                    StartCoroutine(Store(tile, typeToMove));
                    yield break;
                }

                // Exactly one item moves per wait, so 10 items at 5 per second take about 2
                // seconds of real time.
                inventory.ItemValue[typeToMove]--;
                _inventory.ItemValue[typeToMove]++;
                numToMove--;
            }

            // The follow-up keeps _collecting set until it finishes itself.
            if (callback != null)
                StartCoroutine(callback);
            else
                _collecting = false;
        }


        /// <summary>
        /// Walks to the tile and moves one item per interval from the minion into it until the
        /// minion holds none of that type. A constructed smelter takes items only while it holds
        /// fewer than its maxInventory. When full, the load is sent to the pool and the task stops
        /// looping. At the end the task is requeued if loop is set, then cleared.
        /// </summary>
        private IEnumerator Store(Tile tile, Inventory.Type typeToMove)
        {
            MoveTo(tile);
            while (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                yield return new WaitForFixedUpdate();
            while (_inventory.ItemValue[typeToMove] > 0)
            {
                if (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                    yield return new WaitForFixedUpdate();
                yield return new WaitForSecondsRealtime(1f / itemsToCollectPerSecond);
                if (tile.structure is SmelterBase smelter && smelter.IsConstructed)
                {
                    if (tile.Inventory.ItemValue[typeToMove] < smelter.maxInventory)
                    {
                        tile.Inventory.ItemValue[typeToMove]++;
                        _inventory.ItemValue[typeToMove]--;
                    }
                    else
                    {
                        NotificationHandler.Notify("That refinery is full.");
                        // The nested Store now finishes the chain and is what clears CurrentTask
                        // and _collecting.
                        StartCoroutine(Store(PuppetMaster.PoolTile, typeToMove));
                        CurrentTask.loop = false;
                        yield break;
                    }
                }
                else
                {
                    // Deliveries for any task other than construction go straight in; only
                    // construction deliveries to the task's own tile drive the fade below.
                    if (CurrentTask != null && CurrentTask.Type != Task.TaskTypes.ConstructBuilding)
                    {
                        tile.Inventory.ItemValue[typeToMove]++;
                        _inventory.ItemValue[typeToMove]--;
                    }
                    else if (CurrentTask != null && tile == CurrentTask.Tile)
                    {
                        tile.Inventory.ItemValue[typeToMove]++;
                        _inventory.ItemValue[typeToMove]--;
                        // For a building under construction, its opacity tracks the share of its
                        // total cost delivered, e.g. 6 of 12 gives alpha 0.5. What a run-dry carry
                        // brings back to the pool fades nothing.
                        var totalResources = tile.Inventory.ItemValue.Sum(pair => pair.Value);
                        StartCoroutine(tile.structure.FadeToAlpha((1f / tile.structure.TotalResources) * totalResources,
                            tile.structure.renderers));
                    }
                    else
                    {
                        tile.Inventory.ItemValue[typeToMove]++;
                        _inventory.ItemValue[typeToMove]--;
                    }
                }
            }

            if (CurrentTask != null)
            {
                // A looping task goes to the back of the queue, so tasks already waiting run
                // first.
                if (CurrentTask.loop) TaskQueue.Tasks.Add(CurrentTask);
                CurrentTask = null;
            }

            _collecting = false;
        }

        /// <summary>
        /// Gathers the type one per interval without drawing on the tile's inventory, until the
        /// minion holds maxInventory of it (counting any already carried), then carries the lot to
        /// the pool.
        /// </summary>
        private IEnumerator Mine(Tile tile, Inventory.Type resourceToGather)
        {
            MoveTo(tile);

            while (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                yield return new WaitForFixedUpdate();
            while (_inventory.ItemValue[resourceToGather] < maxInventory)
            {
                if (Mathf.Abs(Vector3.Distance(transform.position, tile.transform.position)) > 0.04f)
                    yield return new WaitForFixedUpdate();
                yield return new WaitForSecondsRealtime(1f / itemsToCollectPerSecond);
                _inventory.ItemValue[resourceToGather]++;
            }

            StartCoroutine(Store(PuppetMaster.PoolTile, resourceToGather));
        }

        private void Move()
        {
            // Speed is chosen as the minion nears each waypoint: halved on resource tiles and
            // quartered on water; the equality check stops it halving again on every frame, and
            // full speed comes back only near a waypoint that is not a resource.
            if (Mathf.Abs(Vector3.Distance(transform.position, _pathPositions[_pathIndex])) < 0.0375f &&
                _path[_pathIndex].Tile != null)
            {
                if (_path[_pathIndex].Tile.structure is Resource && Math.Abs(speed - _maxSpeed) < 0.001f)
                {
                    speed *= .5f;
                    if (_path[_pathIndex].Tile.StructureType == Structure.Structure.Type.Water) speed *= .5f;
                }
                else if (_path[_pathIndex].Tile.structure is not Resource)
                {
                    speed = _maxSpeed;
                }
            }

            // Arrival uses 0.001875, much tighter than the 0.0375 speed window. After the last
            // waypoint, movement stops and the walking animation is switched off; a five-node path
            // stops when _pathIndex reaches 5.
            if (Mathf.Abs(Vector3.Distance(transform.position, _pathPositions[_pathIndex])) < 0.001875f)
            {
                currentTile = _path[_pathIndex].Tile;
                _pathIndex++;
                if (_pathIndex <= _path.Count - 1) return;
                _moveState = false;
                transform.GetChild(0).GetComponent<Animator>().SetBool(_moving, false);
                return;
            }

            // MoveTowards lands exactly on the waypoint when it is closer than one step, so the
            // tight arrival check is met; at speed 0.25 and 60 frames per second one step is about
            // 0.004.
            transform.position = Vector3.MoveTowards(transform.position, _pathPositions[_pathIndex],
                speed * Time.deltaTime);
            transform.LookAt(_pathPositions[_pathIndex]);
        }

        /// <summary>
        /// Replaces any route in progress. Pathfinder.Path's result is reversed so index 0 is the
        /// start. Only the final position is offset by up to 0.02 in x and z, at most about 0.028
        /// overall, which stays within the 0.04 arrival checks in the coroutines.
        /// </summary>
        public void MoveTo(Tile goToTile)
        {
            _moveState = true;
            transform.GetChild(0).GetComponent<Animator>().SetBool(_moving, true);
            _pathPositions = new List<Vector3>();
            _path = Pathfinder.Path(currentTile.pathNode, goToTile.pathNode);
            _path.Reverse();
            _pathIndex = 0;
            foreach (var node in _path) _pathPositions.Add(node.Position);
            // A route of one node or fewer gets no offset.
            if (_pathPositions.Count <= 1) return;
            var vectorToAdjust = _pathPositions[_path.Count - 1];
            vectorToAdjust[2] += Random.Range(-0.02f, 0.02f);
            vectorToAdjust[0] += Random.Range(-0.02f, 0.02f);
            _pathPositions[_path.Count - 1] = vectorToAdjust;
        }
    }
}

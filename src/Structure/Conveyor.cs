/*
 * Moves items one unit at a time between neighbouring tiles on a quarter-second timer.
 * CheckLocations turns RotationState into one tile to pull from and one to push to, with flags for
 * whether each holds a structure that can take part; ConveyorRotation steps the state and re-runs
 * it. Update counts the timer down and, while powered, calls SendReceive, which pulls one unit of
 * the source's most plentiful item into this tile's inventory and then pushes one unit of this
 * tile's most plentiful item onward. The tile inventory is the belt's only buffer, and _movedItem
 * carries the chosen type between the steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure
{
    public class Conveyor : Structure
    {
        /// <summary>
        /// Sprite returns this field, so one belt can be given a different sprite without affecting
        /// the others; its starting value is read from Residuum when the belt object is created.
        /// </summary>
        public Sprite TrueSprite = Residuum.ConveyorBeltSprite;
        /// <summary>
        /// Set by each receive and each send to the type chosen there; SendReceive resets it to
        /// NothingResource once this tile holds none of that type.
        /// </summary>
        private Inventory.Type _movedItem;
        /// <summary>
        /// Runs from 0 to 11 in three groups of four: 0 to 3 pass straight through, while 4 to 7
        /// and 8 to 11 turn a corner in opposite senses. A value outside 0 to 11 matches no case in
        /// CheckLocations, which then leaves the links and the model unchanged.
        /// </summary>
        public int RotationState;
        /// <summary>
        /// True only when the source tile holds a Conveyor, Collector or Smelter at the last
        /// CheckLocations.
        /// </summary>
        private bool _receiveConnect;
        private bool _sendConnect;
        /// <summary>
        /// Both point back at this belt's own tile when the neighbour would fall off the grid, with
        /// the matching flag false.
        /// </summary>
        private Tile _receivedFrom;
        private Tile _sendingTo;
        /// <summary>
        /// Seconds between item moves.
        /// </summary>
        private const float DelayTime = 0.25f;
        /// <summary>
        /// Starts at 0, so the first constructed frame acts at once.
        /// </summary>
        private float _currentTime;
        private Camera _mainCamera;
        public override string Name => "Conveyor Belt";
        public override GameObject Prefab => Residuum.ConveyorBeltPrefab;
        public override Sprite Sprite => TrueSprite;
        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool IsConstructed { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override Coroutine Construction { get; set; }

        /// <summary>
        /// A new dictionary is built on each read, so a caller that edits the result does not
        /// change the cost seen next time.
        /// </summary>
        public override Dictionary<Inventory.Type, int> ResourceCost =>
            new Dictionary<Inventory.Type, int>
            {
                {Inventory.Type.Iron, 100},
                {Inventory.Type.Lead, 100},
                {Inventory.Type.Gold, 100},
                {Inventory.Type.Dust, 100}
            };

        /// <summary>
        /// With 0, a belt is never taken as an Extension's Center, because any other tile is at
        /// least one step away.
        /// </summary>
        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }

        /// <summary>
        /// Sets the value without hiding any health image; at 0 or below, the tile's structure
        /// becomes Nothing.
        /// </summary>
        public override float Health
        {
            get => _health;

            set
            {
                _health = value;
                if (_health <= 0)
                    Tile.StructureType = Type.Nothing;
            }
        }

        /// <summary>
        /// Neighbours are resolved once here and again on each rotation. A neighbour built later is
        /// not picked up until the belt is rotated. A restored tile runs this before Tile.Start has
        /// made its inventory, when its neighbours may not exist yet; Tile.Start runs it again
        /// afterwards.
        /// </summary>
        public override void Start()
        {
            // Writes _health directly, skipping the setter, so no tile change is triggered.
            _health = 30;
            // Update moves items only while IsPowered is set; this marks the belt as one that
            // power may reach.
            CanBePowered = true;
            if (Tile.Inventory != null)
                CheckLocations();
            _mainCamera = Camera.main;
        }

        public override void Update()
        {
            if (!IsConstructed) return;
            _currentTime -= Time.deltaTime;
            if (!(_currentTime <= 0)) return; //does something only when the time is up
            // An unpowered belt still resets the timer below, so once power arrives it waits at
            // most one delay before moving anything.
            if (IsPowered)
                SendReceive(); //sends or receives items if the time ends
            // The timer is reset to the full delay rather than having the delay added, so time
            // past zero in a long frame is dropped. Moves are at least 0.25 s apart and at most
            // one per frame.
            _currentTime = DelayTime; //resets timer
        }

        /// <summary>
        /// Receiving runs before sending, so within one tick the belt can take a unit in and pass a
        /// unit on; a belt holding nothing can pass on the unit it just received in the same tick.
        /// </summary>
        private void SendReceive()
        {
            if (_receiveConnect)
                ReceiveItems(); //if it had a receiving connection
            if (!_sendConnect) return; //if it has a sending connection
            SendItems();
            // Clearing the type once this tile has none of it left marks that nothing is in
            // transit.
            if (Tile.Inventory.ItemValue[_movedItem] == 0)
                _movedItem = Inventory.Type.NothingResource;
        }

        /// <summary>
        /// Each case picks a source and a target among the four grid neighbours, indexed [x][y] in
        /// Tile.node.tiles. A source counts only if it holds a Conveyor, Collector or Smelter; a
        /// target may also hold a Teleporter, Brewery, Extension or Pool. An empty neighbour tile
        /// gives no link, as the type test is false for null. Both bounds use the outer list's
        /// Count, so y is limited by the number of columns too, and the code relies on the grid
        /// being square. Links reflect the neighbours only as they are at this call.
        /// </summary>
        public void CheckLocations()
        {
            switch (RotationState)
            {
                // State 0, straight: pulls from (x-1, y) and pushes to (x+1, y). At x = 0 there is
                // no source, and at x = Count - 1 there is no target.
                case 0:
                    if (Tile.position.x > 0) //if not on the end of the first row
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][(int) Tile.position.y]; //finds the tile on left
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                        //checks if the left tile is conveyor, collector or smelter
                    }
                    else
                    {
                        _receivedFrom = Tile; //if there's no left tile
                        _receiveConnect = false;
                    }

                    if (Tile.position.x < Tile.node.tiles.Count - 1) //if not in the end of the last column
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x + 1][
                                (int) Tile.position.y]; //finds the tile on the right
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                        //checks if the right tile can take items
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    // Rotate adds a quarter-turn to the model's current rotation in every case, so
                    // its facing depends on how many times CheckLocations has run, not on
                    // RotationState alone.
                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    // Children 0, 1 and 2 are shown one at a time. Only states 0, 4 and 8 switch
                    // them, so cycling within a group leaves the group's child showing.
                    InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(true);
                    Debug.Log(InstantiatedPrefab.transform.GetChild(0).gameObject + " " +
                              InstantiatedPrefab.transform.GetChild(1).gameObject);
                    InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(false);
                    InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(false);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 1, straight: pulls from (x, y+1) and pushes to (x, y-1). At y = Count - 1
                // there is no source, and at y = 0 there is no target. The shown child is left as
                // it was.
                case 1:
                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y + 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y - 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 2, straight: pulls from (x+1, y) and pushes to (x-1, y), the reverse of
                // state 0.
                case 2:
                    if (Tile.position.x < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x + 1][(int) Tile.position.y];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.x > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][(int) Tile.position.y];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 3, straight: pulls from (x, y-1) and pushes to (x, y+1), the reverse of
                // state 1. Stepping on from here wraps back to state 0.
                case 3:
                    if (Tile.position.y > 0)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y - 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y + 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 4 opens the first corner group: pulls from (x, y-1) and pushes to (x+1,
                // y), so flow arriving along +y leaves along +x.
                case 4:
                    if (Tile.position.y > 0)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y - 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.x < Tile.node.tiles.Count - 1)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x + 1][
                                (int) Tile.position.y];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    // Shows child 1 alone for the first corner group.
                    InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(false);
                    InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(true);
                    InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(false);
                    Debug.Log(InstantiatedPrefab.transform.GetChild(0).gameObject.activeSelf.ToString() +
                              InstantiatedPrefab.transform.GetChild(1).gameObject.activeSelf.ToString() +
                              InstantiatedPrefab.transform.GetChild(2).gameObject.activeSelf.ToString());
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 5: pulls from (x-1, y) and pushes to (x, y-1). Flow arriving along +x
                // leaves along -y, the same turn as state 4 a quarter further round.
                case 5:
                    if (Tile.position.x > 0)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][(int) Tile.position.y];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y - 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 6: pulls from (x, y+1) and pushes to (x-1, y), so flow arriving along -y
                // leaves along -x.
                case 6:
                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y + 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.x > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][
                                (int) Tile.position.y];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 7: pulls from (x+1, y) and pushes to (x, y+1), so flow arriving along -x
                // leaves along +y. Stepping on wraps to state 4.
                case 7:
                    if (Tile.position.x < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x + 1][(int) Tile.position.y];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y + 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 8 opens the second corner group: pulls from (x, y-1) and pushes to (x-1,
                // y), turning the opposite way from state 4.
                case 8:
                    if (Tile.position.y > 0)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y - 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.x > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][
                                (int) Tile.position.y];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    // Shows child 2 alone for the second corner group.
                    InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(false);
                    InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(false);
                    InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(true);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 9: pulls from (x-1, y) and pushes to (x, y+1), so flow arriving along +x
                // leaves along +y.
                case 9:
                    if (Tile.position.x > 0)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) (Tile.position.x - 1)][(int) Tile.position.y];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y + 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 10: pulls from (x, y+1) and pushes to (x+1, y), so flow arriving along -y
                // leaves along +x.
                case 10:
                    if (Tile.position.y < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x][(int) Tile.position.y + 1];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.x < Tile.node.tiles.Count - 1)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x + 1][
                                (int) Tile.position.y];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
                // State 11: pulls from (x+1, y) and pushes to (x, y-1), so flow arriving along -x
                // leaves along -y. Stepping on wraps to state 8.
                case 11:
                    if (Tile.position.x < Tile.node.tiles.Count - 1)
                    {
                        _receivedFrom =
                            Tile.node.tiles[(int) Tile.position.x + 1][(int) Tile.position.y];
                        _receiveConnect = _receivedFrom.structure is Conveyor ||
                                          _receivedFrom.structure is Collector.Collector ||
                                          _receivedFrom.structure is Smelter.Smelter;
                    }
                    else
                    {
                        _receivedFrom = Tile;
                        _receiveConnect = false;
                    }

                    if (Tile.position.y > 0)
                    {
                        _sendingTo =
                            Tile.node.tiles[(int) Tile.position.x][
                                (int) Tile.position.y - 1];
                        _sendConnect = _sendingTo.structure is Conveyor || _sendingTo.structure is Collector.Collector ||
                                       _sendingTo.structure is Smelter.Smelter ||
                                       _sendingTo.structure is Teleporter || _sendingTo.structure is Brewery ||
                                       _sendingTo.structure is Extension || _sendingTo.structure is Pool;
                    }
                    else
                    {
                        _sendingTo = Tile;
                        _sendConnect = false;
                    }

                    InstantiatedPrefab.transform.Rotate(0f, 90f, 0f);
                    Debug.Log(RotationState + " " + InstantiatedPrefab.transform.rotation);
                    break;
            }
        }

        /// <summary>
        /// Steps RotationState by one within its group of four and wraps at the group's end: 3 goes
        /// to 0, 7 to 4 and 11 to 8. It never moves the belt into another group. A negative state
        /// climbs by one per call, and 12 or more is left as it is.
        /// </summary>
        public void ConveyorRotation()
        {
            if (RotationState < 4)
            {
                RotationState += 1;
                if (RotationState == 4)
                    RotationState = 0;
            }
            else if (RotationState > 3 && RotationState < 8)
            {
                RotationState += 1;
                if (RotationState == 8)
                    RotationState = 4;
            }
            else if (RotationState > 7 && RotationState < 12)
            {
                RotationState += 1;
                if (RotationState == 12)
                    RotationState = 8;
            }

            // Re-resolving here is what picks up neighbours built since the last check, and it
            // also adds the model's quarter-turn.
            CheckLocations();
        }

        /// <summary>
        /// Chooses the type with the largest positive count in the source's inventory. On a tie the
        /// first one met while enumerating wins, since only a strictly larger count replaces it.
        /// For example, a source holding Iron 3 and Gold 5 gives Gold: its Gold drops to 4 and this
        /// tile's Gold rises by 1. If no count is positive, Dirt stays chosen and the check below
        /// returns with nothing moved.
        /// </summary>
        private void ReceiveItems()
        {
            // Repeats the caller's check, so a direct call with no source link does nothing.
            if (!_receiveConnect) return;
            var type = Inventory.Type.Dirt;
            var largest = 0;
            foreach (var resources in _receivedFrom.Inventory.ItemValue)
                if (resources.Value > largest)
                {
                    type = resources.Key;
                    largest = resources.Value;
                }

            _movedItem = type;
            // Moves nothing when the chosen type is empty at the source, which happens only when
            // no count there is positive.
            if (_receivedFrom.Inventory.ItemValue[_movedItem] <= 0) return;
            _receivedFrom.Inventory.ItemValue[_movedItem] -= 1;
            Tile.Inventory.ItemValue[_movedItem] += 1;
            //if the first tile in the "row" is a conveyor or a collector
            //and it has any resources, it removes it from that tile
            //and adds it to own inventory (buffer)
        }

        /// <summary>
        /// Uses the same largest-count choice as ReceiveItems, but over this tile's own inventory,
        /// and moves one unit per call. For example, holding Stone 2 and Wood 1, one Stone moves on
        /// and Stone drops to 1.
        /// </summary>
        private void SendItems()
        {
            if (_sendConnect)
            {
                //gets the biggest resource from tile inventory to _movedItem
                var type = Inventory.Type.Dirt;
                var largest = 0;
                foreach (var resources in Tile.Inventory.ItemValue)
                    if (resources.Value > largest)
                    {
                        type = resources.Key;
                        largest = resources.Value;
                    }

                _movedItem = type;
                if (Tile.Inventory.ItemValue[_movedItem] > 0)
                {
                    // The unit is taken from here before the target is resolved. An Extension with
                    // no Center, or any target that is not an Extension, receives the unit into
                    // its own tile's inventory.
                    Tile.Inventory.ItemValue[_movedItem] -= 1;
                    // What goes into an extension goes on to the structure it belongs to.
                    ((_sendingTo.structure as Extension)?.Center?.Tile ?? _sendingTo).Inventory.ItemValue[_movedItem] += 1;
                    //if the first tile has a resource, it removes it from tile inventory
                    //and adds it to the last tile in the "row"'s inventory
                }
            }

            // Logs how many of the chosen type remain on this tile; when there is no target link,
            // the type is whatever the last receive chose.
            Debug.Log(Tile.Inventory.ItemValue[_movedItem]);
        }
    }
}

/*
 * Shared base for the wall types: walls cost one dirt unless a subclass overrides ResourceCost,
 * keep power and water flags as plain properties, and hold no buffer. CheckCorner swaps the model
 * between the straight piece and a corner piece by which of the four grid neighbours hold walls,
 * and cascades the check to those neighbours. Subclasses set CornerPrefab before calling it from
 * their Start. Once Build marks the wall constructed, Update keeps the health canvas facing the
 * camera, and the Health setter hides markers and clears the tile at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public abstract class Wall : Structure
    {
        /// <summary>
        /// Set after the first quarter turn, so a wall with both north and south neighbours, or one
        /// checked again later, is turned only once; it is never reset.
        /// </summary>
        private bool _rotated;
        private bool _checkingCorner;
        
        /// <summary>
        /// Assigned in each concrete wall's Start; Update uses it to turn the health canvas.
        /// </summary>
        protected Camera _mainCamera;

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }

        /// <summary>
        /// Fallback cost of one dirt; a subclass that does not override it, such as KokiumWall,
        /// pays this.
        /// </summary>
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Dirt, 1 }
        };

        /// <summary>
        /// The walls shown all override Start without calling this version, so each repeats the
        /// CheckCorner call after setting CornerPrefab.
        /// </summary>
        public override void Start()
        {
            CheckCorner();
        }

        public override void Update()
        {
            // Build calls MakeHealthImages before setting IsConstructed, so WorldDisplay is only
            // used after Build has looked it up.
            if (!IsConstructed)
            {
                return;
            }
            
            Vector3 cameraPos = _mainCamera.transform.position;
            WorldDisplay.transform.LookAt(cameraPos, Vector3.up);
            // LookAt aims the canvas's forward axis at the camera; the half turn about y then
            // points its face, not its back, toward the viewer.
            WorldDisplay.transform.Rotate(0, 180, 0);
        }

        public override int BufferSize => 0;
        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }
        public override float Health
        {
            get => _health;
            set
            {
                // A marker is hidden only when health falls to a whole number. Example: 35 health
                // gave four markers (indices 0 to 3); dropping to 30 hides index 30/10 = 3, to 20
                // hides index 2. A value below zero clamps to index 0. Start's first assignment
                // raises health from 0, so it hides nothing.
                if (_health > value && value % 1 == 0)
                {
                    HealthImages[System.Math.Max((int)value/10, 0)].SetActive(false);
                }
                
                _health = value;
                
                // At zero or below, the tile's structure type is set back to Nothing through the
                // tile's own setter.
                if (_health <= 0)
                {
                    Tile.StructureType = Type.Nothing;
                }
            }
        }

        /// <summary>
        /// The model used for any corner: CheckCorner turns on child 0 for west, 1 for east, 2 for
        /// south and 3 for north, so a corner prefab needs those four children in that order.
        /// </summary>
        protected GameObject CornerPrefab { get; set; }
        
        /// <summary>
        /// Rebuilds this wall's model from its four neighbours and asks each neighbouring wall to
        /// do the same. The _checkingCorner flag stops the mutual calls from recursing forever,
        /// because the neighbour will call back into this wall. A restored tile runs this before
        /// Tile.Start has made its inventory, when its neighbours may not exist yet; Tile.Start
        /// runs it again afterwards.
        /// </summary>
        protected void CheckCorner()
        {
            if (_checkingCorner || Tile.Inventory == null)
            {
                return;
            }
            
            _checkingCorner = true;
            
            // Slots are west, east, south and north in that order; a slot stays null when that
            // side is off the grid or holds no wall.
            Tile[] tiles = new Tile[4];
            
            // WEST
            if (Tile.position.x - 1 >= 0)
            {
                // Tiles are indexed tiles[x][y] with the position cast to int. The neighbour is
                // rechecked while this wall's flag is set, so its call back here returns at once,
                // and the cascade walks the whole connected run of walls depth first.
                if (Tile.node.tiles[(int)Tile.position.x - 1][(int)Tile.position.y].structure is Wall)
                {
                    tiles[0] = Tile.node.tiles[(int)Tile.position.x - 1][(int)Tile.position.y];
                    ((Wall)Tile.node.tiles[(int)Tile.position.x - 1][(int)Tile.position.y].structure).CheckCorner();
                }
            }

            // EAST
            if (Tile.position.x + 1 < Tile.node.tiles.Count)
            {
                // The east bound is the number of columns in the node.
                if (Tile.node.tiles[(int)Tile.position.x + 1][(int)Tile.position.y].structure is Wall)
                {
                    tiles[1] = Tile.node.tiles[(int)Tile.position.x + 1][(int)Tile.position.y];
                    ((Wall)Tile.node.tiles[(int)Tile.position.x + 1][(int)Tile.position.y].structure).CheckCorner();
                }
            }

            // SOUTH
            if (Tile.position.y - 1 >= 0)
            {
                if (Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y - 1].structure is Wall)
                {
                    tiles[2] = Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y - 1];
                    ((Wall)Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y - 1].structure).CheckCorner();
                    // A south or north neighbour turns the straight model a quarter turn, so walls
                    // in a north-south line sit at 90 degrees to east-west ones.
                    RotateWall();
                }
            }

            // NORTH
            if (Tile.position.y + 1 < Tile.node.tiles[(int)Tile.position.x].Count)
            {
                // The north bound uses the length of this column.
                if (Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y + 1].structure is Wall)
                {
                    tiles[3] = Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y + 1];
                    ((Wall)Tile.node.tiles[(int)Tile.position.x][(int)Tile.position.y + 1].structure).CheckCorner();
                    RotateWall();
                }
            }

            // FULL CORNERS
            if (tiles[0] && tiles[2])
            {
                // Any west or east neighbour together with a south or north one makes a corner; a
                // straight run or a single neighbour keeps the current model. The old instance is
                // destroyed and the corner prefab is spawned under the tile.
                Object.Destroy(InstantiatedPrefab);
                InstantiatedPrefab = Object.Instantiate(CornerPrefab, Tile.transform);
                // Example: walls to the west, south and north light children 0, 2 and 3 and leave
                // the east arm off.
                InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(true);
                InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(true);
                if (tiles[1])
                {
                    InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(true);
                }

                if (tiles[3])
                {
                    InstantiatedPrefab.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
            else if (tiles[0] && tiles[3])
            {
                // West with north; west with south was already taken by the branch above.
                Object.Destroy(InstantiatedPrefab);
                InstantiatedPrefab = Object.Instantiate(CornerPrefab, Tile.transform);
                InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(true);
                InstantiatedPrefab.transform.GetChild(3).gameObject.SetActive(true);
                if (tiles[1])
                {
                    InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(true);
                }

                if (tiles[2])
                {
                    InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(true);
                }
            }
            else if (tiles[1] && tiles[2])
            {
                // East with south; reached only when there is no west neighbour.
                Object.Destroy(InstantiatedPrefab);
                InstantiatedPrefab = Object.Instantiate(CornerPrefab, Tile.transform);
                InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(true);
                InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(true);
                if (tiles[0])
                {
                    InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(true);
                }

                if (tiles[3])
                {
                    InstantiatedPrefab.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
            else if (tiles[1] && tiles[3])
            {
                // Only east and north together reach here.
                Object.Destroy(InstantiatedPrefab);
                InstantiatedPrefab = Object.Instantiate(CornerPrefab, Tile.transform);
                InstantiatedPrefab.transform.GetChild(1).gameObject.SetActive(true);
                InstantiatedPrefab.transform.GetChild(3).gameObject.SetActive(true);
                if (tiles[0])
                {
                    InstantiatedPrefab.transform.GetChild(0).gameObject.SetActive(true);
                }

                if (tiles[2])
                {
                    InstantiatedPrefab.transform.GetChild(2).gameObject.SetActive(true);
                }
            }

            // Cleared so a later neighbour change can rebuild this wall again.
            _checkingCorner = false;
        }

        /// <summary>
        /// Turns the current model 90 degrees about y, at most once per wall.
        /// </summary>
        private void RotateWall()
        {
            if (_rotated)
            {
                return;
            }
            
            InstantiatedPrefab.transform.Rotate(0, 90, 0);
            _rotated = true;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Residuum.Structure
{
    /// <summary>
    /// Base for every placeable thing on a tile; derived types supply cost, health and prefab, and
    /// Build runs the shared construction sequence.
    /// </summary>
    public abstract class Structure
    {
        public enum Rotations
        {
            North,
            South,
            East,
            West,
        }

        public enum Type
        {
            Nothing,
            Extension,
            Dirt,
            Stone,
            Forest,
            Water,
            Dust,
            Residuum,
            Iron,
            Gold,
            Lead,
            NothingResource,
            Pool,
            DirtHole,
            ThinkingSpot,
            DirtHut,
            DirtWall,
            DirtMound,
            Farm,
            Woodcutter,
            Fire,
            LogCabin,
            WoodTower,
            Fence,
            HunterShack,
            Dock,
            WoodTurbine,
            Quarry,
            Monolith,
            StoneTower,
            StoneWalls,
            Crafter1,
            DustMine,
            StoneHouse,
            Brewery,
            Mine1,
            Smelter1,
            Crafter2,
            ConveyorBelt,
            ReinforcedHouse,
            LuxuryHouse,
            ReinforcedTower,
            Pipe,
            Pump,
            Generator,
            HydroelectricGenerator,
            ArcFurnace1,
            Crafter3,
            Teleporter,
            GreatWall,
            GreatHouse,
            GreatTower,
            Mine2,
            Smelter2,
            IndustrialWall,
            ArcFurnace2,
            Crafter4,
            KokiumWall,
            MagisteelHouse,
            KokiumTower,
            Spire,
        }

        /// <summary>
        /// The tile the structure is on
        /// </summary>
        public Tile Tile;
        
        /// <summary>
        /// The instantiate structure that is in the game.
        /// <c>null</c> if it does not exist.
        /// </summary>
        public GameObject InstantiatedPrefab;
        
        /// <summary>
        /// The health of the structure
        /// </summary>
        protected float _health;

        /// <summary>
        /// One marker per 10 health, created by MakeHealthImages; the Health setters hide them by
        /// index as health drops.
        /// </summary>
        protected List<GameObject> HealthImages;

        public GameObject WorldDisplay;
        
        /// <summary>
        /// Sum of all ResourceCost amounts, set when construction starts; for a cost of Stone 100
        /// and Dirt 25 this is 125.
        /// </summary>
        public float TotalResources;

        public List<Renderer> renderers;
        public Rotations Rotation;

        /// <summary>
        /// What buffer size a structure has
        /// </summary>
        public abstract int BufferSize { get; }

        /// <summary>
        /// The name of the structure
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The prefab GameObject of the Structure
        /// </summary>
        public abstract GameObject Prefab { get; }
        
        /// <summary>
        /// The sprite for the structure
        /// </summary>
        public abstract Sprite Sprite { get; }

        /// <summary>
        /// If the structure is a resource
        /// </summary>
        public abstract bool IsResource { get; }

        /// <summary>
        /// If the structure collects resources
        /// </summary>
        public abstract bool IsCollector { get; }
        
        /// <summary>
        /// If a structure is powered
        /// </summary>
        public abstract bool IsPowered { get; set; }
        
        /// <summary>
        /// If a structure is finished construction
        /// </summary>
        public abstract bool IsConstructed { get; set; }
        
        /// <summary>
        /// Can the structure be powered?
        /// </summary>
        public abstract bool CanBePowered { get; set; }
        
        /// <summary>
        /// If a structure should use water or not
        /// </summary>
        public abstract bool CanUseWater { get; set; }
        
        /// <summary>
        /// The current status of the water. For example, this should be
        /// false while the structure still has water, and switch to
        /// true after it requests water.
        /// </summary>
        public abstract bool UsingWater { get; set; }
        
        /// <summary>
        /// The resource cost of the structure
        /// </summary>
        public abstract Dictionary<Inventory.Type, int> ResourceCost { get; }
        
        /// <summary>
        /// The construction of the structure
        /// </summary>
        public abstract Coroutine Construction { get; set; }

        /// <summary>
        /// The health of the structure
        /// </summary>
        public abstract float Health { get; set; }

        /// <summary>
        /// Holds the structure as dynamic so GetSelf can hand it back as the caller's type; the
        /// conversion is checked at runtime, so asking for the wrong T throws.
        /// </summary>
        protected class SelfReturner
        {
            // ReSharper disable once InconsistentNaming
            private readonly dynamic _self;
            
            public SelfReturner(dynamic self)
            {
                _self = self;
            }

            /// <summary>
            /// Get the structure self. This makes sure it also returns the correct type
            /// </summary>
            /// <typeparam name="T">The derived type of the structure</typeparam>
            /// <returns>Dervived structure. For example, returns if the structure is a
            /// <see cref="Residuum.Structure.Wall.DirtWall"/> it will return
            /// <see cref="Residuum.Structure.Wall.DirtWall"/></returns>
            // ReSharper disable once InconsistentNaming
            public T GetSelf<T>()
            {
                return _self;
            }
        }
        
        /// <summary>
        /// This gets the derived type of this class
        /// </summary>
        public abstract T Self<T>();
        
        public abstract void Update();
        public abstract void Start();

        /// <summary>
        /// Builds the structures/assigns correct variable
        /// </summary>
        public IEnumerator Build(List<Renderer> r)
        {
            // Every renderer starts fully transparent so the model can fade in once building is
            // done; materials without a _Color property are left untouched.
            renderers = r;
            foreach (Renderer t in renderers)
            {
                if (t.material.HasProperty("_Color"))
                {
                    Color color = t.material.color;
                    color[3] = 0;
                    t.material.color = color;
                }
            }
            
            // Construction does not begin until the nearest minion is standing on the tile, within
            // 0.05 units.
            Transform minionTrans = GetClosestMinion();
                    
            while (Math.Abs(Vector3.Distance(minionTrans.position, Tile.transform.position)) > 0.05f)
            {
                // The closest minion is chosen again each frame, so whichever minion arrives first
                // is the one that finishes the build.
                minionTrans = GetClosestMinion();
                yield return new WaitForEndOfFrame();
            }

            // Each resource drops out of this list once the tile inventory holds its full amount;
            // the loop ends only when all are met, so an empty cost skips it at once.
            List<Inventory.Type> neededResources = ResourceCost.Keys.ToList();
            TotalResources = ResourceCost.Sum(pair => pair.Value);

            int tempAmount = 0;
            
            while (neededResources.Count > 0)
            {
                foreach (KeyValuePair<Inventory.Type, int> pair in ResourceCost)
                {
                    if (Tile.Inventory.ItemValue[pair.Key] != tempAmount)
                    {
                        tempAmount = Tile.Inventory.ItemValue[pair.Key];
                    }
                    
                    if (Tile.Inventory.ItemValue[pair.Key] >= pair.Value)
                    {
                        neededResources.Remove(pair.Key);
                    }
                }
                
                // Checked once per physics step, so deliveries are noticed at the fixed-update
                // rate.
                yield return new WaitForFixedUpdate();
            }

            // The delivered materials are used up by zeroing each cost entry on the tile, not by
            // subtracting, so any surplus of those types is lost.
            if (ResourceCost.Count > 0)
            {
                foreach (KeyValuePair<Inventory.Type, int> pair in ResourceCost)
                {
                    Tile.Inventory.ItemValue[pair.Key] = 0;
                }
            }

            // Every finished building fades in fully, also one whose cost reached its tile with no
            // minion's delivery to fade it (a belt's). The fade is run on the minion's coroutine
            // runner because this class is not a MonoBehaviour.
            minionTrans.GetComponent<Minion>().StartCoroutine(FadeToAlpha(1, renderers));

            if (Tile.structure is global::Residuum.Structure.Tower.Tower or Research.ThinkingSpot
            )
            {
                InstantiatedPrefab.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material =
                    Residuum.stoneBaseOpaqueMaterial;
            }


            MakeHealthImages();

            // Update code in derived types waits for this flag, so it is set only after the
            // markers and WorldDisplay exist.
            IsConstructed = true;
            // The minion may already have taken its next task in this physics step, so the task
            // is cleared only while it is still this tile's.
            if (minionTrans.GetComponent<Minion>().CurrentTask?.Tile == Tile)
            {
                minionTrans.GetComponent<Minion>().CurrentTask = null;
            }
        }

        /// <summary>
        /// Steps alpha by 0.01 per physics step toward alphaGoTo, so a full fade from 0 to 1 takes
        /// about 100 fixed updates. The starting alpha is read from the first renderer only, so r
        /// must not be empty.
        /// </summary>
        public IEnumerator FadeToAlpha(float alphaGoTo, List<Renderer> r)
        {
            float alpha = r[0].material.color.a;
            if (alphaGoTo > alpha)
            {
                while (alpha < alphaGoTo)
                {
                    yield return new WaitForFixedUpdate();
                    foreach (Renderer t in r)
                    {
                        if (t.material.HasProperty("_Color"))
                        {
                            Color color = t.material.color;
                            color[3] = alpha;
                            t.material.color = color;
                        }
                    }

                    alpha += 0.01f;
                }
            }
            else
            {
                while (alpha > alphaGoTo)
                {
                    yield return new WaitForFixedUpdate();
                    foreach (Renderer t in r)
                    {
                        if (t.material.HasProperty("_Color"))
                        {
                            Color color = t.material.color;
                            color[3] = alpha;
                            t.material.color = color;
                        }
                    }

                    alpha -= 0.01f;
                }
            }

            // Once fully opaque, pure black materials are replaced with the shared black material.
            if (alpha >= 1)
            {
                foreach (Renderer t in r)
                {
                    if (t.material.HasProperty("_Color") && t.material.color == Color.black)
                    {
                        t.material = Residuum.blackMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the health markers and takes the Canvas as WorldDisplay. Build calls it, and
        /// ZoomOverlay.CheckForConstruction for a structure that never ran Build; a structure that
        /// has its markers keeps them.
        /// </summary>
        public void MakeHealthImages()
        {
            if (HealthImages != null) return;
            HealthImages = new List<GameObject>();
            if (!IsResource && this is not Conveyor && this is not Pool && this is not Monolith
                && this is not Teleporter && InstantiatedPrefab.transform.Find("Canvas"))
            {
                // One marker per started 10 health: 15 health gives 2 markers, 50 gives 5.
                for (int j = 0; j < _health / 10; j++)
                {
                    GameObject temp = Object.Instantiate(Residuum.HealthImagePrefab,
                        InstantiatedPrefab.transform.Find("Canvas").GetChild(0).transform);
                    HealthImages.Add(temp);
                }

                WorldDisplay = InstantiatedPrefab.transform.Find("Canvas").gameObject;
            }
        }

        /// <summary>
        /// Falls back to the first minion and replaces it with any closer one; PuppetMaster.Minions
        /// must hold at least one entry or indexing throws.
        /// </summary>
        private Transform GetClosestMinion()
        {
            Transform minionTrans = PuppetMaster.Minions[0].transform;

            foreach (GameObject minion in PuppetMaster.Minions.Where(minion =>
                         Math.Abs(Vector3.Distance(minion.transform.position,
                             Tile.transform.position)) <
                         Math.Abs(Vector3.Distance(minionTrans.position,
                             Tile.transform.position))))
            {
                minionTrans = minion.transform;
            }

            return minionTrans;
        }
    }
}

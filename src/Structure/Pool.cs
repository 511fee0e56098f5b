/*
 * Keeps the pool that acts as the minion spawn point, together with the minions it has spawned.
 * MaxMinions rescans the whole pathfinding graph on each read to total housing capacity from the
 * structure types on its tiles. CreateMinion spawns minions at the pool's tile through
 * PuppetMaster, checked against that cap. Start publishes the pool as the static instance and as
 * PuppetMaster.PoolTile, which PoolGameObject reads to show the inventory. It then restores
 * inventory and minions from loaded save data or, in debug mode, fills the inventory.
 */
using System;
using System.Collections.Generic;
using static Residuum.Pathfinder;
using Residuum.Scene;
using Residuum.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Residuum.Structure
{
    public class Pool : Structure
    {
        /// <summary>
        /// Public and static; each Start overwrites it. After a second pool starts it points at
        /// that one, and the first is only logged about, not removed.
        /// </summary>
        public static Pool instance;
        /// <summary>
        /// CreateMinion is the only code here that adds to this list, and its Count is what gets
        /// compared with MaxMinions.
        /// </summary>
        public List<Minion> Minions = new List<Minion>();
        public override string Name => "Pool";

        public override GameObject Prefab => Residuum.PoolPrefab;

        public override Sprite Sprite => Residuum.PoolSprite;
        
        public override void Update()
        {
            
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }

        /// <summary>
        /// Lists no inventory type at all.
        /// </summary>
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
        };

        public override int BufferSize => 1;

        /// <summary>
        /// Recomputed on every read by scanning each node of GlobalGraph, so the cap follows the
        /// current map with no cached count. Housing counts from 1 for DirtHut up to 7 for
        /// MagisteelHouse, Farm and HunterShack count 1 each, and other types add nothing. Example:
        /// two DirtHuts, a StoneHouse and a Farm give 1 + 1 + 3 + 1 = 6.
        /// </summary>
        public static int MaxMinions
        {
            get
            {
                int max = 0;
                foreach (var node in GlobalGraph.Nodes)
                {
                    // Nodes whose Tile tests false, such as those with none, are skipped.
                    if (node.Tile)
                    {
                        switch (node.Tile.StructureType)
                        {
                            case Type.DirtHut:
                                max += 1;
                                break;
                            case Type.LogCabin:
                                max += 2;
                                break;
                            case Type.StoneHouse:
                                max += 3;
                                break;
                            case Type.ReinforcedHouse:
                                max += 4;
                                break;
                            case Type.LuxuryHouse:
                                max += 5;
                                break;
                            case Type.GreatHouse:
                                max += 6;
                                break;
                            case Type.MagisteelHouse:
                                max += 7;
                                break;
                            case Type.Farm:
                                max += 1;
                                break;
                            case Type.HunterShack:
                                max += 1;
                                break;
                        }
                    }
                }

                return max;
            }
        }
        
        /// <summary>
        /// Creates count minions at the pool. 
        /// </summary>
        /// <param name="count"> the count</param>
        public void CreateMinion(int count)
        {
            // Reaching the cap stops the call with a notification and spawns nothing. MaxMinions
            // is read again below, so the graph is scanned twice per call.
            if (Minions.Count >= MaxMinions)
            {
                NotificationHandler.Notify("The pool has too many minions already. Try building some more houses.");
                return;
            }
            // A count below 1 means fill to the cap: with a cap of 6 and 2 minions it spawns 4. A
            // count of 1 or more is passed as given, so with 5 of 6 and a count of 3 the pool ends
            // with 8. Each spawned minion, placed at this pool's tile, is added to Minions.
            foreach (var m in PuppetMaster.SpawnMinions( count < 1 ? (MaxMinions - Minions.Count) : count, Tile))
            {
                Minions.Add(m);
            }
        }


        
        public override void Start()
        {
            if (instance != null && instance != this)
            {
                Debug.Log("Created multiple pools. This should ONLY happen ONCE right at the beginning when creating a NEW GAME.");
            }

            // Both the static instance and PuppetMaster.PoolTile are set before any inventory
            // check, so they hold even while the tile has no inventory yet.
            instance = this;
            // The pool counts as built at once, without a construction step.
            IsConstructed = true;
            PuppetMaster.PoolTile = Tile;
            // In debug mode each listed inventory type is filled to int.MaxValue. This needs the
            // tile's inventory, so it is skipped while the inventory is still null.
            if (Tile.Inventory != null && Residuum.DebugMode)
            {
                Tile.Inventory.ItemValue[Inventory.Type.Dirt] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Dust] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Gold] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Iron] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Kokium] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Lead] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Magisteel] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Morrowium] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Stone] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.Wood] = (int.MaxValue);
                Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] = (int.MaxValue);
           }
            
            if (Scene.Main.loadedSaveData != null)
            {
                var invDict = Scene.Main.loadedSaveData.poolInventoryData.Deserialize().ItemValue;
                
                foreach (var item in invDict)
                {
                    // Only types present in the save are written. Others keep their current value,
                    // which in debug mode is still int.MaxValue from above.
                    if (Tile.Inventory != null) Tile.Inventory.ItemValue[item.Key] = item.Value;
                }

                // The saved minions come back once, when the tile itself starts (its inventory is
                // made then); the type setter runs Start before that. A save of 0 brings none back.
                if (Tile.Inventory != null && Scene.Main.loadedSaveData.minionCount > 0) CreateMinion(Scene.Main.loadedSaveData.minionCount);
            }
            else
            {
                Debug.Log("Placed pool without loaded save data. This is only an issue if you loaded a game.");
                if (Tile.Inventory != null && Residuum.DebugMode)
                {
                    Tile.Inventory.ItemValue[Inventory.Type.Dirt] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Dust] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Gold] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Iron] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Kokium] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Lead] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Magisteel] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Morrowium] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Stone] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.Wood] = (int.MaxValue);
                    Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] = (int.MaxValue);
                }
            }
        }

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }
        
        public override float Health
        {
            get => _health;
            set
            {
                // The pool has no markers and its health stays 0, so a drop below 0 hides none and
                // only clears the tile.
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                
                if (_health <= 0f)
                {
                    Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}

/*
 * Represents one tile of the zoom overlay and builds the actions its context menu offers.
 * ContextMenuOptions is rebuilt on each read from the tile's structure, the research state and two
 * static flags shared by every tile; each entry maps a label to an action that runs only when
 * chosen. Choosing Electricity on a generator, or Piping on a pump, colors all tiles of the
 * overlay, records that tile in the overlay's previousTile and sets a flag. The next menu opened
 * on any tile then offers only linking choices, which read previousTile back, reset the colors and
 * clear the flag. CheckStructureOptions fills structuresOptions before Collect decides whether to
 * open the building menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Residuum.Structure;
using Residuum.Structure.Collector;
using Residuum.Structure.Crafter;
using Residuum.Structure.Generator;
using Residuum.Structure.Smelter;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class ZoomTile : MonoBehaviour
    {
        /// <summary>
        /// Shows the structure's sprite. The conveyor options rotate it in place.
        /// </summary>
        public Image structureImage;
        /// <summary>
        /// The grid slot the overlay slides this tile to while opening.
        /// </summary>
        public Vector3 targetPosition;
        public ZoomOverlay overlay;
        public Tile tile;
        /// <summary>
        /// Structure types that can be built here, filled by CheckStructureOptions. Collect opens
        /// the building menu only when this list ends up non-empty.
        /// </summary>
        public List<Structure.Structure.Type> structuresOptions;
        /// <summary>
        /// Static, so shared by every tile. While set, any tile's menu offers only power-linking
        /// options, and it stays set until one of those options clears it, even across closing and
        /// reopening the overlay.
        /// </summary>
        private static bool _electricityOverlay = false;
        /// <summary>
        /// Same role as the power flag, but for linking tiles to a pump's water.
        /// </summary>
        private static bool _pipeOverlay = false;

        public void OpenContextMenu()
        {
            // Hands this tile to the overlay's context menu.
            overlay.contextMenu.Enable(this);
        }

        public void CheckStructureOptions()
        {
            // Cleared first, so the list reflects only the current research and tile type.
            structuresOptions.Clear();
            // Only technologies whose unlocked value is true are considered. Each is mapped to a
            // structure type through the research table.
            foreach (var option in Research.UnlockedTech.Where(option => option.Value))
            {
                // On an empty tile, every unlocked structure type except Nothing is offered,
                // unless it is a collector. Collector status is found by building a throwaway
                // structure from the factory and reading its IsCollector.
                if (tile.StructureType == Structure.Structure.Type.Nothing && Research.AssociateStructureTechnologies[option.Key] != Structure.Structure.Type.Nothing && !Factory.CreateStructure(Research.AssociateStructureTechnologies[option.Key]).MakeStructure().IsCollector)
                {
                    structuresOptions.Add(Research.AssociateStructureTechnologies[option.Key]);
                }

                // Collectors are added only on a matching resource tile: an unlocked Woodcutter on
                // a Forest tile, or Mine1 on Gold or Iron. Technology types outside these cases
                // add nothing here.
                switch (Research.AssociateStructureTechnologies[option.Key])
                {
                    case Structure.Structure.Type.DirtHole:
                        if (tile.StructureType == Structure.Structure.Type.Dirt)
                        {
                            structuresOptions.Add(Structure.Structure.Type.DirtHole);
                        }
                        break;

                    case Structure.Structure.Type.DustMine:
                        if (tile.StructureType == Structure.Structure.Type.Dust)
                        {
                            structuresOptions.Add(Structure.Structure.Type.DustMine);
                        }
                        break;

                    case Structure.Structure.Type.Woodcutter:
                        if (tile.StructureType == Structure.Structure.Type.Forest)
                        {
                            structuresOptions.Add(Structure.Structure.Type.Woodcutter);
                        }
                        break;

                    case Structure.Structure.Type.Mine1:
                        if (tile.StructureType == Structure.Structure.Type.Gold || tile.StructureType == Structure.Structure.Type.Iron)
                        {
                            structuresOptions.Add(Structure.Structure.Type.Mine1);
                        }
                        break;

                    case Structure.Structure.Type.Mine2:
                        if (tile.StructureType == Structure.Structure.Type.Lead || tile.StructureType == Structure.Structure.Type.Residuum)
                        {
                            structuresOptions.Add(Structure.Structure.Type.Mine2);
                        }
                        break;

                    case Structure.Structure.Type.Quarry:
                        if (tile.StructureType == Structure.Structure.Type.Stone)
                        {
                            structuresOptions.Add(Structure.Structure.Type.Quarry);
                        }
                        break;

                    case Structure.Structure.Type.Pump:
                        if (tile.StructureType == Structure.Structure.Type.Water)
                        {
                            structuresOptions.Add(Structure.Structure.Type.Pump);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Built fresh on every read, so the options match the tile and the flags at that moment.
        /// Entries are keyed by label.
        /// </summary>
        public Dictionary<string, Action> ContextMenuOptions
        {
            get
            {
                var options = new Dictionary<string, Action>();
                // This is the normal menu, used when neither linking view is active. Otherwise one
                // of the linking menus below replaces it.
                if (!_electricityOverlay && !_pipeOverlay)
                {
                    // Four cases, by the tile's state: empty, raw resource, constructed structure,
                    // or structure still to be built.
                    if (tile.StructureType == Structure.Structure.Type.Nothing)
                    {
                        options.Add("Build", () =>
                        {
                            // An empty tile opens the building menu directly, without running
                            // CheckStructureOptions.
                            overlay.buildingMenu.Open(this);
                        });
                    }
                    else if (tile.Structure.IsResource)
                    {
                        if (tile.StructureType == Structure.Structure.Type.Residuum)
                        {
                            options.Add("Sift", () =>
                            {
                                // Queues a MineResource task for Residuum material on this tile.
                                TaskQueue.CreateTask(Task.TaskTypes.MineResource, tile, 1, 0, Inventory.Type.ResiduumMaterial, Structure.Structure.Type.Nothing);
                            });
                        }
                        options.Add("Collect", () =>
                        {
                            // Recomputed at click time, so collectors unlocked since the menu was
                            // built are included.
                            CheckStructureOptions();
                            if (structuresOptions.Count > 0)
                            {
                                overlay.buildingMenu.Open(this);
                            }
                            else
                            {
                                NotificationHandler.Notify("You don't know how to collect this resource.");
                            }
                        });
                        // Water can be collected but not removed.
                        if (tile.StructureType != Structure.Structure.Type.Water)
                        {
                            options.Add("Remove", () =>
                            {
                                TaskQueue.CreateTask(Task.TaskTypes.RemoveResource, tile, 1, 0, Inventory.Type.Dirt,
                                    Structure.Structure.Type.Nothing);
                            });
                        }
                    }
                    else if (tile.structure.IsConstructed)
                    {
                        // Several of the checks below can match the same structure, and each adds
                        // its own labels. For example, a Pool gets both Resources and Incubate.
                        if (tile.StructureType == Structure.Structure.Type.Monolith)
                        {
                            options.Add("New Node", () =>
                            {
                                // Adds a random node to the ones the player can place, then closes
                                // the overlay. The mode changes to Place only in the close
                                // callback, after every tile is destroyed.
                                overlay.interaction.placeableNodes.Add(Node.SerializableNode.Random());

                                overlay.BeginClose(() =>
                                {
                                    overlay.interaction.mode = Interaction.Interaction.InteractionMode.Place;
                                });
                            });
                        }
                        if (tile.structure is Structure.Research.ResearchStation)
                        {
                            options.Add("Research", () =>
                            {
                                overlay.researchMenu.SetActive(true);
                                // The research menu sits on the left, so the close button moves to
                                // the right. Close moves it back.
                                overlay.AnchorCloseButton(false);
                            });
                        }
                        if (tile.structure is Structure.Crafter.Crafter)
                        {
                            options.Add("Craft", () =>
                            {
                                overlay.craftingMenu.SetActive(true);
                            });
                        }
                        if (tile.structure is Structure.Pool)
                        {
                            options.Add("Resources", () =>
                            {
                                overlay.poolMenu.Open();
                            });
                        }
                        if (tile.structure is SmelterBase)
                        {
                            options.Add("Refine", () =>
                            {
                                overlay.smeltMenu.Open(tile);
                            });
                            // Smelter2 gets no Fuel option.
                            if (tile.StructureType != Structure.Structure.Type.Smelter2)
                            {
                                options.Add("Fuel", () =>
                                {
                                    // Queues a CollectAndMove task that brings Dust to this
                                    // smelter, with the smelter's MaxFuel passed as the amount.
                                    TaskQueue.CreateTask(Task.TaskTypes.CollectAndMove, tile, 1, ((SmelterBase)tile.structure).MaxFuel, Inventory.Type.Dust, Structure.Structure.Type.Nothing, true);
                                });
                            }
                            options.Add("Store", () =>
                            {
                                // Queues one store task for each resource kind the smelter holds
                                // more than zero of. Empty entries are skipped.
                                foreach (var resource in ((SmelterBase) tile.structure).smelterInv.ItemValue)
                                {
                                    if (resource.Value <= 0) continue;
                                    TaskQueue.CreateTask(Task.TaskTypes.CollectAndStore, tile, 1, 0, resource.Key, Structure.Structure.Type.Nothing);
                                    Debug.Log($"Storing {resource.Key}");
                                }
                            });
                        }
                        if (tile.structure is Structure.Pool)
                        {
                            // Calls CreateMinion with 0 right away; no task is queued.
                            options.Add("Incubate", () =>
                            {
                                ((Structure.Pool)tile.structure).CreateMinion(0);
                            });
                        }
                        if (tile.structure is Collector)
                        {
                            options.Add("Store", () =>
                            {
                                // Queues a store task for whatever resource this collector
                                // gathers.
                                TaskQueue.CreateTask(Task.TaskTypes.CollectAndStore, tile, 1, 0, ((Collector)tile.structure).GatheredResource, Structure.Structure.Type.Nothing);
                            });
                        }
                        if (tile.structure is GeneratorBase)
                        {
                            options.Add("Electricity", () =>
                            {
                                // Colors every tile of the overlay by its power state relative to
                                // this generator. Red means it can be powered but is not, yellow
                                // means powered, and gray means it cannot be powered.
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    if (gameTile.tile.structure.CanBePowered && !gameTile.tile.structure.IsPowered)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.red;
                                    }
                                    else if (gameTile.tile.structure.CanBePowered && gameTile.tile.structure.IsPowered)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.yellow;
                                        var generator = (GeneratorBase)(tile.structure);
                                        
                                        // Green replaces yellow only for tiles that this
                                        // generator's own CurrentPowered list holds.
                                        if (generator.CurrentPowered.Contains(gameTile.tile))
                                        {
                                            gameTile.GetComponent<Image>().color = Color.green;
                                        }
                                    }
                                    else if (!gameTile.tile.structure.CanBePowered)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.gray;
                                    }
                                }
                                // Records this generator and turns on the power view, so the next
                                // menu opened on any tile offers Power, Disconnect or Close.
                                overlay.previousTile = tile;
                                _electricityOverlay = true;
                            });
                            // The hydroelectric generator gets no Fuel option.
                            if (tile.StructureType != Structure.Structure.Type.HydroelectricGenerator)
                            {
                                options.Add("Fuel", () =>
                                {
                                    TaskQueue.CreateTask(Task.TaskTypes.CollectAndMove, tile, 1,((GeneratorBase)tile.structure).MaxFuel, Inventory.Type.Dust, Structure.Structure.Type.Nothing);
                                });
                            }
                        }

                        if (tile.structure is Structure.Conveyor)
                        {
                            options.Add("Rotate", () =>
                            {
                                ((Structure.Conveyor)tile.structure).ConveyorRotation();
                                // After ConveyorRotation, any new state from 0 to 11 turns the
                                // image a further -90 degrees around z, so the sprite follows each
                                // press without rebuilding the overlay. A state outside 0 to 11
                                // leaves the image unturned.
                                if (((Structure.Conveyor)tile.structure).RotationState == 0 || ((Structure.Conveyor)tile.structure).RotationState == 4 || ((Structure.Conveyor)tile.structure).RotationState == 8)
                                {
                                    this.structureImage.transform.Rotate(0, 0, -90);
                                }
                                else if (((Structure.Conveyor)tile.structure).RotationState == 1 || ((Structure.Conveyor)tile.structure).RotationState == 5 || ((Structure.Conveyor)tile.structure).RotationState == 9)
                                {
                                    this.structureImage.transform.Rotate(0, 0, -90);
                                }
                                else if (((Structure.Conveyor)tile.structure).RotationState == 2 || ((Structure.Conveyor)tile.structure).RotationState == 6 || ((Structure.Conveyor)tile.structure).RotationState == 10)
                                {
                                    this.structureImage.transform.Rotate(0, 0, -90);
                                }
                                else if (((Structure.Conveyor)tile.structure).RotationState == 3 || ((Structure.Conveyor)tile.structure).RotationState == 7 || ((Structure.Conveyor)tile.structure).RotationState == 11)
                                {
                                    this.structureImage.transform.Rotate(0, 0, -90);
                                }
                            });

                            options.Add("Elbow", () =>
                            {
                                // Cycles the conveyor shape in groups of four states. States 0 to
                                // 3 become 4 with Conveyor2Sprite, 4 to 7 become 8 with
                                // Conveyor3Sprite, and any other state returns to 0 with the
                                // straight sprite. For example, state 6 goes to 8.
                                if (((Structure.Conveyor)tile.structure).RotationState < 4)
                                {
                                    ((Structure.Conveyor)tile.structure).RotationState = 4;
                                    ((Structure.Conveyor) tile.structure).TrueSprite = Residuum.Conveyor2Sprite;
                                    Debug.Log(((Structure.Conveyor)tile.structure).RotationState);
                                }
                                else if (((Structure.Conveyor)tile.structure).RotationState > 3 && ((Structure.Conveyor)tile.structure).RotationState < 8)
                                {
                                    ((Structure.Conveyor)tile.structure).RotationState = 8;
                                    ((Structure.Conveyor) tile.structure).TrueSprite = Residuum.Conveyor3Sprite;
                                    Debug.Log(((Structure.Conveyor)tile.structure).RotationState);
                                }
                                else
                                {
                                    ((Structure.Conveyor)tile.structure).RotationState = 0;
                                    ((Structure.Conveyor) tile.structure).TrueSprite = Residuum.ConveyorBeltSprite;
                                    Debug.Log(((Structure.Conveyor)tile.structure).RotationState);
                                }
                                ((Structure.Conveyor)tile.structure).CheckLocations();
                                // CheckLocations runs on the new state, then the overlay closes.
                                // Its tiles are rebuilt with the new sprite and rotation the next
                                // time it opens.
                                overlay.BeginClose();
                            });

                            // Returns any shape or rotation to state 0 and the straight sprite,
                            // reruns CheckLocations and closes the overlay, as Elbow does.
                            options.Add("Reset", () =>
                            {
                                ((Structure.Conveyor)tile.structure).RotationState = 0;
                                ((Structure.Conveyor) tile.structure).TrueSprite = Residuum.ConveyorBeltSprite;
                                Debug.Log(((Structure.Conveyor)tile.structure).RotationState);
                                ((Structure.Conveyor)tile.structure).CheckLocations();
                                overlay.BeginClose();
                            });
                        }

                        if (tile.structure is Structure.Pump)
                        {
                            options.Add("Piping", () =>
                            {
                                // Colors tiles by water use relative to this pump. Red means it
                                // can use water but does not, yellow means it uses water, and gray
                                // means it cannot use water.
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    if (gameTile.tile.structure.CanUseWater && !gameTile.tile.structure.UsingWater)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.red;
                                    }
                                    else if (gameTile.tile.structure.CanUseWater && gameTile.tile.structure.UsingWater)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.yellow;
                                        var pump = (Structure.Pump)(tile.structure);
                                        
                                        // Blue replaces yellow only for tiles in this pump's own
                                        // UsingWaterList.
                                        if (pump.UsingWaterList.Contains(gameTile.tile))
                                        {
                                            gameTile.GetComponent<Image>().color = Color.blue;
                                        }
                                    }
                                    else if (!gameTile.tile.structure.CanUseWater)
                                    {
                                        gameTile.GetComponent<Image>().color = Color.gray;
                                    }
                                }
                                // Records this pump and turns on the pipe view, so the next menu
                                // opened on any tile offers Connect, Disconnect or Close.
                                overlay.previousTile = tile;
                                _pipeOverlay = true;
                            });
                        }
                    }
                    else if (tile.StructureType != Structure.Structure.Type.Extension)
                    {
                        options.Add("Construct", () =>
                        {
                            // The task's count is the number of entries in the structure's
                            // resource cost, so a cost of three entries gives 3. The cost itself
                            // and the structure type are passed along too.
                            TaskQueue.CreateTask(Task.TaskTypes.ConstructBuilding, tile, tile.structure.ResourceCost.Count, 0, Inventory.Type.Dirt, tile.StructureType, false, tile.structure.ResourceCost);
                        });
                    }
                    if (Residuum.DebugMode)
                    {
                        options.Add("Pathfinding Debug", () =>
                        {
                            // Debug aid that highlights each world tile on the path from this
                            // tile's path node to the node east of it. Path nodes without a world
                            // tile are skipped.
                            foreach (var node in Pathfinder.Path(tile.pathNode, tile.node.EastNode))
                            {
                                if (node.Tile != null)
                                {
                                    node.Tile.GetComponent<MeshRenderer>().material = Residuum.highlight;
                                }
                            }
                        });
                    }

                    // A placeholder keeps the menu from being empty, for example on an unbuilt
                    // Extension outside debug mode.
                    if (options.Count <= 0) options.Add("No Action", () => { });
                }
                else if (_electricityOverlay)
                {
                    // Power view: a tile that can be powered gets Power or Disconnect, depending
                    // on its current state. Any other tile can only close the view.
                    if (tile.structure.CanBePowered)
                    {
                        if (!tile.structure.IsPowered)
                        {
                            options.Add("Power", () =>
                            {
                                // Resets all colors, marks the structure powered and adds the tile
                                // to the generator recorded in previousTile, then leaves the power
                                // view.
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    gameTile.GetComponent<Image>().color = Color.white;
                                }

                                tile.structure.IsPowered = true;
                                // previousTile is the generator recorded by the Electricity
                                // option, which is what set this flag.
                                var generator = (GeneratorBase)(overlay.previousTile.structure);
                                generator.CurrentPowered.Add(tile);
                                _electricityOverlay = false;
                            });
                        }
                        
                        if (tile.structure.IsPowered)
                        {
                            options.Add("Disconnect", () =>
                            {
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    gameTile.GetComponent<Image>().color = Color.white;
                                    if (gameTile.tile.structure is GeneratorBase feeding) feeding.CurrentPowered.Remove(tile);
                                }

                                // Clears the flag and removes the tile from the lists of the
                                // generators on this node and of the one chosen in the view.
                                tile.structure.IsPowered = false;
                                var generator = (GeneratorBase)(overlay.previousTile.structure);
                                generator.CurrentPowered.Remove(tile);
                                _electricityOverlay = false;
                            });
                        }
                    }
                    else
                    {
                        // A tile that cannot be powered only ends the view: the colors are cleared
                        // and no link changes.
                        options.Add("Close", () =>
                        {
                            foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                            {
                                gameTile.GetComponent<Image>().color = Color.white;
                            }

                            _electricityOverlay = false;
                        });
                    }
                }
                else if (_pipeOverlay)
                {
                    // Pipe view: the same pattern as the power view, using the water flags and the
                    // pump recorded by Piping.
                    if (tile.structure.CanUseWater)
                    {
                        if (!tile.structure.UsingWater)
                        {
                            options.Add("Connect", () =>
                            {
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    gameTile.GetComponent<Image>().color = Color.white;
                                }

                                // Marks the structure as using water and adds the tile to the
                                // recorded pump's list before leaving the pipe view.
                                tile.structure.UsingWater = true;
                                var pump = (Structure.Pump)(overlay.previousTile.structure);
                                pump.UsingWaterList.Add(tile);
                                _pipeOverlay = false;
                            });
                        }
                        
                        if (tile.structure.UsingWater)
                        {
                            options.Add("Disconnect", () =>
                            {
                                foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                                {
                                    gameTile.GetComponent<Image>().color = Color.white;
                                    if (gameTile.tile.structure is Structure.Pump feeding) feeding.UsingWaterList.Remove(tile);
                                }

                                tile.structure.UsingWater = false;
                                var pump = (Structure.Pump)(overlay.previousTile.structure);
                                // Like Disconnect for power, this also removes the tile from the
                                // list of every pump on this node and of the chosen pump.
                                pump.UsingWaterList.Remove(tile);
                                _pipeOverlay = false;
                            });
                        }
                    }
                    else
                    {
                        // Ends the pipe view without changing any link.
                        options.Add("Close", () =>
                        {
                            foreach (var gameTile in overlay.tiles.SelectMany(row => row))
                            {
                                gameTile.GetComponent<Image>().color = Color.white;
                            }

                            _pipeOverlay = false;
                        });
                    }
                }

                return options;
            }
        }
    }
}

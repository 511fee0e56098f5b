/*
 * Shows a node's tiles as a zoomable, pannable grid of UI tiles over the scene, and removes it
 * again. BeginOpen runs Open as a coroutine. Open makes one ZoomTile per tile of the node, row by
 * row, sets each tile's sprite, checks construction, and slides every tile from the overlay origin
 * to its grid slot before marking the overlay open. While the overlay is open, Update applies zoom
 * and pan input. BeginClose runs Close, which shuts the side menus, destroys the tiles one per
 * frame and then calls an optional callback. The open flag and the tiles list are shared by both
 * coroutines, and together they keep an open and a close from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Residuum.Interaction;
using Residuum.Structure.Collector;
using Residuum.Structure.Smelter;
using Residuum.Structure.Generator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class ZoomOverlay : MonoBehaviour
    {
        /// <summary>
        /// Screen-space units moved per unit of pan input each frame. Update subtracts it, so the
        /// grid moves opposite to the input.
        /// </summary>
        private const float PanSensitivity = 3f;

        public Canvas canvas;
        public RectTransform rectTransform;
        /// <summary>
        /// Hidden from the Inspector and assigned elsewhere. Open and Close lock and unlock it only
        /// when it is assigned.
        /// </summary>
        [HideInInspector] public CameraMover cameraMover;
        public GameObject closeButton;
        public BuildingMenu buildingMenu;
        public Text debugText;
        public ContextMenu contextMenu;
        public GameObject researchMenu;
        public GameObject craftingMenu;
        public GameObject alloySmeltMenu;
        public SmeltMenu smeltMenu;
        public PoolMenu poolMenu;
        public GameObject notificationPopup;
        public Interaction.Interaction interaction;

        /// <summary>
        /// The generator or pump tile whose Electricity or Piping view was last shown. ZoomTile's
        /// linking options cast its structure back to that type.
        /// </summary>
        public Tile previousTile;

        /// <summary>
        /// True only from the end of Open's slide-in until the start of Close. Update and Close
        /// both do nothing while it is false.
        /// </summary>
        public bool open;
        /// <summary>
        /// While true, Update ignores zoom and pan. Open clears it once the tiles are in place.
        /// </summary>
        public bool locked;
        /// <summary>
        /// One inner list per row of the node's tiles, in the node's order. It is non-empty from
        /// the start of Open until Close has destroyed the last tile.
        /// </summary>
        public List<List<ZoomTile>> tiles;

        private void Start()
        {
            // Open's Count check reads this list, so Start must have created it first.
            tiles = new List<List<ZoomTile>>();
            NotificationHandler.Notify("");
            // The notification popup starts hidden.
            notificationPopup.SetActive(false);
        }

        /// <summary>
        /// Public entry point; Open has to run as a coroutine because it animates over several
        /// frames.
        /// </summary>
        public void BeginOpen(Node node)
        {
            StartCoroutine(Open(node));
        }

        private IEnumerator Open(Node node)
        {
            // A second open while open, still opening or still closing (its tiles not all gone)
            // does nothing, so tiles are never duplicated or lost.
            if (open || this.tiles.Count > 0) yield break;
            debugText.text = "Opening";
            // Size of one tile in canvas units: the prefab's rect size divided by the canvas scale
            // factor. A 100 by 100 rect at scale 2 gives 50 by 50 per grid step.
            var tileArea = (Vector3)(Residuum.ZoomTilePrefab.GetComponent<RectTransform>().rect.size / canvas.scaleFactor);
            // Clears any pan left from an earlier session, so grid positions start from the
            // origin.
            transform.position = Vector3.zero;
            if (cameraMover) cameraMover.locked = true;
            // Builds one list per row of the node, so the overlay's rows mirror the node's rows.
            foreach (var l in node.tiles)
            {
                var list = new List<ZoomTile>();
                this.tiles.Add(list);
                foreach (var r in l)
                {
                    var t = Instantiate(Residuum.ZoomTilePrefab).GetComponent<ZoomTile>();
                    var tT = t.transform;
                    // Every tile starts at the overlay's origin and slides out to its slot below.
                    tT.SetParent(transform);
                    tT.localPosition = Vector3.zero;
                    t.tile = r;
                    t.overlay = this;
                    t.structureImage.sprite = t.tile.structure.Sprite;
                    // Conveyor images are turned to match their rotation state. States 0 to 7 turn
                    // by (state mod 4) times 90 degrees, so state 6 turns 180. Any other state
                    // leaves the image as created.
                    if (t.tile.structure.Tile.StructureType == Structure.Structure.Type.ConveyorBelt)
                    {
                        switch (((Structure.Conveyor)t.tile.structure).RotationState)
                        {
                            case 0:
                                t.structureImage.transform.Rotate(0, 0, 0);
                                break;

                            case 1:
                                t.structureImage.transform.Rotate(0, 0, 90);
                                break;

                            case 2:
                                t.structureImage.transform.Rotate(0, 0, 180);
                                break;

                            case 3:
                                t.structureImage.transform.Rotate(0, 0, 270);
                                break;

                            case 4:
                                t.structureImage.transform.Rotate(0, 0, 0);
                                break;

                            case 5:
                                t.structureImage.transform.Rotate(0, 0, 90);
                                break;

                            case 6:
                                t.structureImage.transform.Rotate(0, 0, 180);
                                break;

                            case 7:
                                t.structureImage.transform.Rotate(0, 0, 270);
                                break;

                        }
                    }

                    // Resources, empty tiles and extensions are skipped. Every other structure
                    // gets its construction state checked before its menu is built.
                    if (r.structure.IsResource || r.structure is Structure.Nothing || r.structure is Structure.Extension) { }
                    else CheckForConstruction(r);
                    // The slot comes from the tile's grid coordinates: position (2, 3) with a 50
                    // by 50 tile area gives (100, 150).
                    t.targetPosition = new Vector3(r.position.x * tileArea.x, r.position.y * tileArea.y);
                    list.Add(t);
                }
            }

            var tiles = new List<ZoomTile>();

            // Gathers every tile not yet at its target, across all rows, into one flat list.
            tiles = this.tiles.Aggregate(tiles,
                (current, row) => current.Concat(row.Where(tile => tile.transform.localPosition != tile.targetPosition)).ToList());

            // Each frame, every moving tile steps toward its slot at up to 1000 units per second,
            // and tiles that have arrived drop out. The (100, 150) tile travels about 180 units
            // and arrives after about 0.18 seconds.
            while (tiles.Count > 0)
            {
                foreach (var tile in tiles)
                {
                    tile.transform.localPosition = Vector3.MoveTowards(tile.transform.localPosition, tile.targetPosition, 1000 * Time.deltaTime);
                }

                tiles = tiles.Where(tile => tile.transform.localPosition != tile.targetPosition).ToList();
                yield return null;
            }
            // Only now is the overlay open, so zoom, pan and Close cannot act during the slide-in.
            closeButton.SetActive(true);
            open = true;
            locked = false;
            debugText.text = "Opened";
        }

        /// <summary>
        /// Pins the close button to the top-left corner, or to the top-right corner shifted 50
        /// units left. Close always returns it to the left.
        /// </summary>
        public void AnchorCloseButton(bool left)
        {
            var closeButtonRect = closeButton.GetComponent<RectTransform>();
            if (left)
            {
                closeButtonRect.anchorMax = new Vector2(0, 1);
                closeButtonRect.anchorMin = new Vector2(0, 1);
                closeButtonRect.anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                closeButtonRect.anchorMax = new Vector2(1, 1);
                closeButtonRect.anchorMin = new Vector2(1, 1);
                closeButtonRect.anchoredPosition = new Vector2(-50, 0);
            }
        }

        // Check to see if a structure is fully constructed
        private void CheckForConstruction(Tile t)
        {
            // A structure counts as built once a renderer's material is fully opaque. With no
            // children, the prefab's own renderer is checked; otherwise any child that has a
            // renderer.
            if (t.structure.IsConstructed) { }
            else if (t.structure.InstantiatedPrefab.transform.childCount == 0)
            {
                if (t.structure.InstantiatedPrefab.GetComponent<Renderer>().material.color.a >= 1) t.structure.IsConstructed = true;
            }
            else
            {
                for (var j = 0; j < t.structure.InstantiatedPrefab.transform.childCount; j++)
                {
                    // Children without a renderer are skipped. One opaque child is enough to mark
                    // the whole structure constructed.
                    if (t.structure.InstantiatedPrefab.transform.GetChild(j).GetComponent<Renderer>() == null) continue;
                    else
                    {
                        if (t.structure.InstantiatedPrefab.transform.GetChild(j).GetComponent<Renderer>().material.color.a >= 1) t.structure.IsConstructed = true;
                    }
                }
            }
            // A structure marked constructed here, as a restored one is, or the starting Dirt Hut
            // that its Start marks constructed, never ran Build, so it gets its markers and world
            // display here as Build makes them.
            if (t.structure.IsConstructed) t.structure.MakeHealthImages();
        }

        private void Update()
        {
            if (!open || locked) return;

            var deltaZoom = Interaction.Interaction.Hardware.Zoom();
            // Each unit of zoom input changes both scale axes by 0.05, clamped to 0.15..1. Scale 1
            // with input -2 gives 0.9; scale 0.2 with input -2 stops at 0.15.
            if (Math.Abs(deltaZoom) > 0.0f)
            {
                var scale = rectTransform.localScale;
                scale = new Vector3(Mathf.Clamp(scale.x + .05f * deltaZoom, .15f, 1f),
                    Mathf.Clamp(scale.y + .05f * deltaZoom, .15f, 1f));
                rectTransform.localScale = scale;
            }

            transform.position -= (Vector3) Interaction.Interaction.Hardware.Pan() * PanSensitivity;
        }

        /// <summary>
        /// Closes with no follow-up action.
        /// </summary>
        public void BeginClose()
        {
            StartCoroutine(Close(() => { }));
        }

        public void BeginClose(Action callback)
        {
            StartCoroutine(Close(callback));
        }

        private IEnumerator Close(Action callback)
        {
            // Closing an overlay that is already closed, or still opening, does nothing.
            if (!open) yield break;
            researchMenu.SetActive(false);
            craftingMenu.SetActive(false);
            poolMenu.Close();
            alloySmeltMenu.SetActive(false);
            smeltMenu.Close();
            AnchorCloseButton(true);
            closeButton.SetActive(false);
            buildingMenu.Close();
            contextMenu.Disable();
            debugText.text = "Closing";
            // Cleared before any tile is removed, so Update stops and a second Close returns at
            // once. Meanwhile the non-empty tiles list keeps Open refusing until it empties.
            open = false;
            if (cameraMover) cameraMover.locked = false;
            // Destroys one tile per frame and removes it from its row, then removes each empty
            // row. The grid therefore empties over as many frames as it has tiles.
            while (tiles.Count > 0)
            {
                var row = tiles[0];
                while (row.Count > 0)
                {
                    var tile = row[0];
                    Destroy(tile.gameObject);
                    row.Remove(tile);
                    yield return null;
                }

                tiles.Remove(row);
            }

            // Undoes any zoom, so the next open starts at full size.
            rectTransform.localScale = Vector3.one;

            debugText.text = "Closed";
            // Runs only after every tile is gone. Callers such as New Node rely on this to act on
            // a fully closed overlay.
            callback?.Invoke();


        }
    }
}

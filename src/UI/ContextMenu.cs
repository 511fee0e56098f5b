/*
 * Builds a radial menu from a tile's option names and callbacks, and keeps a map from each spawned
 * wedge to its callback. While the menu is open, Update raycasts the pointer every frame, grays
 * every wedge except the hovered one and shows that wedge's name. A drop on a wedge raycasts again
 * in PickOption, runs the matching callback and then closes the menu. Enable and Disable each
 * return early if the menu is already in that state, and they lock and unlock the zoom overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Residuum.UI
{
    /// <summary>
    /// Radial menu for a ZoomTile: one wedge per option, highlighted while hovered and run when a
    /// drag is released over it. Child 0 holds the wedges; the other children are shown only while
    /// the menu is open.
    /// </summary>
    public class ContextMenu : MonoBehaviour
    {
        public GameObject contextOption;
        /// <summary>
        /// Maps each wedge object to the callback it runs. Disable replaces it with an empty map
        /// and Enable refills it, so its keys are the wedges built by the latest Enable.
        /// </summary>
        public Dictionary<GameObject, Action> actions;
        public TextMeshProUGUI optionText;
        public List<Sprite> sprites;

        private EventSystem _eventSystem;

        private GraphicRaycaster _graphicRaycaster;
        private PointerEventData _pointerEventData;
        private bool _active;
        /// <summary>
        /// Set to true only when an Update has run with the menu open. OnClickAnywhere checks it,
        /// so a click handled in the same frame the menu opened, before Update ran, does not close
        /// the menu.
        /// </summary>
        private bool _activeLastFrame;

        private Transform _contextOptions;
        private ZoomTile _activeTile;
        public ZoomOverlay zoomOverlay;
        //------------------//
        private void Start()
        {
            actions = new Dictionary<GameObject, Action>();
            _contextOptions = transform.GetChild(0).transform;
            _eventSystem = GetComponent<EventSystem>();
            _graphicRaycaster = GetComponent<GraphicRaycaster>();
        }
        //------------------//
        private void Update()
        {
            if (!_active)
            {
                _activeLastFrame = false;
                return;
            }

            _activeLastFrame = true;
            
            _pointerEventData = new PointerEventData(_eventSystem)
            {
                position = Input.mousePosition
            };
            
            List<RaycastResult> results = new List<RaycastResult>();
            _graphicRaycaster.Raycast(_pointerEventData, results);

            // Only hits on wedges count. With no wedge under the pointer, the highlight and the
            // label keep their last state.
            foreach (RaycastResult result in results.Where(result => actions.ContainsKey(result.gameObject)))
            {
                Residuum.Each(actions, (keyValue, i) =>
                {
                    if (keyValue.Key == result.gameObject)
                    {
                        keyValue.Key.GetComponent<Image>().color = Color.white;
                        // The label is the tile's option key at the index i passed by
                        // Residuum.Each. Enable paired keys with callbacks in that same key order.
                        optionText.text = _activeTile.ContextMenuOptions.Keys.ToArray()[i];
                    }
                    else
                    {
                        keyValue.Key.GetComponent<Image>().color = Color.gray;
                    }
                });
            }
        }
        //------------------//
        public void Disable()
        {
            if (!_active) return;

            optionText.text = "";
            zoomOverlay.locked = false;
            actions = new Dictionary<GameObject, Action>();
            // While closed, the menu sits at the screen centre.
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            // Destroy removes the wedges at the end of the frame, which leaves child 0 empty for
            // the next Enable.
            for (var i = 0; i < _contextOptions.childCount; i++) Destroy(_contextOptions.GetChild(i).gameObject);
            // The index starts at 1, so child 0, which holds the wedges, stays active.
            for (var i = 1; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(false);
            _active = false;
        }
        //------------------//
        public void Enable(ZoomTile tile)
        {
            if (_active) return;
            _activeTile = tile;
            
            // Only four wedge sprites are assumed; with more options nothing is built and the
            // overlay is not locked.
            if (tile.ContextMenuOptions.Count > 4)
            {
                Debug.Log("You cannot use more than 4 context menu options. Make a menu.");
                return;
            }
            zoomOverlay.locked = true;

            for (var i = 0; i < tile.ContextMenuOptions.Count; i++)
            {
                var option = Instantiate(contextOption, gameObject.transform.GetChild(0));
                // The sprite is chosen by the option count. With 3 options every wedge uses
                // sprites[2], so the list needs four entries to cover the limit above.
                option.GetComponent<Image>().sprite = sprites[tile.ContextMenuOptions.Count - 1];
                option.GetComponent<Image>().color = Color.gray;
                option.gameObject.name = tile.ContextMenuOptions.Keys.ToArray()[i];
                
                // Options fire on drop, when the pointer is released over the wedge a drag ends
                // on, so a wedge passed over on the way runs nothing.
                var entry = new EventTrigger.Entry { eventID = EventTriggerType.Drop };
                entry.callback.AddListener(data =>
                {
                    PickOption();
                });
                option.GetComponent<EventTrigger>().triggers.Add(entry);
                
                // Pixels below half alpha ignore raycasts, so hits follow the wedge shape rather
                // than its rectangle.
                option.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;

                actions.Add(option.gameObject, tile.ContextMenuOptions.Values.ToArray()[i]);
            }

            // Spreads the wedges evenly. With 4 wedges they are turned to 0, 90, 180 and 270
            // degrees.
            for (var i = 0; i < _contextOptions.childCount; i++) _contextOptions.GetChild(i).transform.rotation = Quaternion.Euler(0, 0, 360f / _contextOptions.childCount * i);

            // The menu opens where the pointer is.
            transform.position = Input.mousePosition;
            for (var i = 1; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(true);
            _active = true;
        }
        //------------------//
        private void PickOption()
        {
            _pointerEventData = new PointerEventData(_eventSystem)
            {
                position = Input.mousePosition
            };

            List<RaycastResult> results = new List<RaycastResult>();
            _graphicRaycaster.Raycast(_pointerEventData, results);

            foreach (var result in results.Where(result => actions.ContainsKey(result.gameObject)))
            {
                Residuum.Each(actions, (keyValue, i) =>
                {
                    // Only the wedge under the pointer runs its callback. Disable follows it and
                    // empties the action map.
                    if (keyValue.Key != result.gameObject) return;
                    keyValue.Value.Invoke();
                    Disable();
                });
            }

            
        }

        public void OnClickAnywhere()
        {
            if (_activeLastFrame)
            {
                Disable();
            }
        }
    }
}

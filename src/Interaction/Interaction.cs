/*
 * Routes pointer input either to opening nodes by tapping tiles or to placing queued nodes in the
 * world. Start chooses an environment and an input source and stores them in static fields. The
 * environment is AR when the session is ready, otherwise a simulated camera and floor. Update
 * polls the input each frame and turns it into press, hold and release steps. In View mode a press
 * raycasts the Tile layer and opens the zoom overlay for that tile's node. In Place mode a press
 * spawns the next queued node at the surface point, and holding drags it until release.
 */
using System;
using System.Collections.Generic;
using Residuum.Interaction.Paradigms.Environment;
using Residuum.Interaction.Paradigms.Hardware;
using Residuum.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Environment = Residuum.Interaction.Paradigms.Environment.IEnvironment;

namespace Residuum.Interaction
{
public class Interaction : MonoBehaviour
{
    /// <summary>
    /// View opens nodes by tapping tiles; Place drops queued nodes onto a surface and drags them
    /// until the pointer is released.
    /// </summary>
    public enum InteractionMode
    {
        View,
        Place
    }
    /// <summary>
    /// Set in Awake to the first instance that wakes.
    /// </summary>
    public static Interaction Instance;
    [HideInInspector] public new Camera camera;

    public ZoomOverlay zoomOverlay;
    public Transform nodeParent;
    
    public Text placeableNodesGuideText;
    public Text hardwareTypeDebugText;
    public Text environmentTypeDebugText;
    public Text interactionStatusText;
    
    /// <summary>
    /// Both are chosen once in Start and shared statically; Update calls Hardware every frame.
    /// </summary>
    public static IHardware Hardware;
    public static Environment Environment;

    /// <summary>
    /// Keeps the first Interaction as Instance; a later one removes itself.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }
    }

    public InteractionMode mode;

    /// <summary>
    /// Pointer state from the previous frame, compared in Update to detect press and release edges.
    /// </summary>
    private bool _downLastUpdate;
    /// <summary>
    /// Node opened by a tile tap or being dragged in Place mode; cleared on release in Place mode.
    /// </summary>
    private Node _selectedNode;

    public List<Node> nodes;
    /// <summary>
    /// Queue of nodes still to place, consumed from index 0 by each successful Place press.
    /// </summary>
    public List<Node.SerializableNode> placeableNodes;

    private LayerMask _tileLayerMask;

    private void Start()
    {
        // Replaces any list assigned in the Inspector, so nodes starts empty.
        nodes = new List<Node>();
        _tileLayerMask = LayerMask.GetMask("Tile");

        // Only Ready or SessionTracking counts as AR; every other state, including Unsupported,
        // falls back to the simulated camera and floor.
        if (ARSession.state == ARSessionState.SessionTracking || ARSession.state == ARSessionState.Ready)
        {
            Environment = new Paradigms.Environment.Augmented();
            // Plane visibility comes from the menu toggle, copied into Residuum before this scene
            // was loaded.
            Instantiate(Residuum.AugmentedSessionOriginPrefab).GetComponent<ARPlaneManager>().planePrefab = Residuum.AugmentedRealityPlanesVisible ? Residuum.VisiblePlanePrefab : Residuum.InvisiblePlanePrefab;
            Instantiate(Residuum.AugmentedSessionPrefab);
            environmentTypeDebugText.text = "Augmented";
        }
        else
        {
            Environment = new Paradigms.Environment.Simulated();
            Instantiate(Residuum.SimulatedCameraPrefab).transform.position = new Vector3(0f, 1f, 0f);
            Instantiate(Residuum.SimulatedFloorPrefab);
            environmentTypeDebugText.text = "Simulated";
        }

        camera = Camera.main;
        if (camera != null)
        {
            zoomOverlay.cameraMover = camera.GetComponent<CameraMover>();
        }

        // Mouse takes priority when both mouse and touch are reported; with neither, Desktop input
        // is still used.
        if (Input.mousePresent)
        {
            Hardware = new Desktop();
            hardwareTypeDebugText.text = "Desktop";
        }
        else if (Input.touchSupported)
        {
            Hardware = new Mobile();
            hardwareTypeDebugText.text = "Mobile";
        }
        else
        {
            Hardware = new Desktop();
            hardwareTypeDebugText.text = "Doomed";
        }
    }

    private void Update()
    {
        if (Residuum.DebugMode)
        {
            interactionStatusText.text = "Up";
        }
        
        // OnDown runs on the first held frame, WhileDown on every held frame including that first
        // one, and OnUp once on the frame of release.
        if (Hardware.ScreenPosition(out Vector2 screenPosition))
        {
            if (Residuum.DebugMode)
            {
                interactionStatusText.text = "Down (Screen)";
            }

            if (!_downLastUpdate)
            {
                OnDown(screenPosition);
            }

            WhileDown(screenPosition);
            _downLastUpdate = true;
        }
        else
        {
            if (_downLastUpdate)
            {
                OnUp();
            }

            _downLastUpdate = false;
        }
    }

    private void OnDown(Vector2 screenPosition)
    {
        // Runs for every press in either mode, before the mode-specific handling.
        zoomOverlay.contextMenu.OnClickAnywhere();

        switch (mode)
        {
        case InteractionMode.View:
            Ray ray = camera.ScreenPointToRay(screenPosition);

            if (Physics.Raycast(ray, out RaycastHit tileRaycastHit, Mathf.Infinity, _tileLayerMask))
            {
                Tile tile = tileRaycastHit.collider.GetComponent<Tile>();

                // A tile without a node clears the selection; a ray that hits no tile leaves the
                // previous selection unchanged.
                if (tile && tile.node)
                {
                    _selectedNode = tile.node;
                    zoomOverlay.BeginOpen(_selectedNode);
                }
                else
                {
                    _selectedNode = null;
                    Debug.Log(tileRaycastHit.point);
                }
            }

            break;
        case InteractionMode.Place:
            // An empty queue switches back to View and uses up this press without selecting
            // anything.
            if (placeableNodes.Count < 1)
            {
                mode = InteractionMode.View;
                break;
            }

            // If the environment finds no surface, nothing is placed and the queue keeps its node.
            if (Environment.WorldPosition(camera, screenPosition, out var newPosition, out var newRotation))
            {
                var serializableNode = placeableNodes[0];
                placeableNodes.Remove(serializableNode);

                var node = serializableNode.Deserialize();
                var nodeTransform = node.transform;

                // The parent is set first so the pose from WorldPosition is applied relative to
                // nodeParent.
                nodeTransform.parent = nodeParent;
                nodeTransform.transform.localPosition = newPosition;
                nodeTransform.transform.localRotation = newRotation;

                // The world height is then forced to zero, e.g. a world position of (2, 0.4, 5)
                // becomes (2, 0, 5); drags in WhileDown set only the local pose.
                var position = nodeTransform.position;
                position = new Vector3(position.x, 0f, position.z);
                nodeTransform.position = position;
                            
                nodes.Add(node);
                // Selecting the new node lets WhileDown drag it until release.
                _selectedNode = node;
            }

            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    private void WhileDown(Vector2 screenPosition)
    {
        switch (mode)
        {
        case InteractionMode.View:
            if (Residuum.DebugMode)
            {
                Ray ray = camera.ScreenPointToRay(screenPosition);

                if (Physics.Raycast(ray, out RaycastHit tileRaycastHit, Mathf.Infinity, _tileLayerMask))
                {
                    interactionStatusText.text = "Down (Tile)";
                }
            }

            break;
        case InteractionMode.Place:
            // Needs a selected node and a surface hit this frame; otherwise the node stays where
            // it was.
            if (_selectedNode && Environment.WorldPosition(camera, screenPosition, out var newPosition, out var newRotation))
            {
                if (Residuum.DebugMode)
                {
                    interactionStatusText.text = "Down (World)";
                }

                var nodeTransform = _selectedNode.transform;

                nodeTransform.localPosition = newPosition;
                nodeTransform.localRotation = newRotation;
            }

            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    private void OnUp()
    {
        switch (mode)
        {
        case InteractionMode.View:
            break;
        case InteractionMode.Place:
            _selectedNode = null;
            // The guide shows the remaining count and hides once the queue is empty, at which
            // point the mode returns to View.
            placeableNodesGuideText.text = "Nodes to Place: " + placeableNodes.Count;
            placeableNodesGuideText.gameObject.SetActive(placeableNodes.Count > 0);

            if (placeableNodes.Count < 1)
            {
                mode = InteractionMode.View;
            }

            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }
}
}

// player/ is the host standing in for the Unity player and the scene files.
// Blank placeholder prefabs: only the objects, components, names, tags and layers the scripts look up.
using System.Collections.Generic;
using Residuum.Structure;
using Residuum.Structure.Resource;
using Residuum.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

namespace Residuum.Player
{
    public static class Prefabs
    {
        /// <summary>
        /// 5 is Unity's built-in UI layer. Tiles and the simulated floor get their own layers so
        /// they can be told apart.
        /// </summary>
        public const int UILayer = 5, TileLayer = 8, SimFloorLayer = 9;

        /// <summary>One blank material shared by the placeholder renderers (Renderer.material copies it).</summary>
        private static readonly Material Blank = new() { name = "Placeholder" };

        /// <summary>
        /// The object is parented only when a parent is given, and SetParent with false keeps its
        /// local transform.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The renderer uses Blank through sharedMaterial. An inactive mesh still sits in the
        /// hierarchy, so it keeps its child index and can still be found under its parent.
        /// </summary>
        public static GameObject Mesh(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent);
            go.AddComponent<MeshRenderer>().sharedMaterial = Blank;
            go.SetActive(active);
            return go;
        }

        /// <summary>A UI object: RectTransform on the UI layer, placed at a screen point.</summary>
        public static GameObject Widget(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 30)
        {
            var go = Obj(name, parent);
            var rect = go.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(w, h);
            go.layer = UILayer;
            // The position is set only under a parent, so prefab roots built with a null parent
            // stay at the origin with just their size set.
            if (parent) rect.position = new Vector3(x, y, 0);
            return go;
        }

        public static Image Img(string name, Transform parent, float x = 0, float y = 0) =>
            Widget(name, parent, x, y).AddComponent<Image>();

        public static TextMeshProUGUI Tmp(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            var t = Widget(name, parent, x, y).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            var t = Widget(name, parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button wired as a scene file would: one persistent listener per (target, method, args).</summary>
        public static Button Btn(string name, Transform parent, float x, float y, params (Object target, string method, object[] args)[] calls)
        {
            // Every button is 160×30 with an Image.
            var go = Widget(name, parent, x, y, 160, 30);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            // Each tuple adds one persistent listener, in the order given. Smelt Input in Scenes
            // opens the pool menu before it sets the smelt mode.
            foreach (var (target, method, args) in calls) button.onClick.AddPersistentListener(target, method, args);
            return button;
        }

        /// <summary>
        /// The params array becomes the listener's arguments; with none given it is empty.
        /// </summary>
        public static (Object, string, object[]) Call(Object target, string method, params object[] args) => (target, method, args);

        /// <summary>
        /// The entry is added to the trigger and returned, so the caller can attach a listener to
        /// its callback.
        /// </summary>
        public static EventTrigger.Entry Trigger(EventTrigger trigger, EventTriggerType type)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            trigger.triggers.Add(entry);
            return entry;
        }

        public static GameObject Asset(GameObject root)
        {
            Engine.Asset(root);
            return root;
        }

        // ---- world prefabs ----

        public static GameObject TilePrefab()
        {
            var go = Obj("Tile");
            go.layer = TileLayer;
            go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            // A tile gets its own material named Tile instead of sharing Blank. Its unit box
            // collider scales with the transform to 0.1 on each side.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Tile" };
            go.AddComponent<BoxCollider>().size = Vector3.one;
            go.AddComponent<Tile>();
            return Asset(go);
        }

        public static GameObject ZoomTilePrefab()
        {
            var go = Widget("Zoom Tile", null, 0, 0, 50, 50);
            go.AddComponent<Image>();
            var zoomTile = go.AddComponent<ZoomTile>();
            zoomTile.structureImage = Img("Structure Image", go.transform);
            zoomTile.structuresOptions = new List<Structure.Structure.Type>();
            var trigger = go.AddComponent<EventTrigger>();
            // Pressing a zoom tile calls OpenContextMenu. Commands.Press on "zoom I J" reaches
            // this trigger.
            Trigger(trigger, EventTriggerType.PointerDown).callback.AddPersistentListener(zoomTile, nameof(ZoomTile.OpenContextMenu));
            return Asset(go);
        }

        public static GameObject MinionPrefab()
        {
            var go = Obj("Minion");
            var minion = go.AddComponent<Minion>();
            minion.speed = 0.25f;
            minion.itemsToCollectPerSecond = 10;
            minion.maxInventory = 10;
            var body = Mesh("Body", go.transform);
            body.transform.localScale = new Vector3(0.03f, 0.05f, 0.03f);
            body.AddComponent<Animator>();
            return Asset(go);
        }

        public static GameObject GremlinPrefab()
        {
            var go = Obj("Gremlin");
            var gremlin = go.AddComponent<Gremlin>();
            gremlin.speed = 0.25f;
            gremlin.attackSpeed = 1;
            gremlin.attackDamage = 1;
            var body = Mesh("Body", go.transform);
            body.transform.localScale = new Vector3(0.03f, 0.05f, 0.03f);
            // The Gremlin tag and the collider are on the Body child, not on the root.
            body.tag = "Gremlin";
            body.AddComponent<Animator>();
            body.AddComponent<BoxCollider>();
            var display = Obj("Display", go.transform);
            gremlin.worldDisplay = display;
            gremlin.healthImages = new List<GameObject>();
            // The loop adds five images, named Health 1 to Health 5, under Display.
            for (var i = 1; i <= 5; i++) gremlin.healthImages.Add(Img("Health " + i, display.transform).gameObject);
            return Asset(go);
        }

        public static GameObject BulletPrefab()
        {
            var go = Mesh("Bullet", null);
            go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            go.AddComponent<Bullet>().damage = 1;
            return Asset(go);
        }

        public static GameObject SimulatedCameraPrefab()
        {
            var go = Obj("Simulated Camera");
            // The MainCamera tag is what lets Camera.main find this camera. The 60° pitch about x
            // tilts it downward.
            go.tag = "MainCamera";
            go.transform.rotation = Quaternion.Euler(60, 0, 0);
            var camera = go.AddComponent<Camera>();
            var mover = go.AddComponent<CameraMover>();
            mover.cameraPosition = go.transform;
            mover.camera = camera;
            return Asset(go);
        }

        public static GameObject SimulatedFloorPrefab()
        {
            var go = Obj("Simulated Floor");
            go.layer = SimFloorLayer;
            // A thin slab whose top face is y = 0.
            go.transform.localScale = new Vector3(1000, 0.001f, 1000);
            // The unit collider scaled by 0.001 is 0.001 thick, so centring it at -0.0005 puts its
            // top face at 0.
            go.transform.position = new Vector3(0, -0.0005f, 0);
            go.AddComponent<BoxCollider>().size = Vector3.one;
            return Asset(go);
        }

        public static GameObject AugmentedSessionOriginPrefab()
        {
            var go = Obj("AR Session Origin");
            go.AddComponent<ARPlaneManager>();
            var camera = Obj("AR Camera", go.transform);
            camera.tag = "MainCamera";
            // The AR camera sits 1 unit above the origin, tilted like the simulated camera.
            camera.transform.localPosition = new Vector3(0, 1, 0);
            camera.transform.localRotation = Quaternion.Euler(60, 0, 0);
            camera.AddComponent<Camera>();
            return Asset(go);
        }

        public static GameObject AugmentedSessionPrefab()
        {
            var go = Obj("AR Session");
            go.AddComponent<ARSession>();
            return Asset(go);
        }

        public static GameObject PlanePrefab(string name, bool visible)
        {
            // A visible plane gets a renderer; an invisible one is a bare object.
            var go = visible ? Mesh(name, null) : Obj(name);
            return Asset(go);
        }

        public static GameObject HealthImagePrefab()
        {
            var go = Widget("Health Image", null, 0, 0, 10, 10);
            go.AddComponent<Image>();
            return Asset(go);
        }

        // ---- structures ----

        /// <summary>
        /// [0] Base (+ a child), [1] Model (+ two children), [2] and [3] spare inactive models, [4] Canvas
        /// (child 0 health markers, child 1 holding a text whose child 0 is an icon). Every leaf but the
        /// Canvas has a renderer; the root has none.
        /// </summary>
        private static GameObject StructureBody(string name, bool canvas)
        {
            // Child order is fixed by creation order. PoolPrefab and ResiduumDepositPrefab take
            // child 0, Base, as their mesh.
            var go = Obj(name);
            var b = Mesh("Base", go.transform);
            Mesh("Base Detail", b.transform);
            var model = Mesh("Model", go.transform);
            Mesh("Model Part 1", model.transform);
            Mesh("Model Part 2", model.transform);
            // The spare models are created inactive, so they keep indices 2 and 3 without showing.
            Mesh("Model 2", go.transform, false);
            Mesh("Model 3", go.transform, false);
            if (canvas) WorldCanvas(go.transform);
            return go;
        }

        private static void WorldCanvas(Transform parent)
        {
            var canvas = Obj("Canvas", parent);
            canvas.layer = UILayer;
            // Health and Display are the canvas's children 0 and 1, both placed at (0, 0). Amount
            // is under Display and Icon is under Amount.
            Widget("Health", canvas.transform);
            var display = Widget("Display", canvas.transform);
            var amount = Tmp("Amount", display.transform);
            Img("Icon", amount.transform);
        }

        public static GameObject StructurePrefab(string name) => Asset(StructureBody(name, true));

        /// <summary>Nothing, Extension, Null and the resources: the structure layout without its Canvas.</summary>
        public static GameObject BarePrefab(string name) => Asset(StructureBody(name, false));

        public static GameObject WallCornerPrefab(string name)
        {
            var go = Obj(name);
            // The four arms are created inactive, and the canvas then becomes child 4.
            foreach (var arm in new[] { "Arm 0", "Arm 1", "Arm 2", "Arm 3" }) Mesh(arm, go.transform, false);
            WorldCanvas(go.transform);
            return Asset(go);
        }

        public static GameObject PoolPrefab(string name)
        {
            var go = StructureBody(name, true);
            var pool = go.AddComponent<PoolGameObject>();
            var display = Obj("Pool Display", go.transform);
            // Each of the four texts, Stock 1 to Stock 4, gets an image child named Stock Icon.
            // Pool Display comes after the canvas, so it is child 5.
            for (var i = 1; i <= 4; i++) Img("Stock Icon", Tmp("Stock " + i, display.transform).transform);
            pool.worldDisplay = display;
            // Child 0 is the Base mesh from StructureBody.
            pool.mesh = go.transform.GetChild(0).gameObject;
            return Asset(go);
        }

        public static GameObject ResiduumDepositPrefab(string name)
        {
            var go = StructureBody(name, false);
            go.AddComponent<ResiduumGameObject>().mesh = go.transform.GetChild(0).gameObject;
            return Asset(go);
        }
    }
}

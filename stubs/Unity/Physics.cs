// A stand-in for the Unity engine: cameras, renderers, materials, animators, colliders and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Reuses the Animator hash, so a property id equals the animator hash of the same name,
        /// whereas in Unity the two are separate id spaces.
        /// </summary>
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
        /// <summary>The placeholder shader has one property, its colour.</summary>
        public bool HasProperty(string propertyName) => propertyName == "_Color";
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> _floats = new();
        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _floats.Clear();
            foreach (var (k, v) in other._floats) _floats[k] = v;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] private bool _ownMaterial;
        [NonSerialized] private MaterialPropertyBlock _block;

        /// <summary>Gives this renderer its own copy of its material on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && sharedMaterial is not null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = false;
            }
        }

        /// <summary>The object's world box: a unit cube moved and scaled with it.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { if (_block != null) properties.CopyFrom(_block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) => (_block ??= new MaterialPropertyBlock()).CopyFrom(properties);
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<int, bool> _bools;
        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }
        /// <summary>Turning a bool on starts its clip, if it has one, from the beginning; turning it off stops it.</summary>
        public void SetBool(int id, bool value)
        {
            if (GetBool(id) == value) return;
            (_bools ??= new Dictionary<int, bool>())[id] = value;
            Playing.RemoveAll(p => p.animator == this && p.id == id);
            if (value && _clips != null && _clips.TryGetValue(id, out var clip)) Playing.Add((this, id, Time.time + clip.length));
        }
        public bool GetBool(int id) => _bools != null && _bools.TryGetValue(id, out var v) && v;

        // What the host's scenes give an animator in place of Unity's controller: clips started by a bool.
        private static readonly List<(Animator animator, int id, float end)> Playing = new();
        private Dictionary<int, (float length, string endEvent)> _clips;

        /// <summary>
        /// A clip that plays while the bool is on; once it has played for its length, the method named
        /// endEvent is called on the object's behaviours, as Unity calls an animation event.
        /// </summary>
        public void AddClip(string boolName, float length, string endEvent) =>
            (_clips ??= new Dictionary<int, (float, string)>())[StringToHash(boolName)] = (length, endEvent);

        internal void Rebind()
        {
            _bools = null;
            Playing.RemoveAll(p => p.animator == this);
        }

        /// <summary>Run by the engine after Update: calls the end event of every clip whose time is up.</summary>
        internal static void EndClips()
        {
            foreach (var p in Playing.Where(p => Time.time >= p.end - 1e-4f).ToList())
            {
                Playing.Remove(p);
                if (p.animator && p.animator.enabled)
                    Engine.SendMessage(p.animator.gameObject, p.animator._clips[p.id].endEvent);
            }
        }
    }

    public struct LayerMask
    {
        private static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Tile", "SimFloor" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
        internal static int NameToLayer(string layerName) => Array.IndexOf(Layers, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract bool Raycast(Ray ray, out float distance);
        internal abstract float DistanceTo(Vector3 point);
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// Has only a size, so the box is always centred on its transform, whereas Unity's
        /// BoxCollider also has a center offset.
        /// </summary>
        public Vector3 size = Vector3.one;

        // Works in the box's own space, where it is axis-aligned and centred.
        private (Vector3 min, Vector3 max) Box => (-size / 2f, size / 2f);

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            var o = transform.InverseTransformPoint(ray.origin);
            var d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            var (min, max) = Box;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (var i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (far < Math.Max(near, 0)) return false;
            // A ray that starts inside the box hits it at distance 0 here, whereas Unity's ray
            // casts skip a collider the ray starts inside.
            var t = Math.Max(near, 0);
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * t));
            return true;
        }

        internal override float DistanceTo(Vector3 point)
        {
            var p = transform.InverseTransformPoint(point);
            var (min, max) = Box;
            var closest = new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
            return Vector3.Distance(point, transform.TransformPoint(closest));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        private static IEnumerable<Collider> Colliders(int layerMask) => Engine.Live()
            .Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
            .SelectMany(g => g.components.OfType<Collider>().Where(c => c.enabled && !c.destroyed));

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hitInfo = default;
            var best = float.PositiveInfinity;
            foreach (var c in Colliders(layerMask))
            {
                if (!c.Raycast(ray, out var d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
            }
            return hitInfo.collider is not null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c => c.DistanceTo(position) <= radius).ToArray();
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        private float TanHalf => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        private static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>A pinhole camera: (0,0) is the bottom left of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var x = (2f * pos.x / Screen.width - 1f) * TanHalf * Aspect;
            var y = (2f * pos.y / Screen.height - 1f) * TanHalf;
            var rot = transform.rotation;
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, rot * new Vector3(x, y, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var x = local.x / local.z / TanHalf / Aspect;
            var y = local.y / local.z / TanHalf;
            return new Vector3((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height, local.z);
        }
    }
}

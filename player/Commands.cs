// player/ is the host standing in for the Unity player and the scene files.
// The player's typed commands: each one sets input as a player would and runs at least one frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Residuum.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Residuum.Player
{
    /// <summary>
    /// Holds the pointer state that lasts from one command line to the next: whether a touch is
    /// down, whether a drag happened since the last press, and where touch 0 last was. Press, Drag,
    /// Release and Pinch read and change it, so one instance must receive every command in order.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Fixed at construction. It picks touch 0 or mouse button 0 for press, drag and release,
        /// and pinch needs it to be true.
        /// </summary>
        private readonly bool _touch;
        /// <summary>
        /// The texts command writes here. It is Console.Out when no writer is given.
        /// </summary>
        private readonly TextWriter _out;
        /// <summary>
        /// Set by the first SetTouch and cleared only by Release. SetTouch uses it to know whether
        /// a Moved delta has an earlier position to measure from. Release uses it to know whether
        /// an Ended frame is still owed.
        /// </summary>
        private bool _touching;
        /// <summary>
        /// Drag sets it, and Press and Release clear it, so drop triggers fire only when a drag
        /// came between a press and its release.
        /// </summary>
        private bool _dragged;
        /// <summary>
        /// The last touch position, used for the Moved delta and for the Ended touch on release.
        /// </summary>
        private Vector2 _touchPosition;

        /// <param name="touch">Press, drag and release move touch 0 instead of the mouse.</param>
        public Commands(bool touch = false, TextWriter output = null)
        {
            _touch = touch;
            _out = output ?? Console.Out;
        }

        /// <summary>Runs one command line; false once the player should stop (quit, or Application.Quit).</summary>
        public bool Run(string line)
        {
            // The line splits on single spaces with empty entries dropped, so repeated spaces add
            // no empty arguments; tabs do not separate words.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # run no frame and keep the player going.
            if (words.Length == 0 || words[0].StartsWith('#')) return true;
            // rest keeps the inner spaces of everything after the command word, so a name such as
            // "Save & Exit" reaches Click, Press or Drag whole. For example, "click  New Game "
            // gives "New Game".
            var rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0].ToLowerInvariant())
            {
                case "quit":
                    return false;
                case "wait":
                    // Seconds become frames, rounded up. The 1e-3 slack keeps a float error from
                    // adding a frame to an exact multiple. With a frame time of 0.1, "wait 0.5"
                    // gives ceil(5 - 0.001) = 5 frames.
                    Frames((int)Math.Ceiling(Number(words, 1) / Engine.FrameTime - 1e-3));
                    break;
                case "frames":
                    // The count is truncated toward zero, and Frames still runs one frame for 0 or
                    // less.
                    Frames((int)Number(words, 1));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "toggle":
                    Toggle(words);
                    break;
                case "press":
                    Press(rest);
                    break;
                case "drag":
                    Drag(rest);
                    break;
                case "release":
                    Release();
                    break;
                case "tap":
                    Press(rest);
                    Release();
                    break;
                case "key":
                    // The key name is matched case-insensitively against KeyCode. An unknown name
                    // throws ArgumentException from Enum.Parse.
                    Input.SetKeyDown(Enum.Parse<KeyCode>(Word(words, 1), true));
                    Frames(1);
                    break;
                case "axis":
                    // The last word is the value and the words before it form the axis name. "axis
                    // Mouse ScrollWheel 0.5" sets the axis "Mouse ScrollWheel" to 0.5.
                    Input.SetAxis(string.Join(' ', words.Skip(1).SkipLast(1)), Number(words, words.Length - 1));
                    Frames(1);
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(words, 1));
                    Frames(1);
                    break;
                case "hold":
                    // The right button is held only when the word is "right"; any other word
                    // releases it.
                    Input.SetMouseButton(1, Word(words, 1).ToLowerInvariant() == "right");
                    Frames(1);
                    break;
                case "pinch":
                    Pinch(Number(words, 1));
                    break;
                case "screen":
                    // Only later scene builds see the new size. Scenes reads Screen.width and
                    // Screen.height when it builds, so objects already placed keep their
                    // positions.
                    Screen.width = (int)Number(words, 1);
                    Screen.height = (int)Number(words, 2);
                    Frames(1);
                    break;
                case "texts":
                    Texts();
                    Frames(1);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
            // A command that succeeded still ends the player if a frame it ran led the engine to
            // start quitting.
            return !Engine.Quitting;
        }

        /// <summary>
        /// Index 0 is the command word, so an argument index must be at least 1. A missing argument
        /// gives ArgumentException instead of an index error.
        /// </summary>
        private static string Word(string[] words, int i) =>
            i > 0 && i < words.Length ? words[i] : throw new ArgumentException("missing argument");

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any locale. Text that is not a number
        /// throws FormatException, which Program reports as a "?" line.
        /// </summary>
        private static float Number(string[] words, int i) => float.Parse(Word(words, i), CultureInfo.InvariantCulture);

        private static void Frames(int n)
        {
            // At least one frame runs even for n of 0 or less. The loop stops as soon as the
            // engine is quitting.
            for (var i = 0; i < Math.Max(1, n) && !Engine.Quitting; i++) Engine.Frame();
        }

        // ---- UI ----

        private static GameObject Find(string name) =>
            GameObject.Find(name) ?? throw new ArgumentException("no active object named '" + name + "'");

        /// <summary>
        /// The event data is tied to the current EventSystem and carries only a position.
        /// </summary>
        private static PointerEventData Pointer(Vector2 position) => new(EventSystem.current) { position = position };

        /// <summary>
        /// Click does not go through the pointer state. It never presses a mouse button or touch.
        /// It fires the pointer-down trigger and then onClick directly, and onClick fires only if
        /// the Button is enabled and interactable.
        /// </summary>
        private void Click(string name)
        {
            var target = Find(name);
            Engine.PointerOver = target;
            Input.mousePosition = target.transform.position;
            var trigger = target.GetComponent<EventTrigger>();
            if (trigger) trigger.OnPointerDown(Pointer(target.transform.position));
            var button = target.GetComponent<Button>();
            if (button && button.enabled && button.interactable) button.onClick.Invoke();
            Frames(1);
        }

        /// <summary>
        /// The last word must be on or off and the words between name the object, as in "toggle
        /// Debug Mode on".
        /// </summary>
        private void Toggle(string[] words)
        {
            var state = words[^1].ToLowerInvariant();
            if (state != "on" && state != "off") throw new ArgumentException("toggle NAME on|off");
            var toggle = Find(string.Join(' ', words.Skip(1).SkipLast(1))).GetComponent<Toggle>()
                         ?? throw new ArgumentException("not a toggle");
            toggle.isOn = state == "on";
            Frames(1);
        }

        /// <summary>
        /// Each transform with no parent starts a walk. Only texts reachable through active
        /// children are printed.
        /// </summary>
        private void Texts()
        {
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => !t.parent))
                Texts(root);
        }

        private void Texts(Transform t)
        {
            // An enabled legacy Text wins over an enabled TextMeshProUGUI. The bare "&& plain" and
            // "&& tmp" use Unity's object truth test, so a destroyed component counts as absent.
            var text = t.GetComponent<Text>() is { } plain && plain && plain.enabled ? plain.text
                : t.GetComponent<TextMeshProUGUI>() is { } tmp && tmp && tmp.enabled ? tmp.text : null;
            // Newlines are escaped so each text stays on one output line after its object's name.
            if (text != null) _out.WriteLine(t.name + ": " + text.Replace("\n", "\\n"));
            // A child is skipped, with its whole subtree, when its own active flag is off.
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Texts(child);
        }

        // ---- pointer ----

        /// <summary>Where TARGET is on screen, and the UI object it names (null for a screen point or a world tile).</summary>
        private static (Vector2 point, GameObject ui) Target(string target)
        {
            // TARGET can be "X Y" for a screen point, "tile I J" for a world tile, "zoom I J" for
            // a zoom overlay tile, or else the name of an active object.
            var words = target.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Both words must parse as floats. "tile 3" has two words but fails to parse, so it
            // falls through to an object lookup by name.
            if (words.Length == 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                                  && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                return (new Vector2(x, y), null);
            if (words.Length == 3 && (words[0] == "tile" || words[0] == "zoom"))
            {
                var tile = NewestTile(int.Parse(words[1]), int.Parse(words[2]));
                if (words[0] == "tile")
                {
                    // A world tile is projected to screen space through the main camera. No UI
                    // object comes with it, so no trigger fires.
                    var camera = Camera.main ?? throw new ArgumentException("no main camera");
                    return (camera.WorldToScreenPoint(tile.transform.position), null);
                }
                // The overlay's tile grid is searched for the zoom tile that shows that same Tile.
                // Its object is returned so that Press and Drag fire its triggers.
                var overlay = Find("Zoom Overlay").GetComponent<ZoomOverlay>();
                var zoomTile = overlay.tiles?.SelectMany(row => row).FirstOrDefault(z => z && z.tile == tile)
                               ?? throw new ArgumentException("no zoom tile for " + words[1] + " " + words[2]);
                return (zoomTile.transform.position, zoomTile.gameObject);
            }
            var ui = Find(target);
            return (ui.transform.position, ui);
        }

        /// <summary>
        /// Only the last node in the interaction's list is searched, and its tile must have a
        /// position exactly equal to (i, j).
        /// </summary>
        private static Tile NewestTile(int i, int j)
        {
            var interaction = Find("Main").GetComponent<Interaction.Interaction>();
            var node = interaction.nodes?.LastOrDefault() ?? throw new ArgumentException("no node placed yet");
            return node.tiles.SelectMany(column => column).FirstOrDefault(t => t.position == new Vector2(i, j))
                   ?? throw new ArgumentException("no tile " + i + " " + j);
        }

        private void Press(string target)
        {
            var (point, ui) = Target(target);
            Engine.PointerOver = ui;
            Input.mousePosition = point;
            // Touch 0 shows Began only on the press frame and is Stationary from then on, so later
            // frames never see a second Began.
            if (_touch) SetTouch(point, TouchPhase.Began);
            else Input.SetMouseButton(0, true);
            // Only a UI target with an EventTrigger gets a pointer-down. Screen points and world
            // tiles get none.
            if (ui && ui.GetComponent<EventTrigger>() is { } trigger && trigger) trigger.OnPointerDown(Pointer(point));
            _dragged = false;
            Frames(1);
            if (_touch) SetTouch(point, TouchPhase.Stationary);
        }

        private void Drag(string target)
        {
            // An open context menu's wedge comes first: its option Close shares its name with the overlay's Close button.
            var wedge = GameObject.Find("Context Menu")?.transform.GetChild(0).Find(target);
            // A wedge found by that name supplies its own position and object; otherwise the usual
            // target rules apply.
            var (point, ui) = wedge ? ((Vector2)wedge.position, wedge.gameObject) : Target(target);
            Engine.PointerOver = ui;
            Input.mousePosition = point;
            // In mouse mode only mousePosition moves, and button 0 stays held from Press.
            if (_touch) SetTouch(point, TouchPhase.Moved);
            if (ui && ui.GetComponent<EventTrigger>() is { } trigger && trigger) trigger.OnDrag(Pointer(point));
            _dragged = true;
            Frames(1);
            if (_touch) SetTouch(point, TouchPhase.Stationary);
        }

        private void Release()
        {
            // After a drag, the UI object the pointer is released over gets its drop triggers, as in Unity.
            var over = Engine.PointerOver;
            // The drop goes to Engine.PointerOver, which the last Press or Drag set, at the
            // current mouse position.
            if (_dragged && over && over.GetComponent<EventTrigger>() is { } trigger && trigger) trigger.OnDrop(Pointer(Input.mousePosition));
            _dragged = false;
            // Mouse release takes one frame and leaves the touch fields alone.
            if (!_touch)
            {
                Input.SetMouseButton(0, false);
                Frames(1);
                return;
            }
            // The touch shows as Ended for one frame, then it is gone.
            if (_touching)
            {
                SetTouch(_touchPosition, TouchPhase.Ended);
                Frames(1);
            }
            _touching = false;
            // A touch release runs two frames when a touch was down (Ended, then none) and one
            // frame otherwise.
            Input.touches = Array.Empty<Touch>();
            Engine.PointerOver = null;
            Frames(1);
        }

        private void SetTouch(Vector2 point, TouchPhase phase)
        {
            // A delta exists only for Moved after an earlier touch. For example, moving from (100,
            // 100) to (130, 90) gives (30, -10).
            var delta = phase == TouchPhase.Moved && _touching ? point - _touchPosition : Vector2.zero;
            _touching = true;
            _touchPosition = point;
            // This replaces the whole touch list with touch 0 alone.
            Input.touches = new[] { new Touch { fingerId = 0, position = point, deltaPosition = delta, deltaTime = Engine.FrameTime, phase = phase } };
        }

        /// <summary>Two touches about the screen's centre move d pixels further apart over one frame.</summary>
        private void Pinch(float d)
        {
            if (!_touch) throw new ArgumentException("pinch needs --touch");
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // The fingers end 200 + d apart, each having moved d/2 outward. For d = 40 on a
            // 1920×1080 screen they sit at (840, 540) and (1080, 540), with deltas of (-20, 0) and
            // (20, 0), so the gap grew from 200 to 240.
            var half = new Vector2(100 + d / 2, 0);
            var step = new Vector2(d / 2, 0);
            // The current touches are saved so that a touch held by an earlier press comes back
            // afterwards.
            var before = Input.touches;
            Input.touches = new[]
            {
                new Touch { fingerId = 0, position = centre - half, deltaPosition = -step, deltaTime = Engine.FrameTime, phase = TouchPhase.Moved },
                new Touch { fingerId = 1, position = centre + half, deltaPosition = step, deltaTime = Engine.FrameTime, phase = TouchPhase.Moved },
            };
            Frames(1);
            // A frame with the touches put back, so the next press counts as a new touch.
            Input.touches = before;
            Frames(1);
        }
    }
}

/*
 * Runs the game from the console. Main registers a log printer, fills the StoreStandIn price list,
 * creates the ApplicationMgr object and runs one frame, then reads commands line by line until
 * input ends or Engine.QuitRequested is set. Each command drives the game through the event
 * system, the manager singletons, or the shared Input.pressedKey and Input.mousePosition fields.
 * Most commands then advance the game with Engine.RunFrames and print the screen with Show. Show
 * and the matching in Click and Swipe all use Path, which joins an object's name to those of its
 * parents up to its root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.UI;

namespace Example
{
    /// <summary>
    /// Plays the Unity player's part on the console: creates the title scene's object, runs frames,
    /// passes typed commands to the game and prints the log and what the screen shows. The news,
    /// leo and pm commands make the calls that the scene's visual-scripting graphs made.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Every RunFrames step advances the game by this amount. wait turns seconds into frames
        /// with it, so "wait 2" runs 2 / (1/30) = 60 frames.
        /// </summary>
        private const float FRAME = 1f / 30f;

        public static void Main(string[] args)
        {
            // Each engine log line is printed indented after "log:", which keeps it apart from the
            // screen dump that Show prints.
            Engine.LogHandler = line => Console.WriteLine("  log: " + line);
            // The store's catalogue; a purchase still answers unpaid.
            StoreStandIn.Prices["redplanet_pack_10"] = "$0.99";
            StoreStandIn.Prices["redplanet_pack_30"] = "$2.99";
            StoreStandIn.Prices["redplanet_pack_80"] = "$6.99";
            // Adding ApplicationMgr starts the game from the title scene's object. One frame runs
            // so that its startup has happened before the first screen is printed.
            new GameObject("ApplicationMgr").AddComponent<ApplicationMgr>();
            Engine.RunFrames(1, FRAME);
            Show();
            Console.WriteLine("commands: show | click <button> [n] | wait <seconds> | earth <region> [block or city] | swipe <object> <dx> [dy] | back | pause | resume | quit");
            Console.WriteLine("graphs' part: news big <id> [tutorial step] [reaction code] | news small <id> | news ticker <id> | leo appear|goto <city> | leo hide | pm <PM_ member without PM_> [values] | bubble <city> <tokens>");
            string line;
            // The loop stops at the end of input or once Engine.QuitRequested is true. Engine.Quit
            // then runs once, after the loop.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // The line splits into at most two pieces, the command word and the rest kept
                // whole. A button name with spaces therefore survives: "click Dialog/Ok Button"
                // gives words = ["click", "Dialog/Ok Button"].
                string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                string arg = words.Length > 1 ? words[1] : string.Empty;
                // parts splits the rest again, for commands that take several values. An empty
                // rest gives an empty array.
                string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // These four commands dereference WorldManager.Instance, so they are refused while
                // it is null instead of failing.
                if ((words[0] == "news" || words[0] == "leo" || words[0] == "pm" || words[0] == "bubble") && WorldManager.Instance == null)
                {
                    Console.WriteLine("not in a scenario");
                    continue;
                }
                switch (words[0])
                {
                    case "show":
                        Show();
                        break;
                    case "click":
                        int n = 1;
                        // A trailing number counts as the match index only when at least two words
                        // follow click. "click OK 2" presses the second "OK", while "click 2"
                        // looks for a button named "2". A failed TryParse sets n to 0, which is
                        // why n is only used when nth is true.
                        bool nth = parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out n);
                        Click(nth ? arg.Substring(0, arg.LastIndexOf(' ')) : arg, nth ? n : 1);
                        // Two frames let the click's handlers and whatever they start take effect
                        // before the screen is printed.
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "wait":
                        float seconds;
                        // A missing or unreadable value leaves seconds at 0, and Math.Max below
                        // still runs one frame.
                        float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
                        // Frames keep pace with the clock, as in the player: the HUD news list spaces its changes by it.
                        DateTime start = DateTime.Now;
                        for (int frame = 1; frame <= Math.Max(1, (int)(seconds / FRAME)); frame++)
                        {
                            Engine.RunFrames(1, FRAME);
                            // Each frame sleeps until start + frame × FRAME, so "wait 1" lasts
                            // about one real second. A frame that runs late skips the sleep and
                            // the next ones catch up.
                            TimeSpan ahead = start.AddSeconds(frame * FRAME) - DateTime.Now;
                            if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
                        }
                        Show();
                        break;
                    case "earth":
                        int regionId, target = 0;
                        int.TryParse(parts.Length > 0 ? parts[0] : arg, out regionId);
                        // A second value is a block id or a city id. Without it target stays 0,
                        // meaning the region's block that faces the camera most.
                        if (parts.Length > 1) int.TryParse(parts[1], out target);
                        ClickEarth(regionId, target);
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "swipe":
                        // dy defaults to 0, so "swipe List -300" is a horizontal drag.
                        Swipe(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f);
                        Show();
                        break;
                    case "news":
                        News(parts);
                        Engine.RunFrames(2, FRAME);
                        break;
                    case "leo":
                        // appear looks up a source node by the given number and makes it Leo's
                        // appear region. goto sends Leo to the given number, and any other word
                        // hides him.
                        if (parts[0] == "appear") WorldManager.Instance.SetLeoAppearRegion(WorldManager.Instance.GetSourceNode(int.Parse(parts[1])));
                        else if (parts[0] == "goto") CharacterManager.Instance.SelectLeoGoto(int.Parse(parts[1]));
                        else CharacterManager.Instance.HideLeo();
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "bubble":
                        WorldManager.Instance.ManuallyCreateBubble(int.Parse(parts[0]), int.Parse(parts[1]));
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "pm":
                        Pm(parts);
                        break;
                    case "back":
                        // Escape is placed where the next frames read key presses, as a back-key
                        // press.
                        Input.pressedKey = KeyCode.Escape;
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "pause":
                    case "resume":
                        // pause and resume share one case, and the command word picks the flag.
                        Engine.Pause(words[0] == "pause");
                        Engine.RunFrames(1, FRAME);
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            Console.WriteLine("quit");
            Engine.Quit();
        }

        /// <summary>
        /// Clicks the n-th (from 1) active, interactable button whose object name or path ends with
        /// the name, through the event system as a touch does.
        /// </summary>
        private static void Click(string name, int n)
        {
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                // Matching is on the full path from the root, ignoring case, so "ok" matches
                // "Canvas/Dialog/OK". Because of short-circuiting, --n runs only for active,
                // interactable matches, which are counted in FindObjectsOfType's order.
                if (button.gameObject.activeInHierarchy && button.interactable && Path(button.transform).EndsWith(name, StringComparison.OrdinalIgnoreCase) && --n == 0)
                {
                    // Sending pointerClickHandler to the button's object runs its click the way a
                    // tap through the event system does.
                    ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    return;
                }
            }
            Console.WriteLine("no button " + name);
        }

        /// <summary>
        /// Drags the shown object whose path ends with the name by dx, dy over five frames:
        /// begin-drag, drag, end-drag, as a finger does, then prints where a scroll view's content
        /// has settled.
        /// </summary>
        private static void Swipe(string name, float dx, float dy)
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (!Path(t).EndsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                PointerEventData data = new PointerEventData(EventSystem.current);
                // The whole distance is split over five drag events. For "swipe List -300", each
                // delta is (-60, 0).
                data.delta = new Vector2(dx / 5f, dy / 5f);
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.beginDragHandler);
                for (int i = 0; i < 5; i++)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.dragHandler);
                    Engine.RunFrames(1, FRAME);
                }
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.endDragHandler);
                // Thirty more frames (one second at FRAME) let a scroll view's motion settle
                // before its content position is read.
                Engine.RunFrames(30, FRAME);
                ScrollRect scroll = t.GetComponent<ScrollRect>();
                if (scroll != null) Console.WriteLine("content at " + scroll.content.anchoredPosition);
                return;
            }
            Console.WriteLine("no object " + name);
        }

        /// <summary>
        /// Queues a NewsHintStatic item as the graphs did: a big news (MUST_SHOW, with its tutorial
        /// step and world-reaction code), a small news or a ticker line.
        /// </summary>
        private static void News(string[] args)
        {
            NewsManager news = NewsManager.Instance;
            // args[0] is the kind and args[1] the id for every kind. Any kind other than small or
            // ticker is queued as a big news.
            int id = int.Parse(args[1]);
            if (args[0] == "small")
            {
                news.SmallNewsList.Add(new NewsSmall { ID = id, mustHave = true, lastTime = 5 });
            }
            else if (args[0] == "ticker")
            {
                news.ScrollNewsList.Add(new NewsScrolling { ID = id });
            }
            else
            {
                // The tutorial step is parsed by enum name, ignoring case, and defaults to NONE.
                // The reaction code stays a string and defaults to "0".
                news.PanelNewsList.Add(new NewsPopup { ID = id, priorityType = SequencePriorityType.MUST_SHOW, lastTime = 10,
                    tutorialType = args.Length > 2 ? (TutorialType)Enum.Parse(typeof(TutorialType), args[2], true) : TutorialType.NONE,
                    affectWorldType = args.Length > 3 ? args[3] : "0" });
            }
        }

        /// <summary>
        /// Sets the world's PM_ field, or calls its PM_ method with the values, as a graph does, and
        /// prints what a call returns.
        /// </summary>
        private static void Pm(string[] args)
        {
            WorldManager world = WorldManager.Instance;
            // A public field named PM_<name> is tried first and gets args[1], converted to the
            // field's type. A method is searched only when no such field exists.
            FieldInfo field = world.GetType().GetField("PM_" + args[0]);
            if (field != null)
            {
                field.SetValue(world, Convert.ChangeType(args[1], field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
            foreach (MethodInfo method in world.GetType().GetMethods())
            {
                ParameterInfo[] parameters = method.GetParameters();
                // Only members with the PM_ name and exactly as many parameters as values given
                // are tried, in GetMethods order. The first one whose values all fit is invoked.
                if (method.Name != "PM_" + args[0] || parameters.Length != args.Length - 1)
                {
                    continue;
                }
                object[] values = new object[parameters.Length];
                bool fits = true;
                for (int i = 0; i < values.Length && fits; i++)
                {
                    // An enum takes a value's name; numbers go to the overload whose parameters are numbers.
                    Type type = parameters[i].ParameterType;
                    double number;
                    bool isNumber = double.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                    // A number fits numeric, bool and non-primitive parameters. A word fits enum,
                    // bool and non-primitive parameters but no numeric one, so "pm X Alpha" skips
                    // an overload that takes an int.
                    fits = type.IsEnum ? !isNumber : isNumber || type == typeof(bool) || !type.IsPrimitive;
                    if (fits) values[i] = type.IsEnum ? Enum.Parse(type, args[i + 1]) : Convert.ChangeType(args[i + 1], type, CultureInfo.InvariantCulture);
                }
                if (!fits)
                {
                    continue;
                }
                object result = method.Invoke(world, values);
                // A void method prints "done"; any other prints its result after "=".
                Console.WriteLine("PM_" + args[0] + (method.ReturnType == typeof(void) ? " done" : " = " + result));
                return;
            }
            Console.WriteLine("no member PM_" + args[0]);
        }

        /// <summary>
        /// Touches the globe on the region's land block that faces the camera most, or on the given
        /// block or city's block, turning the globe first when that block is on the far side or a
        /// nearer block covers it, as a player drags it into view.
        /// </summary>
        public static void ClickEarth(int regionId, int target = 0)
        {
            WorldManager world = WorldManager.Instance;
            Region region;
            if (world == null || !world.GetRegionDictionary().TryGetValue(regionId, out region))
            {
                Console.WriteLine("no region " + regionId);
                return;
            }
            Camera camera = CameraControl.Instance.targetCamera;
            Vector3 center = world.m_planetEarth.position;
            // The angle is measured between centre→object and centre→camera, so 0° faces the
            // camera straight on.
            Func<GameObject, float> angle = g => Vector3.Angle(g.transform.position - center, camera.transform.position - center);
            GameObject block = null;
            // A target that is a key of the block dictionary is used as a block id. Any other
            // positive target is looked up as a city, and the city's BelongBlock becomes the aim.
            SourceNode city = target > 0 && !world.GetBlockDictionary().ContainsKey(target) ? world.GetSourceNode(target) : null;
            int aim = city != null ? city.BelongBlock : target;
            // The loop stops at the block whose id equals aim. Until then it keeps the candidate
            // with the smallest angle, so when nothing matches, the block facing the camera most
            // is chosen.
            foreach (GameObject candidate in region.regionMeshList)
            {
                if (candidate.GetComponent<Block>().blockId == aim)
                {
                    block = candidate;
                    break;
                }
                if (block == null || angle(candidate) < angle(block))
                {
                    block = candidate;
                }
            }
            RaycastHit hit;
            int layer = 1 << LayerMask.NameToLayer("MapRegion");
            // The globe turns when the block is more than 60° off-centre, or when a specific block
            // was asked for and a MapRegion ray through its screen point misses it or hits another
            // block first. If SetCameraLookEarthPosition returns false, the camera does not move
            // and no frames run.
            if ((angle(block) > 60f
                || aim > 0 && (!Physics.Raycast(camera.ScreenPointToRay(camera.WorldToScreenPoint(block.transform.position)), out hit, Mathf.Infinity, layer) || hit.collider.gameObject != block))
                && CameraControl.Instance.SetCameraLookEarthPosition(block.transform.position, camera.fieldOfView))
            {
                // Enough frames run for the move to finish: with moveTime 0.5, (int)(0.5 / (1/30))
                // + 2 = 17 frames.
                Engine.RunFrames((int)(CameraControl.Instance.moveTime / FRAME) + 2, FRAME);
            }
            // The press point goes into Input.mousePosition so that code reading the mouse sees
            // the touch there. The ray then finds the collider under it for pointerPressRaycast.
            Input.mousePosition = camera.WorldToScreenPoint(block.transform.position);
            Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layer);
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            data.pointerPressRaycast = new RaycastResult { gameObject = hit.collider.gameObject };
            GameObject earth = world.m_planetEarth.gameObject;
            // Down, up and click reach the Earth object in the order a touch produces them.
            ExecuteEvents.Execute(earth, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(earth, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(earth, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Prints the address the game opened, then every shown text and button, grouped by their
        /// top object (the panel).
        /// </summary>
        private static void Show()
        {
            if (Engine.LastOpenedUrl != null)
            {
                // A device opens the address that the game asks for (mail, store).
                Console.WriteLine("opened " + Engine.LastOpenedUrl);
                // Clearing the address means each one is printed only once.
                Engine.LastOpenedUrl = null;
            }
            // Panels are keyed by root object name and printed sorted by that name.
            SortedDictionary<string, StringBuilder> screens = new SortedDictionary<string, StringBuilder>();
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
                {
                    // Line breaks become " / " so that each text takes a single output line.
                    Line(screens, text.transform).Append("    " + text.gameObject.name + ": " + text.text.Replace("\n", " / ") + "\n");
                }
            }
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.gameObject.activeInHierarchy)
                {
                    // A button is shown by its path without the root name. For "Canvas/Menu/Start"
                    // that is "Menu/Start"; for a root button, IndexOf gives -1 and the whole name
                    // is kept. "(off)" marks buttons that click skips.
                    Line(screens, button.transform).Append("    [" + Path(button.transform).Substring(Path(button.transform).IndexOf('/') + 1) + "]" + (button.interactable ? string.Empty : " (off)") + "\n");
                }
            }
            Console.WriteLine("screen:" + (screens.Count == 0 ? " (no panel shown)" : string.Empty));
            foreach (KeyValuePair<string, StringBuilder> screen in screens)
            {
                Console.Write("  " + screen.Key + "\n" + screen.Value);
            }
        }

        /// <summary>
        /// Climbs to the root and returns that root's builder, creating it on first use, so texts
        /// and buttons of one panel print together.
        /// </summary>
        private static StringBuilder Line(SortedDictionary<string, StringBuilder> screens, Transform t)
        {
            while (t.parent != null)
            {
                t = t.parent;
            }
            string panel = t.name;
            if (!screens.ContainsKey(panel))
            {
                screens[panel] = new StringBuilder();
            }
            return screens[panel];
        }

        /// <summary>
        /// Builds "Root/.../Name" by prepending each parent's name. Click and Swipe match the end
        /// of this string, and Show prints it.
        /// </summary>
        private static string Path(Transform t)
        {
            string path = t.name;
            while (t.parent != null)
            {
                t = t.parent;
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}

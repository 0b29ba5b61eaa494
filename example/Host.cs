using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;

namespace Example
{
    /// <summary>
    /// Plays the Unity player's part on the console: creates the title scene's object, runs frames,
    /// passes typed commands to the game and prints the log and what the screen shows.
    /// </summary>
    public static class Host
    {
        private const float FRAME = 1f / 30f;

        public static void Main(string[] args)
        {
            Engine.LogHandler = line => Console.WriteLine("  log: " + line);
            // The store's catalogue; a purchase still answers unpaid.
            StoreStandIn.Prices["redplanet_pack_10"] = "$0.99";
            StoreStandIn.Prices["redplanet_pack_30"] = "$2.99";
            StoreStandIn.Prices["redplanet_pack_80"] = "$6.99";
            new GameObject("ApplicationMgr").AddComponent<ApplicationMgr>();
            Engine.RunFrames(1, FRAME);
            Show();
            Console.WriteLine("commands: show | click <button> | wait <seconds> | earth <region> | back | pause | resume | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                string arg = words.Length > 1 ? words[1] : string.Empty;
                switch (words[0])
                {
                    case "show":
                        Show();
                        break;
                    case "click":
                        Click(arg);
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "wait":
                        float seconds;
                        float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
                        Engine.RunFrames(Math.Max(1, (int)(seconds / FRAME)), FRAME);
                        Show();
                        break;
                    case "earth":
                        int regionId;
                        int.TryParse(arg, out regionId);
                        ClickEarth(regionId);
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "back":
                        Input.pressedKey = KeyCode.Escape;
                        Engine.RunFrames(2, FRAME);
                        Show();
                        break;
                    case "pause":
                    case "resume":
                        Engine.Pause(words[0] == "pause");
                        Engine.RunFrames(1, FRAME);
                        break;
                    case "quit":
                        Engine.Quit();
                        return;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            Engine.Quit();
        }

        /// <summary>
        /// Clicks the first active, interactable button whose object name or path ends with the name.
        /// </summary>
        private static void Click(string name)
        {
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.gameObject.activeInHierarchy && button.interactable && Path(button.transform).EndsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    button.onClick.Invoke();
                    return;
                }
            }
            Console.WriteLine("no button " + name);
        }

        /// <summary>
        /// Touches the globe on the region's land block that faces the camera most, turning the
        /// globe first when that block is on the far side, as a player drags it into view.
        /// </summary>
        public static void ClickEarth(int regionId)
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
            GameObject block = null;
            foreach (GameObject candidate in region.regionMeshList)
            {
                if (block == null || Vector3.Angle(candidate.transform.position - center, camera.transform.position - center) < Vector3.Angle(block.transform.position - center, camera.transform.position - center))
                {
                    block = candidate;
                }
            }
            if (Vector3.Angle(block.transform.position - center, camera.transform.position - center) > 60f
                && CameraControl.Instance.SetCameraLookEarthPosition(block.transform.position, camera.fieldOfView))
            {
                Engine.RunFrames((int)(CameraControl.Instance.moveTime / FRAME) + 2, FRAME);
            }
            Input.mousePosition = camera.WorldToScreenPoint(block.transform.position);
            RaycastHit hit;
            Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("MapRegion"));
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            data.pointerPressRaycast = new RaycastResult { gameObject = hit.collider.gameObject };
            Earth earth = world.m_planetEarth.GetComponent<Earth>();
            earth.OnPointerDown(data);
            earth.OnPointerUp(data);
            earth.OnPointerClick(data);
        }

        /// <summary>
        /// Prints every shown text and button, grouped by their top object (the panel).
        /// </summary>
        private static void Show()
        {
            SortedDictionary<string, StringBuilder> screens = new SortedDictionary<string, StringBuilder>();
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
                {
                    Line(screens, text.transform).Append("    " + text.gameObject.name + ": " + text.text.Replace("\n", " / ") + "\n");
                }
            }
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.gameObject.activeInHierarchy)
                {
                    Line(screens, button.transform).Append("    [" + Path(button.transform).Substring(Path(button.transform).IndexOf('/') + 1) + "]" + (button.interactable ? string.Empty : " (off)") + "\n");
                }
            }
            Console.WriteLine("screen:" + (screens.Count == 0 ? " (no panel shown)" : string.Empty));
            foreach (KeyValuePair<string, StringBuilder> screen in screens)
            {
                Console.Write("  " + screen.Key + "\n" + screen.Value);
            }
        }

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

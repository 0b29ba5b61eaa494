using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// What UIManager and UIGeneralManager share: a panel is created from its prefab
    /// (Resources "UI/" + its UIPanelType name, e.g. "UI/Start_Menu") on its first show, as a
    /// root object with the manager's UICamera on its Canvas, and the same instance is shown and
    /// hidden until DestroyPanel.
    /// </summary>
    public abstract class UIManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Resources folder of the panel prefabs.
        /// </summary>
        public const string PANEL_FOLDER = "UI/";

        private readonly Dictionary<UIPanelType, UIPanelBase> _panels = new Dictionary<UIPanelType, UIPanelBase>();
        private Camera _uiCamera;
        private int _frontSortingOrder;

        /// <summary>
        /// The camera the panels' canvases render with.
        /// </summary>
        public Camera UICamera
        {
            get { return _uiCamera; }
        }

        /// <summary>
        /// Creates the UI camera as a child object with this name.
        /// </summary>
        protected void CreateUICamera(string cameraName)
        {
            GameObject cameraObj = new GameObject(cameraName);
            cameraObj.transform.SetParent(transform, false);
            _uiCamera = cameraObj.AddComponent<Camera>();
        }

        /// <summary>
        /// Shows a panel (creating it on first use) and runs its OnShowPanel, even when it is
        /// already shown; or hides a shown panel and runs its OnHidePanel. bringToFront puts the
        /// panel's Canvas above every panel shown before. Returns the panel, null when it has no
        /// prefab.
        /// </summary>
        public UIPanelBase ShowPanel(UIPanelType panelType, bool show = true, bool bringToFront = false)
        {
            UIManagerBase owner = GetOwner(panelType);
            if (owner != this)
            {
                return owner.ShowPanel(panelType, show, bringToFront);
            }
            UIPanelBase panel = GetPanel(panelType);
            if (!show)
            {
                if (panel != null && panel.gameObject.activeSelf)
                {
                    // Hidden before OnHidePanel, so a hide or destroy asked from inside it finds
                    // the panel already hidden.
                    panel.gameObject.SetActive(false);
                    panel.OnHidePanel();
                    if (panel.IsPanelDestroyOnHide())
                    {
                        DestroyPanel(panelType);
                    }
                }
                return panel;
            }
            if (panel == null)
            {
                GameObject prefab = LoadPrefab(panelType);
                if (prefab == null)
                {
                    Debug.LogError("No panel prefab for " + panelType);
                    return null;
                }
                panel = CreatePanel(prefab);
                _panels[panelType] = panel;
                panel.OnCreate(panelType);
            }
            panel.gameObject.SetActive(true);
            if (bringToFront)
            {
                BringToFront(panel);
            }
            panel.OnShowPanel();
            return panel;
        }

        /// <summary>
        /// The panel of that type, shown or hidden; null until it is first shown.
        /// </summary>
        public UIPanelBase GetPanel(UIPanelType panelType)
        {
            UIManagerBase owner = GetOwner(panelType);
            if (owner != this)
            {
                return owner.GetPanel(panelType);
            }
            UIPanelBase panel;
            _panels.TryGetValue(panelType, out panel);
            return panel;
        }

        /// <summary>
        /// Hides the panel if shown, runs its OnDestroyPanel and destroys it; the next show
        /// creates a new one.
        /// </summary>
        public void DestroyPanel(UIPanelType panelType)
        {
            UIManagerBase owner = GetOwner(panelType);
            if (owner != this)
            {
                owner.DestroyPanel(panelType);
                return;
            }
            UIPanelBase panel;
            if (!_panels.TryGetValue(panelType, out panel))
            {
                return;
            }
            _panels.Remove(panelType);
            if (panel == null)
            {
                return;
            }
            if (panel.gameObject.activeSelf)
            {
                panel.gameObject.SetActive(false);
                panel.OnHidePanel();
            }
            panel.OnDestroyPanel();
            Destroy(panel.gameObject);
        }

        /// <summary>
        /// Hides every shown panel of this manager but the one of the type kept.
        /// </summary>
        protected void HideAllPanels(UIPanelType keep)
        {
            foreach (UIPanelType panelType in new List<UIPanelType>(_panels.Keys))
            {
                UIPanelBase panel;
                if (panelType != keep && _panels.TryGetValue(panelType, out panel) && panel != null && panel.gameObject.activeSelf)
                {
                    ShowPanel(panelType, false);
                }
            }
        }

        /// <summary>
        /// True while a shown panel of this manager stops game time.
        /// </summary>
        internal bool IsStoppingTime()
        {
            foreach (UIPanelBase panel in _panels.Values)
            {
                if (panel != null && panel.gameObject.activeSelf && panel.GetTimeType() == UITimeType.StopGame)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when this manager holds a panel of that type.
        /// </summary>
        internal bool HasPanel(UIPanelType panelType)
        {
            return _panels.ContainsKey(panelType);
        }

        /// <summary>
        /// Instantiates a panel prefab as a root object named as the prefab, with this manager's
        /// camera on its Canvas.
        /// </summary>
        internal UIPanelBase CreatePanel(GameObject prefab)
        {
            GameObject panelObj = Instantiate(prefab);
            panelObj.name = prefab.name;
            OnPanelObjectCreated(panelObj);
            Canvas canvas = panelObj.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = _uiCamera;
            }
            return panelObj.GetComponent<UIPanelBase>();
        }

        internal void BringToFront(UIPanelBase panel)
        {
            Canvas canvas = panel.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = ++_frontSortingOrder;
            }
        }

        /// <summary>
        /// The manager that handles panels of that type; this one unless overridden.
        /// </summary>
        protected virtual UIManagerBase GetOwner(UIPanelType panelType)
        {
            return this;
        }

        protected virtual GameObject LoadPrefab(UIPanelType panelType)
        {
            return Resources.Load<GameObject>(PANEL_FOLDER + panelType);
        }

        /// <summary>
        /// Lets a manager keep its panels across scene loads.
        /// </summary>
        protected virtual void OnPanelObjectCreated(GameObject panelObj)
        {
        }
    }
}

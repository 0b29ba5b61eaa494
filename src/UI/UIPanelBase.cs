using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Base of every panel. A panel is a prefab with its own Canvas that UIManager or
    /// UIGeneralManager creates on its first show and keeps until DestroyPanel; the managers call
    /// OnShowPanel and OnHidePanel as they show and hide it.
    /// </summary>
    public class UIPanelBase : MonoBehaviour
    {
        private UIPanelType _panelType;

        /// <summary>
        /// The type the panel was created for by its manager.
        /// </summary>
        public virtual UIPanelType GetPanelType()
        {
            return _panelType;
        }

        /// <summary>
        /// What the panel does to game time while shown; Normal changes nothing.
        /// </summary>
        public virtual UITimeType GetTimeType()
        {
            return UITimeType.Normal;
        }

        /// <summary>
        /// Runs once, right after the panel is created.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public virtual void OnShowPanel()
        {
        }

        public virtual void OnHidePanel()
        {
        }

        /// <summary>
        /// True when the manager should destroy the panel each time it is hidden.
        /// </summary>
        public virtual bool IsPanelDestroyOnHide()
        {
            return false;
        }

        /// <summary>
        /// Runs just before the manager destroys the panel.
        /// </summary>
        public virtual void OnDestroyPanel()
        {
        }

        /// <summary>
        /// Called by the manager once the panel is instantiated: records its type, connects its
        /// buttons and runs Initialize.
        /// </summary>
        internal void OnCreate(UIPanelType panelType)
        {
            _panelType = panelType;
            OnCreate();
        }

        /// <summary>
        /// Connects the buttons and runs Initialize, for a panel that has no UIPanelType (the
        /// message box).
        /// </summary>
        internal void OnCreate()
        {
            BindButtons();
            Initialize();
        }

        /// <summary>
        /// Stands for the onClick bindings a scene holds: each Button below the panel calls the
        /// panel's public handler named after the button object. "Start" calls OnClickStart();
        /// "Scenario_2" calls OnClickScenario(2), the part after the last '_' read as the
        /// handler's one parameter (a number, true/false, an enum name or text). Buttons without
        /// such a handler are left alone.
        /// </summary>
        private void BindButtons()
        {
            foreach (Button button in GetComponentsInChildren<Button>(true))
            {
                string buttonName = button.gameObject.name;
                object[] args = null;
                MethodInfo handler = GetType().GetMethod("OnClick" + buttonName, Type.EmptyTypes);
                int split = buttonName.LastIndexOf('_');
                if (handler == null && split > 0)
                {
                    string raw = buttonName.Substring(split + 1);
                    foreach (MethodInfo method in GetType().GetMethods())
                    {
                        ParameterInfo[] parameters = method.GetParameters();
                        if (method.Name == "OnClick" + buttonName.Substring(0, split) && parameters.Length == 1)
                        {
                            Type type = parameters[0].ParameterType;
                            handler = method;
                            args = new object[] { type.IsEnum ? Enum.Parse(type, raw) : Convert.ChangeType(raw, type, CultureInfo.InvariantCulture) };
                            break;
                        }
                    }
                }
                if (handler != null)
                {
                    button.onClick.AddListener(() => handler.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null));
                }
            }
        }
    }
}

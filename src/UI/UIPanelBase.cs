using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Assets.Script.Manager;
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
        /// The onClick bindings of buttons whose object name is not their handler's, as the
        /// inspector holds them: "Path/Below/Panel=Name", Name read as a button name is ("Ok"
        /// calls OnClickOk(), "Tab_2" OnClickTab(2), an empty Name OnClick()).
        /// </summary>
        [SerializeField]
        private List<string> _buttonHandlers;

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
        /// Applies the panel's time type to the game clock as it shows; as it hides, a panel that
        /// stopped the game lets it run again unless another shown panel stops it or it has ended.
        /// </summary>
        protected void ApplyTimeType(bool shown)
        {
            UITimeType timeType = GetTimeType();
            if (!shown)
            {
                if (timeType == UITimeType.StopGame && TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END
                    && !UIManager.Instance.NeedStopTime())
                {
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
                }
            }
            else if (timeType == UITimeType.StopGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
            }
            else if (timeType == UITimeType.StartGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
            }
            else if (timeType == UITimeType.EndGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
            }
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
        /// handler's one parameter (a number, true/false, an enum name or text). A button the
        /// panel has no handler for calls the one of the nearest component above it that has one
        /// (a page of the panel); buttons listed in _buttonHandlers call the handler named there;
        /// the others are left alone.
        /// </summary>
        private void BindButtons()
        {
            foreach (Button button in GetComponentsInChildren<Button>(true))
            {
                BindButton(button, button.gameObject.name);
            }
            if (_buttonHandlers != null)
            {
                foreach (string binding in _buttonHandlers)
                {
                    int split = binding.IndexOf('=');
                    BindButton(transform.Find(binding.Substring(0, split)).GetComponent<Button>(), binding.Substring(split + 1));
                }
            }
        }

        private void BindButton(Button button, string buttonName)
        {
            if (BindHandler(this, button, buttonName))
            {
                return;
            }
            for (Transform t = button.transform; t != null && t != transform; t = t.parent)
            {
                foreach (MonoBehaviour target in t.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (BindHandler(target, button, buttonName))
                    {
                        return;
                    }
                }
            }
        }

        private static bool BindHandler(MonoBehaviour target, Button button, string buttonName)
        {
            object[] args = null;
            MethodInfo handler = target.GetType().GetMethod("OnClick" + buttonName, Type.EmptyTypes);
            int split = buttonName.LastIndexOf('_');
            if (handler == null && split > 0)
            {
                string raw = buttonName.Substring(split + 1);
                foreach (MethodInfo method in target.GetType().GetMethods())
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
                button.onClick.AddListener(() => handler.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null));
            }
            return handler != null;
        }
    }
}

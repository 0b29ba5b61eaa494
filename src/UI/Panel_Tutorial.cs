/*
 * Tutorial popup panel with six alternative layouts; SetLayout shows at most one of them and
 * writes the given text into it. The properties look up their child objects by path on every
 * access, so they follow the current hierarchy but pay a lookup each time. Its time type is Keep,
 * so the show and hide hooks leave the game state unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Manager;
using Assets.Script.Localization;
using Assets.Script.Data;
using Assets.Script.Cameras;
using Assets.Script.Utilities;
using UnityEngine.SceneManagement;

namespace Assets.Script.UI
{
    public class Panel_Tutorial : UIPanelBase
    {
        public List<Sprite> hintSprites;

        public GameObject Layout1;
        public GameObject Layout2;
        public GameObject Layout3;
        public GameObject Layout4;
        public GameObject Layout5;
        public GameObject Layout6;
        
        /// <summary>
        /// Each of these properties calls GetComponent on every read and casts the result; none of
        /// them caches it.
        /// </summary>
        public RectTransform layout1 { get { return (RectTransform)Layout1.GetComponent<RectTransform>(); } }
        public RectTransform layout2 { get { return (RectTransform)Layout2.GetComponent<RectTransform>(); } }
        public RectTransform layout3 { get { return (RectTransform)Layout3.GetComponent<RectTransform>(); } }
        public RectTransform layout4 { get { return (RectTransform)Layout4.GetComponent<RectTransform>(); } }
        public RectTransform layout5 { get { return (RectTransform)Layout5.GetComponent<RectTransform>(); } }
        public RectTransform layout6 { get { return (RectTransform)Layout6.GetComponent<RectTransform>(); } }

        /// <summary>
        /// Children are found by fixed names under their layout, such as "ButtonOK", "HintImage"
        /// and "TextContent", so renaming a child in the hierarchy breaks the matching property.
        /// </summary>
        public Button btnOK1 { get { return (Button)layout1.Find("ButtonOK").GetComponent<Button>(); } }
        public Button btnOK2 { get { return (Button)layout2.Find("ButtonOK").GetComponent<Button>(); } }
        public Button btnOK3 { get { return (Button)layout3.Find("ButtonOK").GetComponent<Button>(); } }
        public Button btnOK4 { get { return (Button)layout4.Find("ButtonOK").GetComponent<Button>(); } }
        public Button btnOK5 { get { return (Button)layout5.Find("ButtonOK").GetComponent<Button>(); } }
        public Button btnOK6 { get { return (Button)layout6.Find("ButtonOK").GetComponent<Button>(); } }

        public Image Image4 { get { return (Image)layout4.Find("HintImage").GetComponent<Image>(); } }
        public Image Image5 { get { return (Image)layout5.Find("HintImage").GetComponent<Image>(); } }
        public Image Image6 { get { return (Image)layout6.Find("HintImage").GetComponent<Image>(); } }

        public Text txtContent1 { get { return (Text)layout1.Find("TextContent").GetComponent<Text>(); } }
        public Text txtContent2 { get { return (Text)layout2.Find("TextContent").GetComponent<Text>(); } }
        public Text txtContent3 { get { return (Text)layout3.Find("TextContent").GetComponent<Text>(); } }
        public Text txtContent4 { get { return (Text)layout4.Find("TextContent").GetComponent<Text>(); } }
        public Text txtContent5 { get { return (Text)layout5.Find("TextContent").GetComponent<Text>(); } }
        public Text txtContent6 { get { return (Text)layout6.Find("TextContent").GetComponent<Text>(); } }
        public Text txtTitle6 { get { return (Text)layout6.Find("TextTitle").GetComponent<Text>(); } }
        public Text txtHead6 { get { return (Text)layout6.Find("NewsText").GetComponent<Text>(); } }

        /// <summary>
        /// The path "ButtonOK/Text" reaches the label nested under the first layout's OK button.
        /// </summary>
        public Text txtButtonOK1 { get { return (Text)layout1.Find("ButtonOK/Text").GetComponent<Text>(); } }

        public Image imgBackground { get { return (Image)(transform.Find("backImage").GetComponent<Image>()); } }
        /// <summary>
        /// Resolved from the same backImage child as imgBackground, through InputListener.Get on
        /// each access.
        /// </summary>
        public InputListener listenerBack { get { return InputListener.Get(transform.Find("backImage").gameObject); } }

        public Canvas canvas { get { return (Canvas)gameObject.GetComponent<Canvas>(); } }



        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_Tutorial;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        /// <summary>
        /// Maps the time type to a game state when the panel is shown; since GetTimeType returns
        /// Keep, no case matches and the state stays as it was.
        /// </summary>
        public override void OnShowPanel()
        {
            switch (GetTimeType())
            {
                case UITimeType.StopGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
                    break;

                case UITimeType.StartGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
                    break;

                case UITimeType.EndGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restores GAME_ON only for StopGame panels, matching the pause that OnShowPanel sets;
        /// with Keep nothing happens.
        /// </summary>
        public override void OnHidePanel()
        {
            if (GetTimeType() == UITimeType.StopGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
        }

        /// <summary>
        /// Hides all six layouts before enabling the one for layoutType 1 to 6. Any other value
        /// leaves all six hidden but still writes content into Layout1's text.
        /// </summary>
        public void SetLayout(int layoutType, string content)
        {
            Layout1.SetActive(false);
            Layout2.SetActive(false);
            Layout3.SetActive(false);
            Layout4.SetActive(false);
            Layout5.SetActive(false);
            Layout6.SetActive(false);

            // The text is found through each layout's transform instead of the txtContent
            // properties; both reach the same TextContent child.
            Text currentText;

            switch (layoutType)
            {
                case 1:
                    Layout1.SetActive(true);
                    currentText = Layout1.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                case 2:
                    Layout2.SetActive(true);
                    currentText = Layout2.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                case 3:
                    Layout3.SetActive(true);
                    currentText = Layout3.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                case 4:
                    Layout4.SetActive(true);
                    currentText = Layout4.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                case 5:
                    Layout5.SetActive(true);
                    currentText = Layout5.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                case 6:
                    Layout6.SetActive(true);
                    currentText = Layout6.transform.FindChild("TextContent").GetComponent<Text>();
                    break;

                default:
                    currentText = Layout1.transform.FindChild("TextContent").GetComponent<Text>();
                    break;
            }

            currentText.text = content;
        }

        public void OnClickOk()
        {
        }

        public void OnClickMask()
        {
        }
    }
}

/*
 * Shows a paged tutorial hint popup whose pages are prefabs loaded on demand from Resources and
 * cached by id. On show it opens on the newest unlocked page (WorldManager.maxTutorialLayout), and
 * Next/Previous wrap around positions 1..max, each mapped to a prefab id through
 * WorldManager.tutorialLayoutOrder. Every frame Update hides Previous on the first page and Next
 * on the last, and once the game reaches GAME_END it closes the panel through OnClick. Closing
 * plays the Close trigger and hides the panel one second later, unless UnlockNext is set, in which
 * case a click asks UIManager to show the next hint instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Facebook;
using DataTrack;


namespace Assets.Script.UI
{
    public class Panel_TutorialHint : UIPanelBase
    {
        public Animator hintAnim;
        public string layoutPath;
        public GameObject layoutsLayer;
        public UnityEngine.UI.Button NextButton;
        public UnityEngine.UI.Button PreviousButton;
        /// <summary>
        /// 1-based position among the unlocked pages, kept within 1..maxLayoutCount; position p
        /// shows tutorialLayoutOrder[p - 1].
        /// </summary>
        int currentIndex;
        int maxLayoutCount;
        /// <summary>
        /// Instantiated layouts keyed by prefab id, so each prefab is loaded and instantiated at
        /// most once per panel instance.
        /// </summary>
        Dictionary<int, GameObject> layoutObjDic = new Dictionary<int, GameObject>();

        [HideInInspector]
        public bool UnlockNext;
        /// <summary>
        /// Set when the close animation starts; it keeps the GAME_END branch of Update from calling
        /// OnClick again on later frames.
        /// </summary>
        [HideInInspector]
        public bool isHideAnimPlayed;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_TutorialHint;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        void Update()
        {
            if (!isHideAnimPlayed && TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
            {
                if (UnlockNext)
                {
                    // A pending unlock is counted before closing, so with max 2 the next show
                    // opens on page 3.
                    WorldManager.Instance.maxTutorialLayout += 1;
                    UnlockNext = false;
                }
                // UnlockNext is already false here, so OnClick takes its closing branch.
                OnClick();
            }
            else
            {
                // With a single page, both this test and the one below hide both buttons.
                if(currentIndex == 1 || maxLayoutCount == 1 )
                {
                    PreviousButton.gameObject.SetActive(false);
                }
                else
                {
                    if(!PreviousButton.gameObject.activeSelf)
                    {
                        PreviousButton.gameObject.SetActive(true);
                    }
                }

                if (currentIndex == maxLayoutCount)
                {
                    NextButton.gameObject.SetActive(false);
                }
                else
                {
                    if (!NextButton.gameObject.activeSelf)
                    {
                        NextButton.gameObject.SetActive(true);
                    }
                }
            }
        }

        public override void OnShowPanel()
        {
            SoundManager.PlaySFX("hud_ingame_popup_small");
            
            // Cancels a WaitToHide still pending from an earlier close, so it cannot hide the
            // panel that is being reopened.
            StopAllCoroutines();
            hintAnim.StopPlayback();
            hintAnim.SetTrigger("Play");

            // index of layout rest in WorldManager
            maxLayoutCount = WorldManager.Instance.maxTutorialLayout;
            // Opens on the newest page; with max 3, currentIndex becomes 3 and layout
            // tutorialLayoutOrder[2] is shown.
            currentIndex = maxLayoutCount;

            isHideAnimPlayed = false;

            // maxTutorialLayout must be at least 1 and no larger than tutorialLayoutOrder, or this
            // index is out of range.
            SetLayout(WorldManager.Instance.tutorialLayoutOrder[currentIndex - 1]);
        }

        public override void OnHidePanel()
        {
            if (GetTimeType() == UITimeType.StopGame)
            {
                Assets.Script.Manager.TimeManager.Instance.SetGameState(Assets.Script.Manager.TimeManager.EGameState.GAME_ON);
            }
        }

        public void SetLayout(int index)
        {
            // Every cached layout is hidden first, so only the requested one stays visible.
            foreach (var obj in layoutObjDic.Values)
            {
                obj.SetActive(false);
            }

            if (layoutObjDic.ContainsKey(index))
            {
                layoutObjDic[index].SetActive(true);
            }
            else
            {
                // For index 2 the path is layoutPath followed by "/Panel_TutorialHint_layout2".
                StringBuilder sb = new StringBuilder(layoutPath);
                sb.Append("/Panel_TutorialHint_layout");
                sb.Append(index.ToString());
                GameObject originalGO = Resources.Load(sb.ToString()) as GameObject;
                // A missing prefab only logs; nothing is shown or cached, so the load is tried
                // again on the next request.
                if (originalGO == null)
                {
                    Debug.LogWarningFormat("Can't find the layout prefab: {0}", sb.ToString());
                }
                else
                {
                    GameObject go = GameObject.Instantiate(originalGO) as GameObject;
                    if (go != null)
                    {
                        // Passing false keeps the prefab's local position, rotation and scale
                        // under the layer.
                        go.transform.SetParent(layoutsLayer.transform, false);
                        go.SetActive(true);
                        layoutObjDic.Add(index, go);
                    }
                }
            }
        }

        /// <summary>
        /// backword true steps to the previous page, false to the next one.
        /// </summary>
        public void OnClickNext(bool backword)
        {
            if (!backword)
            {
                currentIndex++;
            }
            else
            {
                currentIndex--;
            }

            // Wraps at both ends: with max 3, Next from 3 gives 4, which becomes 1; Previous from
            // 1 gives 0, which becomes 3.
            if(currentIndex < 1)
            {
                // To last layout
                currentIndex = maxLayoutCount;
            }
            else if(currentIndex > maxLayoutCount)
            {
                // To first layout
                currentIndex = 1;
            }

            SetLayout(WorldManager.Instance.tutorialLayoutOrder[currentIndex - 1]);
            SoundManager.PlaySFX("ui_general_click");
        }

        public void OnClick()
        {
            if (UnlockNext)
            {
                // Consumes the unlock without closing this panel.
                UIManager.Instance.OnFakeShowNextHint();
                UnlockNext = false;
            }
            else
            {
                isHideAnimPlayed = true;
                hintAnim.SetTrigger("Close");
                StartCoroutine(WaitToHide());
            }
        }

        IEnumerator WaitToHide()
        {
            SoundManager.PlaySFX("hud_ingame_popdown_small");

            // The one-second wait gives the Close animation time to play before the panel is
            // hidden.
            yield return new WaitForSeconds(1f);

            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }
    }
}

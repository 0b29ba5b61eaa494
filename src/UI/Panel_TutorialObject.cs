/*
 * Shows a checklist of up to four objective rows, each with a tick image that fades in when its
 * condition is met: tick1 once the disaster button is shown, tick2 from the INFECTION_SPREAD phase
 * on, tick3 on a win at game end, and tick4 once a RUMOR_AWARENESS ability is learnt. Rows appear
 * as SequenceManager flags turn true and slide into fixed y slots through iTween, while a
 * coroutine grows the background. OnShowPanel snaps rows, background and ticks to the state
 * already reached, without animation, and then sets initialize, which Update waits for before
 * polling. At game end without the win tick fading in, the list and its background shift 145 units
 * right.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.UI;
using Assets.Script.Manager;
using DataTrack;

namespace Assets.Script.UI
{
    public class Panel_TutorialObject : UIPanelBase
    {
        public GameObject layout1;
        public GameObject layout2;
        public GameObject layout3;
        public GameObject layout4;
        public RectTransform RectTransBG;
        public UnityEngine.UI.Image tick1;
        public UnityEngine.UI.Image tick2;
        public UnityEngine.UI.Image tick3;
        public UnityEngine.UI.Image tick4;

        /// <summary>
        /// Makes the game-end handling in Update run only once.
        /// </summary>
        bool gameEnd;
        /// <summary>
        /// Row y slots, 32 apart: 64, 32, 0 (layoutY_2 defaults to zero), -32 and -64. With all
        /// four rows shown, they sit at 64, 32, 0 and -32.
        /// </summary>
        float layoutY_0 = 64f;
        float layoutY_1 = 32f;
        float layoutY_2;
        float layoutY_3 = -32f;
        float layoutY_4 = -64f;
        /// <summary>
        /// Scratch colour reused by OnShowPanel and every ChangeColor step; each step reloads it
        /// from its target image first.
        /// </summary>
        Color tickColor;
        /// <summary>
        /// Taken from layout1 in OnShowPanel, so every move keeps layout1's x and z and changes
        /// only y.
        /// </summary>
        Vector3 layoutPosition;
        Vector2 bgSize;
        /// <summary>
        /// Target background height for the expanded list.
        /// </summary>
        float fullBGSize = 126f;
        /// <summary>
        /// False until OnShowPanel has set up the layout, so Update does nothing before the panel
        /// is first shown.
        /// </summary>
        bool initialize;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_TutorialObject;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        void Update()
        {
            if(!initialize)
            {
                return;
            }

            // The activeSelf check makes this run once: rows 2 and 3 are switched on and slide to
            // y 0 and -32 at 100 units per second after 1 s and 1.5 s delays.
            if(SequenceManager.Instance.IsDisasterButtonShow && !layout2.activeSelf)
            {
                layout2.SetActive(true);
                layout3.SetActive(true);

                StartCoroutine(ChangeBgSize());
                
                // y is set right before each MoveTo because Hash boxes the Vector3 value when it
                // is called, so later changes do not affect earlier moves.
                layoutPosition.y = layoutY_2;
                iTween.MoveTo(layout2.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 1f
                    ));

                layoutPosition.y = layoutY_3;
                iTween.MoveTo(layout3.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 1.5f
                    ));

                // tick1 starts fading in together with the reveal.
                StartCoroutine(ChangeColor(tick1));
            }

            // Runs once, when row 4 first appears: all four rows move up one slot to 64, 32, 0 and
            // -32, staggered 0.1 s apart from 0.3 s.
            if (SequenceManager.Instance.IsCcsTutorialHappened && !layout4.activeSelf)
            {
                layout4.SetActive(true);

                layoutPosition.y = layoutY_0;
                iTween.MoveTo(layout1.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 0.3f
                    ));

                layoutPosition.y = layoutY_1;
                iTween.MoveTo(layout2.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 0.4f
                    ));

                layoutPosition.y = layoutY_2;
                iTween.MoveTo(layout3.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 0.5f
                    ));

                layoutPosition.y = layoutY_3;
                iTween.MoveTo(layout4.gameObject, iTween.Hash(
                    "position", layoutPosition,
                    "isLocal", true,
                    "speed", 100f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none,
                    "delay", 0.6f
                    ));
            }

            // tick2
            if ((int)WorldManager.Instance.CurrentGamePhase >= (int)EGamePhase.INFECTION_SPREAD)
            {
                // A fade is started only while tick2 is fully transparent.
                if (tick2.color.a == 0f)
                {
                    StartCoroutine(ChangeColor(tick2));
                }
            }

            bool hasRumorAbility = false;
            // The ability search is skipped when tick4 already has some alpha.
            if (tick4.color.a == 0f)
            {
                for (int i = 0; i < AbilityManager.Instance.LearntAbilities.Count; i++)
                {
                    // Each learnt ability id is looked up in AbilityDictionary to read its skill
                    // type.
                    if (AbilityManager.Instance.AbilityDictionary[AbilityManager.Instance.LearntAbilities[i]].skillType == Data.SkillType.RUMOR_AWARENESS)
                    {
                        hasRumorAbility = true;
                        break;
                    }
                }
            }

            if(hasRumorAbility)
            {
                StartCoroutine(ChangeColor(tick4));
            }

            // The game-end check runs once, guarded by gameEnd.
            if(!gameEnd && TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
            {
                if(WinLoseManager.Instance.IsWin && tick3.color.a == 0f)
                {
                    StartCoroutine(ChangeColor(tick3));
                }
                else
                {
                    // Otherwise, for example on a loss, the row container and the background both
                    // move 145 units right, from x 0 to 145.
                    Transform parent = layout1.transform.parent;
                    Vector3 localPosition = parent.localPosition;
                    Vector3 localPosition2 = RectTransBG.localPosition;
                    localPosition.x += 145f;
                    localPosition2.x += 145f;
                    parent.localPosition = localPosition;
                    RectTransBG.localPosition = localPosition2;
                }

                gameEnd = true;
            }
        }

        /// <summary>
        /// Waits 0.5 s, then grows the height by 100 units per second, clamped to fullBGSize so the
        /// exact-equality loop ends; from 60 it takes about 0.66 s.
        /// </summary>
        IEnumerator ChangeBgSize()
        {
            yield return new WaitForSeconds(0.5f);

            while (RectTransBG.sizeDelta.y != fullBGSize)
            {
                bgSize.y = RectTransBG.sizeDelta.y;
                bgSize.y += 100f * Time.deltaTime;
                if (bgSize.y > fullBGSize)
                {
                    bgSize.y = fullBGSize;
                }

                RectTransBG.sizeDelta = bgSize;

                yield return null;
            }
        }

        /// <summary>
        /// Skips one frame, then raises alpha by one per second and clamps it at 1 so the loop
        /// ends; a fade from 0 takes about one second.
        /// </summary>
        IEnumerator ChangeColor(UnityEngine.UI.Image target)
        {
            yield return null;

            while (target.color.a != 1f)
            {
                tickColor = target.color;
                tickColor.a += 1f * Time.deltaTime;
                if (tickColor.a > 1f)
                {
                    tickColor.a = 1f;
                }
                target.color = tickColor;

                yield return null;
            }
        }

        public override void OnShowPanel()
        {
            // The ticked colour is tick1's colour at full alpha, and it is also applied to tick2
            // and tick4 below.
            tickColor = tick1.color;
            tickColor.a = 1f;
            layoutPosition = layout1.transform.localPosition;
            bgSize = RectTransBG.sizeDelta;

            // The disaster rows are already revealed, so the background, tick1 and rows 2 and 3
            // are set to their end state directly.
            if (SequenceManager.Instance.IsDisasterButtonShow)
            {
                bgSize.y = fullBGSize;
                RectTransBG.sizeDelta = bgSize;
                tick1.color = tickColor;
                layout2.SetActive(true);
                layout3.SetActive(true);

                layoutPosition.y = layoutY_2;
                layout2.transform.localPosition = layoutPosition;
                layoutPosition.y = layoutY_3;
                layout3.transform.localPosition = layoutPosition;
            }

            // Places all four rows in their final slots at once, overriding the two positions set
            // above.
            if (SequenceManager.Instance.IsCcsTutorialHappened)
            {
                layout4.SetActive(true);

                layoutPosition.y = layoutY_0;
                layout1.transform.localPosition = layoutPosition;
                layoutPosition.y = layoutY_1;
                layout2.transform.localPosition = layoutPosition;
                layoutPosition.y = layoutY_2;
                layout3.transform.localPosition = layoutPosition;
                layoutPosition.y = layoutY_3;
                layout4.transform.localPosition = layoutPosition;
            }

            // tick4
            bool hasRumorAbility = false;
            for (int i = 0; i < AbilityManager.Instance.LearntAbilities.Count; i++)
            {
                if (AbilityManager.Instance.AbilityDictionary[AbilityManager.Instance.LearntAbilities[i]].skillType == Data.SkillType.RUMOR_AWARENESS)
                {
                    hasRumorAbility = true;
                    break;
                }
            }

            if (hasRumorAbility)
            {
                tick4.color = tickColor;
            }

            // tick2
            if ((int)WorldManager.Instance.CurrentGamePhase >= (int)EGamePhase.INFECTION_SPREAD)
            {
                tick2.color = tickColor;
            }

            // Lets Update start polling only after this snapshot, so it animates only what changes
            // later.
            initialize = true;
        }

        public override void OnHidePanel()
        {
            if (GetTimeType() == UITimeType.StopGame)
            {
                Assets.Script.Manager.TimeManager.Instance.SetGameState(Assets.Script.Manager.TimeManager.EGameState.GAME_ON);
            }
        }
    }
}

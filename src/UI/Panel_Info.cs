/*
 * Runs an info screen with tabs (the world or one region) and a three-page horizontal carousel
 * built from a content strip three 1280-unit pages wide. The strip rests at -1280 so its middle
 * slot is visible. Paging, by buttons or by a drag or flick, animates the strip in Update toward 0
 * or -2560. ChangeOrder then snaps it back to -1280 and reorders the three sub-panels as siblings
 * so the new current page sits in the middle slot. Opening the panel pauses game time and closing
 * resumes it, and panel2 is refreshed one frame after each tab change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Manager;
using Assets.Script.Data;
using Assets.Script.Manager.General;
namespace Assets.Script.UI
{
	public class Panel_Info : UIPanelBase {
		/// <summary>
		/// Width of one page; the strip is sized to three of these, and drag positions are divided
		/// by it to get a page index.
		/// </summary>
		private const float m_fPageOriginalWidth = 1280f;
		/// <summary>
		/// Anchored x positions that show the strip's left, middle and right slot; the strip rests
		/// at pos2 between moves.
		/// </summary>
		private const int pos1 = 0; 
		private const int pos2 = -1280;
		private const int pos3 = -2560;
		
        public Panel_SubInfo1 panel1;
        public Panel_SubInfo2 panel2;
        public Panel_SubInfo3 panel3;

        public GameObject topContainer;
        public Button[] btn_tabs;
        public Button btn_close;
        /// <summary>
        /// When true, closing plays no close sound.
        /// </summary>
        public bool isFindCity = false;

        public Region currentRegion;
        /// <summary>
        /// Index of the highlighted tab; ClickTabVfx reads it as the tab to clear, so it must be
        /// updated only after that call.
        /// </summary>
        int currentTab = 0;
        public bool isWorld = false;
        public GameObject ScrollContent;
        private float posPrev = 0;
        private float posNow = 0;
        private float currentSpeed = 0;
        private bool go = false;
        private float posDest = 0;
        public RectTransform contentTran;
        private float posBefore = 0;
        private int currentPage = 1;

        /// <summary>
        /// Logical page 0..2 shown in the middle slot; stepping left adds 2 mod 3 and stepping
        /// right adds 1 mod 3, e.g. from 0, left gives 2 and right gives 1.
        /// </summary>
        public int m_nCurrentPageNum;
		private int m_nPreviousPageNum = 0;
		/// <summary>
		/// While true, Update moves the strip toward m_fConentTargetPosX.
		/// </summary>
		private bool m_bContentPosAdjust = false;
        private int m_nPageNum = 3;
        /// <summary>
        /// Target x for the current move: 0 for the previous page, pos3 for the next, pos2 to
        /// settle back with no page change.
        /// </summary>
        private float m_fConentTargetPosX = pos2;
        /// <summary>
        /// Strip speed in units per second; at 3840 a one-page move of 1280 takes about a third of
        /// a second.
        /// </summary>
        public int Pos_Adjust_Speed = 3840;

        private float m_fPrevContentPosX = 0.0f;
        /// <summary>
        /// Horizontal strip velocity measured every frame in Update and read by OnEndDrag to detect
        /// a flick.
        /// </summary>
        private float m_fCurrentScrollVelocity = 0.0f;
        /// <summary>
        /// Release speed at or above which a drag counts as a flick and turns a page wherever the
        /// strip stopped.
        /// </summary>
        public float ScrollRectVelocityThreshold = 768.0f;

        public Text txt_page;

        int prevPageForOrder = 0;

        public GameObject bottomContainer;

        /// <summary>
        /// Forces ChangeOrder to lay out the pages once after opening, even though no page change
        /// is pending.
        /// </summary>
        bool firstOpen = true;

        /// <summary>
        /// Set when a page change is chosen; ChangeOrder reorders only when this or firstOpen is
        /// set, then clears both.
        /// </summary>
        bool isChange = false;

        public GameObject img_gray;

        private bool isTutorial = false;
        /// <summary>
        /// panel2.Init runs only on the first refresh for this component; later tab changes call
        /// only Initialize.
        /// </summary>
        public bool isFirstEnterPanel2 = true;
        /// <summary>
        /// True from a tab click until InitialPanel2 finishes; OnClickTab ignores clicks meanwhile.
        /// </summary>
        public bool panel2Initializing = false;

		void Start() {

		}

        public override void OnShowPanel()
        {
            // Reset clears all tab highlights and movement state before the new tab is highlighted
            // below.
            Reset();

            if(ScenarioManager.Instance.CurrentScenarioType == EScenarioType.TUTORIAL)
            {
                isTutorial = true;
            }
            else
            {
                 isTutorial = false;
            }

            // The gray overlay is shown only during the tutorial.
            img_gray.gameObject.SetActive(isTutorial);

            // Once the game has ended, its state is left alone; otherwise this panel's StopGame
            // type pauses it.
            if (TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END)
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
                }
            }

            m_nCurrentPageNum = 0;
			m_bContentPosAdjust = false;
			Vector2 tempSize = contentTran.sizeDelta;

            // 1280 x 3 pages gives a strip 3840 units wide.
            tempSize.Set(m_fPageOriginalWidth * m_nPageNum, tempSize.y);
			contentTran.sizeDelta = tempSize;
			
			Vector2 anchoredPos = contentTran.localPosition;
            anchoredPos.Set(pos2, anchoredPos.y);
			contentTran.localPosition = anchoredPos;

            firstOpen = true;
            // Selects the tab for the region chosen in the world; ChangeOrder then lays out page 0
            // because firstOpen is set.
            OnClickTab(WorldManager.Instance.GetCurrentSelectRegion());
            ChangeOrder();
        }

        public override void OnHidePanel()
        {
            // Undoes the pause set in OnShowPanel, unless the game ended while the panel was open.
            if (TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END && GetTimeType() == UITimeType.StopGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
        }

		public override UITimeType GetTimeType() {
			return UITimeType.StopGame;
		}

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_Info;
        }

        public void OnClickTab(int index) {
            // In the tutorial only tab 1 responds, and no tab responds until a pending panel2
            // refresh has run; returning early skips the sound, highlight and refresh.
            if ((index != 1 && isTutorial) || panel2Initializing)
            {
                return;
            }

            SoundManager.PlaySFX("ui_tab");

			ClickTabVfx (index, currentTab);

            currentTab = index;
            if (index == 0)
            {
                isWorld = true;
            }
            else
            {
                isWorld = false;
                // The tab index is used directly as the key into the region dictionary.
                currentRegion = WorldManager.Instance.GetRegionDictionary()[index];
            }
            
            panel1.Initialize();
            panel2Initializing = true;
            // Panel2 is refreshed one frame later by the coroutine, after panel1 and panel3 have
            // been rebuilt.
            StartCoroutine(InitialPanel2());
            panel3.Initialize();

            // Returns the strip to the middle slot, cancelling any visual offset while keeping the
            // logical page.
            Vector2 anchoredPos = contentTran.localPosition;
            anchoredPos.Set(pos2, anchoredPos.y);
            contentTran.localPosition = anchoredPos;
        }

        IEnumerator InitialPanel2()
        {
            yield return null;

            if(isFirstEnterPanel2)
            {
                panel2.Init();
            }
            isFirstEnterPanel2 = false;
            panel2.Initialize();
            panel2Initializing = false; 
        }

		void ClickTabVfx(int newTab, int oldTab) {
            btn_tabs[oldTab].transform.Find("Text_selected").gameObject.SetActive(false);
            btn_tabs[oldTab].transform.Find("Selected_A").gameObject.SetActive(false);
            btn_tabs[newTab].transform.Find("Text_selected").gameObject.SetActive(true);
            btn_tabs[newTab].transform.Find("Selected_A").gameObject.SetActive(true);
		}

        public void OnClickClose()
        {
            // Clicked-item state in panel2 is saved before the panel is hidden.
            panel2.SaveClickedItems();

             if (!isFindCity)
            SoundManager.PlaySFX("ui_close");

            UIManager.Instance.ShowPanel( GetPanelType(), false, false);
			
        }

        public void OnClickLeft() {
			SoundManager.PlaySFX("ui_tab");
			m_bContentPosAdjust = true;
			// Previous page, wrapping 0 to 2; target 0 slides the strip right to reveal the left
			// slot, which ChangeOrder already filled with that page.
			m_nCurrentPageNum = (m_nCurrentPageNum + 2) % 3;
			m_fConentTargetPosX = 0;
            isChange = true;
		}

		public void OnClickRight() {
			SoundManager.PlaySFX("ui_tab");
			m_bContentPosAdjust = true;
			// Next page, wrapping 2 to 0; the strip slides to pos3 to reveal the right slot, which
			// already holds that page.
			m_nCurrentPageNum = (m_nCurrentPageNum + 1) % 3;
			m_fConentTargetPosX = pos3;
            isChange = true;
		}

		/// <summary>
		/// Returns tab and carousel state to defaults and clears every tab's highlight objects;
		/// m_nCurrentPageNum and currentRegion are set elsewhere.
		/// </summary>
		private void Reset() {
			currentPage = 1;

            currentTab = 0;
			posPrev = 0;
			posNow = 0;
			currentSpeed = 0;
			go = false;
			posDest = 0;
			
			posBefore = 0;
			m_nPageNum = 3;
			m_nPreviousPageNum = 0;
			m_bContentPosAdjust = false;
			m_fConentTargetPosX = pos2;
			
			m_fPrevContentPosX = 0;
			m_fCurrentScrollVelocity = 0;
			
			prevPageForOrder = 0;

            firstOpen = true;
            isChange = false;
            isTutorial = false;

            for (int i = 0; i < btn_tabs.Length; i++)
            {
                btn_tabs[i].transform.Find("Text_selected").gameObject.SetActive(false);
                btn_tabs[i].transform.Find("Selected_A").gameObject.SetActive(false);
            }
		}

		void Update() {
			if (m_bContentPosAdjust) {
				// Steps x by deltaTime times speed toward the target and clamps on arrival; e.g.
				// at 60 fps and 3840 units/s, a move from -1280 to -2560 takes 20 steps of 64.
				Vector2 tempVec = contentTran.anchoredPosition;
				float pos = tempVec.x;
				
				float newValue = Time.deltaTime * Pos_Adjust_Speed;

				// A target at or left of the current x means the strip moves left.
				if (m_fConentTargetPosX <= pos) {				
					pos -= newValue;
					
					if (pos <= m_fConentTargetPosX) {
						pos = m_fConentTargetPosX;
						m_bContentPosAdjust = false;
                        contentTran.anchoredPosition = new Vector2(pos2, 0);
					}
				}
				
				else {
					pos += newValue;
					if (pos >= m_fConentTargetPosX) {
						pos = m_fConentTargetPosX;
						m_bContentPosAdjust = false;
                        contentTran.anchoredPosition = new Vector2(pos2, 0);
					}
				}
				
				// On arrival this writes the target x; ChangeOrder below then moves the strip back
				// to pos2 with the pages reordered, so the visible page stays the same.
				contentTran.anchoredPosition = new Vector2(pos, contentTran.anchoredPosition.y);
				
				if (!m_bContentPosAdjust) {
                    ChangeOrder();
				}
			}
			
			// Runs every frame, during drags and automatic moves alike, so the velocity is current
			// when OnEndDrag reads it.
			float currentPos = contentTran.anchoredPosition.x;
			m_fCurrentScrollVelocity = (currentPos - m_fPrevContentPosX) / Time.deltaTime;
			m_fPrevContentPosX = currentPos;
		}
		
		public void OnStartDrag() {
			go = false;
		}

		public void OnEndDrag() {
			// Converts the release x to pages, where rest is -1; e.g. a release at -2100 gives
			// -1.64.
			float currentPos = contentTran.anchoredPosition.x;
			m_bContentPosAdjust = true;
			float tempPageIndex = currentPos / m_fPageOriginalWidth;
			float nextPageIndex = Mathf.Ceil(tempPageIndex);

            // A flick turns the page in the direction of motion; negative velocity (content moving
            // left) goes to the next page.
            if (Mathf.Abs(m_fCurrentScrollVelocity) >= ScrollRectVelocityThreshold)
            {
                SoundManager.PlaySFX("ui_tab");

                m_bContentPosAdjust = true;
				
				if (m_fCurrentScrollVelocity <= 0) {
					m_nCurrentPageNum = (m_nCurrentPageNum + 1) % 3; 
                    m_fConentTargetPosX = pos3;
				}
				else {
					m_nCurrentPageNum = (m_nCurrentPageNum + 2) % 3;
					m_fConentTargetPosX = 0;
				}

                isChange = true;

                return;
            }


			
			// Released more than half a page left of rest, e.g. -1.64, so go to the next page.
			if (tempPageIndex > -2 && tempPageIndex <= -1.5) {
				m_nCurrentPageNum = (m_nCurrentPageNum + 1) % 3;
				m_fConentTargetPosX = pos3;

                isChange = true;
				return;
			}
			
			// Within half a page of the left slot, so go to the previous page.
			if (tempPageIndex > -0.5 && tempPageIndex < 0) {
				m_nCurrentPageNum = (m_nCurrentPageNum + 2) % 3;
				m_fConentTargetPosX = 0;

                isChange = true;
				return;
			}
			
			//중간에 땠을 경우 
			if (tempPageIndex > -1.5 && tempPageIndex <= -0.5) {
                isChange = false;
                m_fConentTargetPosX = pos2;
				return;
			}
			
			//왼쪽으로 가는 경우
			if (tempPageIndex <= -2) {
				m_nCurrentPageNum = (m_nCurrentPageNum + 1) % 3;
				// Dragged past the right slot, the strip snaps back to the right slot.
				m_fConentTargetPosX = pos3;

                isChange = true;
				return;
			}
			//오른쪽으로 가는 경우
			if (tempPageIndex >= 0) {
				m_nCurrentPageNum = (m_nCurrentPageNum + 2) % 3;
				m_fConentTargetPosX = 0;

                isChange = true;
				return;
			}
		}

        /// <summary>
        /// Always resets the strip to pos2, but reorders only on first open or after a page change.
        /// The current page's panel becomes sibling 1 (middle slot), the next page's 2 and the
        /// previous page's 0; e.g. page 2 gives panel2, panel3, panel1.
        /// </summary>
        private void ChangeOrder()
        {
            contentTran.anchoredPosition = new Vector2(pos2, 0);

            if (!firstOpen && !isChange)
                return;

            firstOpen = false;
            isChange = false;

            switch ( Mathf.CeilToInt(m_nCurrentPageNum) )
            {
                case 0:
                    panel1.transform.SetSiblingIndex(1);
                    panel2.transform.SetSiblingIndex(2);
                    panel3.transform.SetSiblingIndex(0);
                    break;
                case 1:
                    panel1.transform.SetSiblingIndex(0);
                    panel2.transform.SetSiblingIndex(1);
                    panel3.transform.SetSiblingIndex(2);
                    break;
                case 2:
                    panel1.transform.SetSiblingIndex(2);
                    panel2.transform.SetSiblingIndex(0);
                    panel3.transform.SetSiblingIndex(1);
                    break;
                default:
                    break;
            }            

            // Bottom children 1 to 3 are page indicators; all are hidden, then child current page
            // + 1 is shown.
            for(int i = 1; i < 4; ++i) {
                bottomContainer.transform.GetChild(i).gameObject.SetActive(false);
            }

            bottomContainer.transform.GetChild(m_nCurrentPageNum + 1).gameObject.SetActive(true);
            
        }
	}
}

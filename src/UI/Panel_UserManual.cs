/*
 * Builds a horizontally paged manual from UserManualConfig for the current scenario. OnShowPanel
 * clones a page template and a page-mark background for each entry, widens the scroll content to
 * page width times page count, and fills up to three items per page. When a drag ends, OnStopDrag
 * picks a page from the content position and the scroll velocity that Update measures every frame;
 * Update then slides the content to it at Pos_Adjust_Speed, moves the page mark and logs the page
 * number to DataTrack. Hiding the panel destroys it, so the next show builds a fresh panel.
 */
using UnityEngine;
using System.Collections.Generic;
using DataTrack;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.UI
{
    public class Panel_UserManual : UIPanelBase
    {
        /// <summary>
        /// Item slots per page; each item's Path_Icon, LOC_Description and Icon_Scale, and each
        /// page's arrays, need at least this many entries.
        /// </summary>
        private const int c_item_count_in_page = 3;
        public RectTransform ContentTran;
        public Panel_UserManual_Page PageSample;
        public UnityEngine.UI.GridLayoutGroup PageMarkGrid;
        public RectTransform PageMarkBackSample;
        public RectTransform PageMark;

        /// <summary>
        /// Width of one page, taken from the content width before it is widened.
        /// </summary>
        private float m_fPageOriginalWidth;
        private int m_nPageNum;
        private int m_nCurrentPageNum;
        /// <summary>
        /// True while Update is sliding the content toward m_fConentTargetPosX.
        /// </summary>
        private bool m_bContentPosAdjust;
        private float m_fConentTargetPosX;
        /// <summary>
        /// Snap speed in units per second.
        /// </summary>
        public int Pos_Adjust_Speed = 3840;

        private float m_fPrevContentPosX;
        /// <summary>
        /// Content x velocity in units per second; negative while moving toward later pages.
        /// </summary>
        private float m_fCurrentScrollVelocity;
        /// <summary>
        /// Release speed at or above which the drag counts as a flick.
        /// </summary>
        public float ScrollRectVelocityThreshold = 768;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.User_Manual;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public void Update()
        {
            if (m_bContentPosAdjust )
            {
                float fPosX = ContentTran.anchoredPosition.x;
                // At 3840 units per second and a 0.016 s frame, the content moves about 61 units
                // per frame.
                float fAdj = Time.deltaTime * Pos_Adjust_Speed;

                // A target at or left of the content moves it left; the position is clamped onto
                // the target, which ends the snap.
                if( m_fConentTargetPosX <= fPosX )
                {
                    fPosX -= fAdj;
                    if( fPosX <= m_fConentTargetPosX)
                    {
                        fPosX = m_fConentTargetPosX;
                        m_bContentPosAdjust = false;
                        AdjustPageMarkPosition();
                        SendPageNumToDataTrack( m_nCurrentPageNum );
                    }
                }
                else
                {
                    fPosX += fAdj;
                    if (m_fConentTargetPosX <= fPosX)
                    {
                        fPosX = m_fConentTargetPosX;
                        m_bContentPosAdjust = false;
                        AdjustPageMarkPosition();
                        SendPageNumToDataTrack(m_nCurrentPageNum);
                    }
                }

                ContentTran.anchoredPosition = new Vector2( fPosX, ContentTran.anchoredPosition.y );
            }

            float fPosX_now = ContentTran.anchoredPosition.x;
            // Measured every frame, snapping included, so OnStopDrag sees the speed at release.
            m_fCurrentScrollVelocity = ( fPosX_now - m_fPrevContentPosX ) / Time.deltaTime;
            m_fPrevContentPosX = fPosX_now;
        }

        #region page mark

        private void AdjustPageMarkPosition()
        {
            // With cell 20, spacing 10 and 4 pages, the width is 20*4 + 10*3 = 110.
            float fmarkGridWidth = PageMarkGrid.cellSize.x * m_nPageNum + PageMarkGrid.spacing.x * ( m_nPageNum - 1 );
            RectTransform markGridTran = PageMarkGrid.transform as RectTransform;
            // Centre of the first cell, assuming the mark cells are centred on the grid; with the
            // numbers above it is gridX - 45.
            float fmarkGridStartX = markGridTran.anchoredPosition.x - fmarkGridWidth / 2 + PageMarkGrid.cellSize.x / 2;

            Vector2 markpos = PageMark.anchoredPosition;
            // Page 2 gives gridX - 45 + 30*2 = gridX + 15.
            float fNewMarkPosX= fmarkGridStartX + ( PageMarkGrid.cellSize.x + PageMarkGrid.spacing.x ) * m_nCurrentPageNum;
            markpos.Set( fNewMarkPosX , markGridTran.anchoredPosition.y );
            PageMark.anchoredPosition = markpos;
        }
        #endregion

        #region DataTrackEvent
        private void SendPageNumToDataTrack(int pageNum)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            //PageNumber From 0 To n-1    EX: First page number is 0
            dictionary.Add("PageNumber", pageNum);

            DataTrackManager.Instance.SetEventLog(EDataTrackType.Help, dictionary);
        }
        #endregion

        public override void OnShowPanel()
        {
            // Page 0 is logged on open, because opening shows the first page without any snap.
            SendPageNumToDataTrack(0);

            // The templates stay hidden; only the clones made below are shown.
            PageSample.gameObject.SetActive(false);
            PageMarkBackSample.gameObject.SetActive(false);
            // Read before the content is widened below, so it holds one page's width.
            m_fPageOriginalWidth = ContentTran.sizeDelta.x;
            m_bContentPosAdjust = false;

            int nScenarioType = (int)ScenarioManager.Instance.CurrentScenarioType;
            List<UserManualItem> manualItemList = Singleton<UserManualConfig>.Instance.GetList(nScenarioType);
            // With no list for the scenario, the panel shows no pages.
            if ( null == manualItemList ) 
                return;

            List<Panel_UserManual_Page> pageList = new List<Panel_UserManual_Page>();
            m_nPageNum = manualItemList.Count;

            for (int i = 0; i < m_nPageNum; i++)
            {
                GameObject itemCloned = GameObject.Instantiate(PageSample.gameObject);
                itemCloned.transform.SetParent(PageSample.transform.parent);
                itemCloned.transform.localScale = Vector3.one;
                itemCloned.transform.localPosition = Vector3.zero;
                itemCloned.SetActive(true);
                pageList.Add(itemCloned.GetComponent<Panel_UserManual_Page>());

                itemCloned = GameObject.Instantiate(PageMarkBackSample.gameObject);
                itemCloned.transform.SetParent(PageMarkBackSample.transform.parent);
                itemCloned.transform.localScale = Vector3.one;
                itemCloned.transform.localPosition = Vector2.zero;
                itemCloned.SetActive(true);
            }

            Vector2 scrollcontent = ContentTran.sizeDelta;
            // 768 units per page times 4 pages gives 3072.
            scrollcontent.Set( m_fPageOriginalWidth * m_nPageNum, scrollcontent.y );
            ContentTran.sizeDelta = scrollcontent;

            m_nCurrentPageNum = 0;
            AdjustPageMarkPosition();

            for( int i=0 ; i < m_nPageNum; i++ )
            {
                UserManualItem item = manualItemList[ i ];
                Panel_UserManual_Page page =  pageList[ i ];

                page.Page_Title.text = Assets.Script.Localization.LocalizationManager.Instance.GetText(manualItemList[i].LOC_Page_Title);

                for( int j=0 ; j < Panel_UserManual.c_item_count_in_page; j++ )
                {
                    // An empty icon path hides that item row.
                    if( string.IsNullOrEmpty( item.Path_Icon[j] ) )
                    {
                        page.Item_Tran[j].gameObject.SetActive( false );
                        continue;
                    }

                    Sprite iconImage = Resources.Load<Sprite>( item.Path_Icon[j] );
                    // If the icon fails to load, the row stays visible with the template's
                    // contents.
                    if (null == iconImage)
                        continue;

                    page.Item_Icon[j].sprite = iconImage;
                    page.Item_Descrition[j].text = Assets.Script.Localization.LocalizationManager.Instance.GetText(manualItemList[i].LOC_Description[j]);

                    RectTransform tran = page.Item_Icon[j].GetComponent<RectTransform>();
                    // The icon is sized to the sprite's own pixel size, then scaled by the
                    // configured factor.
                    tran.sizeDelta = new Vector2( iconImage.rect.width, iconImage.rect.height );
                    tran.localScale = Vector3.one * item.Icon_Scale[ j ];
                }
            }
        }

        /// <summary>
        /// Stops any snap in progress so it does not fight the user's drag.
        /// </summary>
        public void OnStartDrag()
        {
            m_bContentPosAdjust = false;
            AdjustPageMarkPosition();
            SoundManager.PlaySFX("ui_tab");
        }

        public void OnStopDrag()
        {
            Vector2 scrollcontent = ContentTran.anchoredPosition;
            float fNowPosX = scrollcontent.x;

            // Content x is 0 on the first page and -(width * (n - 1)) on the last; past either
            // edge only the page mark is updated, with no snap.
            if (fNowPosX >= 0)
            {
                m_nCurrentPageNum = 0;
                AdjustPageMarkPosition();
            }
            else if (fNowPosX <= -(ContentTran.sizeDelta.x - m_fPageOriginalWidth))
            {
                m_nCurrentPageNum = m_nPageNum - 1;
                AdjustPageMarkPosition();
            }
            else
            {
                m_bContentPosAdjust = true;

                // Example with width 768 and x -1000: -1.302, ceil -1. A flick left (velocity at
                // most 0) gives page 1 - (-1) = 2 and a flick right gives page 1.
                float fPageMovePosit = fNowPosX / m_fPageOriginalWidth;
                float fPageMove_ceilVal = Mathf.Ceil(fPageMovePosit);

                if( Mathf.Abs( m_fCurrentScrollVelocity ) >= ScrollRectVelocityThreshold )
                {
                    m_bContentPosAdjust = true;
                    if( m_fCurrentScrollVelocity <= 0f )
                    {
                        m_nCurrentPageNum = (int)(1 - fPageMove_ceilVal);
                    }
                    else
                    {
                        m_nCurrentPageNum = (int)(-fPageMove_ceilVal);
                    }
                }
                else
                {
                    // Slow release: -1.302 - (-1) = -0.302, which is above -0.5, so page 1; at x
                    // -1200 it is -0.5625, so page 2.
                    float fPageMove_Val = fPageMovePosit - fPageMove_ceilVal;
                    if( fPageMove_Val <= -0.5 )
                    {
                        m_nCurrentPageNum = (int)(1 - fPageMove_ceilVal);
                    }
                    else
                    {
                        m_nCurrentPageNum = (int)(-fPageMove_ceilVal);
                    }
                }

                m_nCurrentPageNum = Mathf.Clamp( m_nCurrentPageNum, 0, m_nPageNum - 1 );
                // Page p lies at x = -width * p, so page 2 is at -1536.
                m_fConentTargetPosX = -m_fPageOriginalWidth * m_nCurrentPageNum;
            }
        }

        public void OnClickClose()
        {
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        public override void OnHidePanel()
        {
            SoundManager.PlaySFX("ui_close");
            // The panel is destroyed, matching IsPanelDestroyOnHide.
            UIGeneralManager.Instance.DestroyPanel(GetPanelType());
        }

        public override bool IsPanelDestroyOnHide()
        {
            return true;
        }

        public override void OnDestroyPanel()
        {

        }
    }

}

using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Variant whose anchor point is made lazily during state checks and without the sideways
    /// offset.
    /// </summary>
    public class RequirementIcon_Scenario4 : RequirementIcon
    {
        /// <summary>
        /// Makes no anchor here (_CheckRRState makes it); the icon container is left in its
        /// current state.
        /// </summary>
        public override void Initialize()
        {
            if(regionObj != null) Destroy(regionObj);

            completeAnim = iconContainer.GetComponent<Animator>();  //フェード時のアニメーション制御用。
            iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();

            _IsPopupShowing = false;

            panelContainer.SetActive(false);

            EventManager.Instance.OnClickEarth += new System.EventHandler<EarthClickEventArgs>(OnClickEarth);
            EventManager.Instance.OnClickScreen += new System.EventHandler<ScreenClickEventArgs>(OnClickScreen);
        }

        /// <summary>
        /// The base _UpdateIcon calls this in place of RequirementIcon._CheckRRState.
        /// </summary>
        protected override bool _CheckRRState()
        {
            bool sign = false;
            for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
            {
                WorldReactionType type = WorldManager.Instance.activeReactionList[i].type;

                if (type != WorldReactionType.REGION_REQUIREMENT)
                    continue;

                if (WorldManager.Instance.activeReactionList[i].affectRegionId == regionId)
                {
                    sign = true;
                    
                    //Change Dat
                    if (wData == null)
                    {
                        StopCoroutine(HideIconContainer());
                        if (iconContainer.activeSelf)
                        {
                            iconContainer.SetActive(false);
                            iconContainer.SetActive(true);
                        }
                    }

                    wData = WorldManager.Instance.activeReactionList[i];
                }
            }

            // Anchor made on first check, placed on the region point facing the earth centre with
            // no XOffset shift.
            if(regionObj == null)
            {
                regionObj = new GameObject(); 
                regionObj.name = "RequirementIconPoint_" + regionId;
                regionObj.transform.position = WorldManager.Instance.GetRegionDictionary()[regionId].linkPointObject.transform.position;
                regionObj.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
            }

            if (sign == false)
            {
                if (wData != null)
                {
                    if (completeAnim != null)
                    {
                        playAnim = true;
                        
                        completeAnim.StopPlayback();
                        if (wData.result == WorldReactionData.ResultType.SUCCESS)
                            completeAnim.SetTrigger("success");
                        else
                            completeAnim.SetTrigger("fail");
                    }
                    StartCoroutine(HideIconContainer());
                    wData = null;
                }

                HidePopup();
            }

            if (playAnim)
                _RealizeIconPosition();

            return sign;
        }
    }
}

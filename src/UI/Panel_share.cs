/*
 * Social share popup: Share starts the Facebook login-and-share flow when SocialManager holds a
 * Facebook handler, then hides the panel, and Close just hides it.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.ServiceSocial;

namespace Assets.Script.UI
{
    public class Panel_share : UIPanelBase
    {
        public override UIPanelType GetPanelType()
        {
            return UIPanelType.SocialShare;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        void Update()
        {

        }

        public override void OnShowPanel()
        {

        }

        public override void OnHidePanel()
        {
            // Hides the panel through UIGeneralManager when the panel is hidden.
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        public void OnClickShare()
        {
            if (SocialManager.Instance.facebook != null)
            {
                SocialManager.Instance.facebook.OnLoginAndShare();
            }

            // Hides the panel even when no Facebook handler exists.
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        public void OnClickClose()
        {
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }
    }
}

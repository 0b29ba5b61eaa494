using UnityEngine;

namespace Assets.ServiceSocial
{
    /// <summary>
    /// Opens the platform's achievement screen once the local user is signed in.
    /// </summary>
    public class AchievementMgr
    {
        public void ShowAchievementsUI()
        {
            SocialManager.Instance.Authenticate(success =>
            {
                // A refused sign-in shows nothing; the next call tries again.
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }
}

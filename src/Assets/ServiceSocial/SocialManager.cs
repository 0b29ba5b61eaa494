using System;
using UnityEngine;

namespace Assets.ServiceSocial
{
    /// <summary>
    /// The social services on the persistent object: Facebook (CWFacebook), the platform
    /// leaderboards and achievements, and the platform sign-in they share.
    /// </summary>
    public class SocialManager : MonoBehaviour
    {
        private static SocialManager _instance;

        public static SocialManager Instance
        {
            get { return _instance; }
        }

        public CWFacebook facebook { get; private set; }

        public LeaderboardMgr leaderboard { get; private set; }

        public AchievementMgr achievement { get; private set; }

        private void Awake()
        {
            if (_instance)
            {
                Destroy(this);
                return;
            }
            _instance = this;
        }

        /// <summary>
        /// Starts Facebook and the leaderboards and achievements, and signs in to the platform in
        /// the background.
        /// </summary>
        public void Initialize()
        {
            facebook = gameObject.AddComponent<CWFacebook>();
            facebook.Initialize();
            leaderboard = new LeaderboardMgr();
            achievement = new AchievementMgr();
            Authenticate(null);
        }

        /// <summary>
        /// Signs the local user in to the platform, or answers at once when signed in already.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                if (callback != null)
                {
                    callback(true);
                }
                return;
            }
            Social.localUser.Authenticate(success =>
            {
                if (callback != null)
                {
                    callback(success);
                }
            });
        }
    }
}

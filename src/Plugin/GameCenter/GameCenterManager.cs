/*
 * A MonoBehaviour singleton that signs in the local user through Unity's Social API and, on
 * success, loads scores for a fixed leaderboard id and logs them. The first instance to run Awake
 * keeps the static reference, and later ones destroy their own GameObject. Sign-in starts only
 * when Initialize is called. The results arrive through callbacks that run the logging methods.
 */
using UnityEngine;

namespace Assets.Script.Plugin.GameCenter
{
    public class GameCenterManager : MonoBehaviour
    {
        private static GameCenterManager _instance;

        private UnityEngine.SocialPlatforms.ILeaderboard m_Leaderboard;
        private UnityEngine.SocialPlatforms.IAchievement m_Achievement;

        /// <summary>
        /// Null until an instance has run Awake, and again after that instance is destroyed.
        /// </summary>
        public static GameCenterManager Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            if (_instance != null)
            {
                // Destroys the whole GameObject that holds the duplicate, not just this component.
                Destroy(gameObject);
                return;
            }
            _instance = this;
        }

        void OnDestroy()
        {
            // Also runs on the duplicates destroyed in Awake, so only the current instance
            // clears the reference.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void Initialize()
        {
            // Authenticate returns at once and reports the result later through
            // HandleAuthenticated.
            UnityEngine.Social.localUser.Authenticate(HandleAuthenticated);
        }

        public void HandleAuthenticated(bool success)
        {
            if (success)
            {
                Debug.Log("Authenticate success!!");

                string userInfo = "Username: " + UnityEngine.Social.localUser.userName +
                        "\nUser ID: " + UnityEngine.Social.localUser.id +
                        "\nIsUnderage: " + UnityEngine.Social.localUser.underage;

                Debug.Log(userInfo);

                // The leaderboard is loaded only after a successful sign-in.
                DoLeaderboard();
            }
            else
            {
                Debug.Log("Failed Authenticate!!");
            }
        }

        //Leaderboard
        void DoLeaderboard()
        {
            m_Leaderboard = UnityEngine.Social.CreateLeaderboard();
            m_Leaderboard.id = "CW_LEADERBOARD_DIFFICULTY";
            // LoadScores is asynchronous. DidLoadLeaderboard reads scores from the m_Leaderboard
            // field, so calling DoLeaderboard again before the callback would replace the object
            // it reads.
            m_Leaderboard.LoadScores(result => DidLoadLeaderboard(result));
        }
        void DidLoadLeaderboard(bool result)
        {
            // The result flag is not checked, so the count and loop run even after a failed load.
            Debug.Log("Received " + m_Leaderboard.scores.Length + " scores");

            foreach (var score in m_Leaderboard.scores)
            {
                Debug.Log(score);
            }
        }

        //Achievement
        void DoAchievement()
        {
            m_Achievement = UnityEngine.Social.CreateAchievement();
            m_Achievement.id = "Your Achievement";
            // The Social API takes progress on a 0 to 100 scale, so 100 reports the achievement as
            // fully complete.
            m_Achievement.percentCompleted = 100;
            m_Achievement.ReportProgress(result =>
            {
                if (result)
                {
                    Debug.Log("Successfully reported progress");
                }
                else
                {
                    Debug.Log("Failed to report progress");
                }
            });
        }
    }
}

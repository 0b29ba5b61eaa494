/*
 * Maps each leaderboard type to a platform leaderboard ID and drives Unity's Social API. The
 * constructor fills the ID table, ShowLeaderboardUI authenticates through SocialManager before
 * opening the built-in leaderboard UI, and ReportScore posts a score only for an authenticated
 * local user. The per-type ILeaderboard objects are built lazily, once, on the first successful
 * authentication.
 */
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

namespace Assets.ServiceSocial
{
	public class LeaderboardMgr
	{
        // DictIonary<ELeaderboardType, string> : LeaderboardID
        Dictionary<ELeaderboardType, string> m_dicLeaderBoardId;

        //DictIonary<ELeaderboardType, ILeaderboard>
        private Dictionary<ELeaderboardType, ILeaderboard> _multiLeaderboard;
		
        public LeaderboardMgr()
        {

            this.InitLeaderboardID();
        }

        /// <summary>
        /// Fills fifteen entries, five scenarios by three difficulties; Dictionary.Add throws on a
        /// repeated key, so each type may appear only once.
        /// </summary>
        private void InitLeaderboardID()
        {
            m_dicLeaderBoardId = new Dictionary<ELeaderboardType, string>();

            //Assets/consist_01 leaderboard
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO1_EASY, "LEADERBOARD_ID_SCENARIO1_EASY");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO1_NORMAL, "LEADERBOARD_ID_SCENARIO1_NORMAL");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO1_HARD, "LEADERBOARD_ID_SCENARIO1_HARD");

            //Assets/consist_02  leaderboard
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO2_EASY, "LEADERBOARD_ID_SCENARIO2_EASY");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO2_NORMAL, "LEADERBOARD_ID_SCENARIO2_NORMAL");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO2_HARD, "LEADERBOARD_ID_SCENARIO2_HARD");

            //Assets/consist_03  leaderboard
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO3_EASY, "LEADERBOARD_ID_SCENARIO3_EASY");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO3_NORMAL, "LEADERBOARD_ID_SCENARIO3_NORMAL");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO3_HARD, "LEADERBOARD_ID_SCENARIO3_HARD");

            //Assets/consist_04  leaderboard
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO4_EASY, "LEADERBOARD_ID_SCENARIO4_EASY");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO4_NORMAL, "LEADERBOARD_ID_SCENARIO4_NORMAL");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO4_HARD, "LEADERBOARD_ID_SCENARIO4_HARD");

            //Assets/consist_05  leaderboard
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO5_EASY, "LEADERBOARD_ID_SCENARIO5_EASY");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO5_NORMAL, "LEADERBOARD_ID_SCENARIO5_NORMAL");
            m_dicLeaderBoardId.Add(ELeaderboardType.SCENARIO5_HARD, "LEADERBOARD_ID_SCENARIO5_HARD");
        }

        public string GetLeaderboardID(ELeaderboardType type)
        {
            // An unmapped type returns an empty string instead of throwing, and callers pass that
            // on unchanged.
            if (!m_dicLeaderBoardId.ContainsKey(type))
                return string.Empty;

            return m_dicLeaderBoardId[type];
        }

		/// <summary>
		/// 依遊戲支援關卡類型一一註冊排行榜
		/// </summary>
        private void CreateLeaderboard()
        {
            _multiLeaderboard = new Dictionary<ELeaderboardType, ILeaderboard>();

            //init multi leaderboard
            for ( int i = 0; i < 16 ; ++i )
			{

				// Each int from 0 to 15 is cast to the enum, and the cast need not match a
				// declared member; any value without a table entry gets an empty id from
				// GetLeaderboardID.
				ELeaderboardType eType = ( ELeaderboardType ) i;
                ILeaderboard boardToAdd = Social.CreateLeaderboard();
                boardToAdd.id = GetLeaderboardID(eType);

                // Distinct ints give distinct keys, so Add cannot collide within one build of the
                // table.
                _multiLeaderboard.Add( eType, boardToAdd );
            }		
        }


        public void ShowLeaderboardUI()
        {
            Debug.Log("ShowLeaderboardUI");
            // Authentication completes asynchronously; AuthenticateCallBack does the rest.
            SocialManager.Instance.Authenticate(AuthenticateCallBack);//登入
        }

		/// <summary>
		/// 登入完成後
		/// </summary>
		/// <param name="success"></param>
        private void AuthenticateCallBack(bool success)
        {
            if (!success)
            {
                return;
            }

            // Lazy build: later successful authentications reuse the same boards instead of
            // recreating them.
            if (_multiLeaderboard == null)
            {
                CreateLeaderboard();
            }

            //開啟所有人排行榜
            Social.ShowLeaderboardUI();
        }

		/// <summary>
		/// 遊戲結束上傳分數至伺服器
		/// </summary>
		/// <param name="score"></param>
		/// <param name="type"></param>
        public void ReportScore( long score, ELeaderboardType type )
        {
			// An unmapped type yields an empty id, which is still passed to the platform.
			string leaderboardID = GetLeaderboardID(type);

			//只有在登入後才會上傳分數
            if ( Social.localUser.authenticated )
            {
                // A score from an unauthenticated user is dropped, not queued, and with no
                // completion callback the outcome of the upload is not observed here.
                Social.ReportScore(score, leaderboardID, null);
            }

        }
    }
}

/*
 * Wraps the Facebook SDK for the game. Initialize creates the screenshot texture and starts
 * FB.Init, Login always asks for publish permission, and Share either captures and shares or opens
 * the social-share panel when nobody is logged in. A share copies the screen into screenshotTex at
 * end of frame while opening a feed dialog for the configured link, and when that dialog reports
 * success, _callbackSuccess_Share uploads the captured texture to me/photos. SDK results pass
 * through _CallbackSuccess, or through ShareAfterAutoLogin on the login-then-share path, which
 * records a tracking event, sets Status and LastResponse, shows a warning box on error and runs a
 * success step only for a non-empty raw result.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using DataTrack;


namespace Assets.ServiceSocial
{ 
	public class CWFacebook : MonoBehaviour
    {	
		private Texture2D LastResponseTexture { get; set; }
		
		/// <summary>
		/// Status and LastResponse are diagnostic strings that each callback overwrites; nothing in
		/// this class reads them back.
		/// </summary>
		public string Status { get; private set; }
		public string LastResponse { get; private set; }

		private Texture2D screenshotTex;
		string sAppId = "YOUR_FACEBOOK_APP_ID";
        /// <summary>
        /// These are read once when the component is constructed; the texture made in Initialize
        /// and the ReadPixels rectangle both use them, so the capture size always matches the
        /// texture.
        /// </summary>
        int width = Screen.width;
        int height = Screen.height;

        /// <summary>
        /// Reads the SDK's login state live rather than caching a flag, so it reflects a logout as
        /// soon as the SDK does.
        /// </summary>
        public bool IsLogin
        {
	        get
	        {
		        return FB.IsLoggedIn;
	        }
        }


        public void Initialize()
        {        
            // Sized to the whole screen as RGB24 with no mip chain, and it must exist before any
            // share, since the capture and the upload after a share both use it.
            screenshotTex = new Texture2D( width, height, TextureFormat.RGB24, false );
			// Init completes asynchronously: _OnInitComplete runs later, and _OnHideUnity runs
			// whenever the SDK shows or hides its overlay, reporting whether the game is visible.
			FB.Init(_OnInitComplete, _OnHideUnity);

			Status = "FB.Init() called with " + FB.AppId;
			Debug.Log( Status );
		}


		public void Login( FacebookDelegate<ILoginResult> loginCallback = null )
		{
			// Always takes the publish-permission path; with no callback given, the result goes to
			// _HandleResultLogin, which records a login event on success.
			_CallFBLoginForPublish( loginCallback );

			Status = "Login called";
			Debug.Log( Status + " | " + AccessToken.CurrentAccessToken );
		}
		
		
		public void Logout()
		{
			// No result handler is attached, so this call records no logout tracking event.
			FB.LogOut();

			Status = "Logout called";
			Debug.Log( Status );
		}


		public void Screenshot()
		{
			// The coroutine defers the capture to end of frame, so the feed dialog below is
			// requested first in the same call; with the default flag false the coroutine only
			// fills screenshotTex and uploads nothing itself.
			StartCoroutine( _TakeScreenshot() );
			
			_OnShareLinkWithoutScreenshot();
		}
		
		public void Share()
		{
			// Logged-in users go straight to capture and share; otherwise the SocialShare panel is
			// shown and no capture happens.
			if (FB.IsLoggedIn)
            {
                Screenshot();
            }
			else
			{
				//Facebook login
				UIGeneralManager.Instance.ShowPanel(UIPanelType.SocialShare, true);
			}
		}

		
		public void OnLoginAndShare()
		{
			// ShareAfterAutoLogin is passed as the callback, so a successful login continues into
			// Screenshot.
			Login( ShareAfterAutoLogin );
		}



        /// <summary>
        /// Runs once FB.Init finishes; it only logs the SDK state, plus the current token when the
        /// SDK already holds one.
        /// </summary>
        private void _OnInitComplete()
		{
			Status = "Success - Check log for details";
			LastResponse = "Success Response: OnInitComplete Called\n";
			string logMessage = string.Format(
				"OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
				FB.IsLoggedIn,
				FB.IsInitialized);
			Debug.Log( logMessage );
			if (AccessToken.CurrentAccessToken != null)
			{
				Debug.Log( AccessToken.CurrentAccessToken.ToString());
			}
        }

        private void _OnHideUnity( bool isGameShown )
        {
			Status = "Success - Check log for details";
			LastResponse = string.Format( "Success Response: OnHideUnity Called {0}\n", isGameShown );
			Debug.Log("Is game shown: " + isGameShown);
        }



        //權限請求回呼
        private void ShareAfterAutoLogin( ILoginResult result )
		{
			//user行為紀錄
			var resultLog = new Dictionary<EDataTrackType, object>();
			// The tracking check tests Cancelled first, while the handling below tests Error
			// first; for example, a result with Cancelled true and a non-empty Error is tracked as
			// USER_CANCELED yet takes the error branch and shows the warning box.
			if ( result != null && result.Cancelled )
			{
				resultLog.Add( EDataTrackType.Result, "USER_CANCELED" );
			}
			else if ( result == null || !String.IsNullOrEmpty( result.Error ) )
			{
				resultLog.Add( EDataTrackType.Result, "FAILURE" );
			}
			else
			{
				resultLog.Add( EDataTrackType.Result, "SUCCESS" );
			}
			DataTrackManager.Instance.SetEventLog( EDataTrackType.Facebook, resultLog );
			
			// A null result is tracked as FAILURE above but returns here with no warning box.
			if ( result == null )
			{
				//nothing
                LastResponse = "Null Response\n";
                Debug.Log( LastResponse );

				return;
			}
			
			//error
			if ( !String.IsNullOrEmpty( result.Error) )
			{
				//除錯用紀錄
				Status = "Error - Check log for details";
				LastResponse = "Error Response:\n" + result.Error;

				string logMessage = string.Format( "ShareAfterAutoLogin: Time: {0}", Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );

                //UI提示
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    // An unreachable network selects a different localized message key from the
                    // general Facebook error, both under the same warning title.
                    UIGeneralManager.MessageBox(LocalizationManager.Instance.GetText("LOC_Message_Box_General_Warning"),
                      LocalizationManager.Instance.GetText("LOC_IAP_Exception_01"), EMBButton.OK);
                }
                else
                {
                    UIGeneralManager.MessageBox(LocalizationManager.Instance.GetText("LOC_Message_Box_General_Warning"),
                    LocalizationManager.Instance.GetText("LOC_Facebook_Error"), EMBButton.OK);
                }
			}
			else if ( result.Cancelled )
			{
				Status = "Cancelled - Check log for details";
				LastResponse = "Cancelled Response:\n" + result.RawResult;
                //cancel facebook login
				if(SocialManager.Instance.facebook != null)
				{
					// Cancelling still copies the live login state into the saved connected flag,
					// read through SocialManager's facebook instance.
					GameSettings.Instance.IsFacebookConnected = SocialManager.Instance.facebook.IsLogin;
				}
			}
			else if ( !String.IsNullOrEmpty( result.RawResult ) )
			{
				Status = "Success - Check log for details";
				LastResponse = "Success Response:\n" + result.RawResult;
				// Success starts the capture and the feed dialog, copies the login state into
				// GameSettings, then records a login event; the connected flag is written only on
				// cancel or success, never on error or null.
				Screenshot();
				if(SocialManager.Instance.facebook != null)
				{
					GameSettings.Instance.IsFacebookConnected = SocialManager.Instance.facebook.IsLogin;
				}
				_callbackSuccess_Login();
			}
			else
			{
				// An error-free, uncancelled result with an empty RawResult lands here: it is
				// tracked as SUCCESS above, yet nothing is shared.
				LastResponse = "Empty Response\n";
			}
			
			Debug.Log( result.ToString() );
        }
		
		
		
		void _CallFBLoginForRead( FacebookDelegate<ILoginResult> loginCallback = null )
		{
			if ( loginCallback != null )
			{
				FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, loginCallback );
			}
			else
			{
				FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, _HandleResultLogin );
			}
		}
		
		/// <summary>
		/// Both branches send a debug line stamped with the level time before calling the SDK, so
		/// the request can be matched with its result in tracking.
		/// </summary>
		void _CallFBLoginForPublish( FacebookDelegate<ILoginResult> loginCallback = null )
		{
			if ( loginCallback != null )
			{
				string logMessage = string.Format( "_CallFBLoginForPublish & loginCallback != null: Time: {0}", Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );
				
				FB.LogInWithPublishPermissions(new List<string>(){ "publish_actions" }, loginCallback );
			}
			else
			{
				string logMessage = string.Format( "_CallFBLoginForPublish & loginCallback == nul: Time: {0}", Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );
				
				FB.LogInWithPublishPermissions(new List<string>(){ "publish_actions" }, _HandleResultLogin );
			}
		}
		
		/// <summary>
		/// 截圖
		/// </summary>
		IEnumerator _TakeScreenshot( bool isOpenDialogueInCallback = false )
		{
			// ReadPixels copies from the current render target, so waiting for end of frame makes
			// it copy the finished frame rather than a partly drawn one.
			yield return new WaitForEndOfFrame();
			
			screenshotTex.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
			screenshotTex.Apply();

			// Only when the flag is set does the capture upload itself: the JPG goes to me/photos,
			// and on a reply with a null Error, _ScreenshotCallback shares a link to the new
			// photo.
			if ( isOpenDialogueInCallback )
			{
				byte[] textureData = screenshotTex.EncodeToJPG();
	       		
				string picName = "Idioman_" + Time.time + ".jpg";
				var wwwForm = new WWWForm();
				wwwForm.AddBinaryData("image", textureData, picName);

				FB.API("me/photos", HttpMethod.POST, _ScreenshotCallback, wwwForm );
			
				string logMessage = string.Format( "_TakeScreenshot: Time: {0}", Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );

			}
		}
	
		
		
		void _ScreenshotCallback( IGraphResult result )
		{
			Debug.Log( result.RawResult );
			
			// Only a null Error continues, and the raw result must be the Graph reply JSON that
			// holds the new photo id.
			if ( result.Error == null )
			{
	            _OnShareLink(result.RawResult);
			}
		}


        void _OnShareLinkWithoutScreenshot()
        {
            // new Uri throws if this config value is null or not an absolute URI, which stops the
            // share before the dialog opens.
            string fbShareFaceUrl = GlobalValueConfig.Instance.GetValue("facebookUrl");
			string logMessage = string.Format( "_OnShareLinkWithoutScreenshot: Time: {0}", Time.timeSinceLevelLoad );
			DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );
			
            Uri url = new Uri(fbShareFaceUrl);                 
            string message = LocalizationManager.Instance.GetText("LOC_Facebook_DefaultComment");          

            // The result goes to _HandleResultShare, whose success step uploads the captured
            // screenshot.
            FB.FeedShare(string.Empty, url
						, string.Empty, string.Empty, message, null
						, string.Empty, _HandleResultShare);
        }
		
        void _OnShareLink(string rawResult)
        {
			// For example, a reply of {"id":"123"} yields a photo page address ending in fbid=123;
			// a reply that does not come out as a dictionary with an id key makes this method do
			// nothing.
			var dict = Json.Deserialize( rawResult ) as Dictionary<string,object>;
			
			if ( dict != null && dict.ContainsKey( "id" ) )
            {              
                string imageUrl = "http://www.facebook.com/photo.php?fbid=" + dict["id"];
			
				string logMessage = string.Format( "_OnShareLink: Time: {0}", Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );
				
                string message = LocalizationManager.Instance.GetText("LOC_Facebook_DefaultComment");          
                
                Uri picUrl = new Uri(imageUrl);

				// Here the picture argument carries the photo address and the link is null, the
				// reverse of _OnShareLinkWithoutScreenshot.
				FB.FeedShare( string.Empty, null
							, string.Empty, string.Empty, message, picUrl 
							, string.Empty, _HandleResultShare);
			}
		}
		
		/// <summary>
		/// The four handlers share _CallbackSuccess and differ only in the success step they pass;
		/// _HandleResult passes none, so the photo upload result is only tracked and logged.
		/// </summary>
		void _HandleResult( IResult result )
		{
			_CallbackSuccess( result, null );
		}
		
		void _HandleResultLogin( IResult result )
		{
			_CallbackSuccess( result, _callbackSuccess_Login );
		}

		void _HandleResultLogout( IResult result )
		{
			_CallbackSuccess( result, _callbackSuccess_Logout );
		}

		void _HandleResultShare( IResult result )
		{
			_CallbackSuccess( result, _callbackSuccess_Share );
		}


		/// <summary>
		/// callback内容
		/// </summary>
		void _callbackSuccess_Login()
		{
			//Facebook user行為紀錄
			var dataLog = new Dictionary<EDataTrackType, object>();
			dataLog.Add( EDataTrackType.FacebookLogin, 1 );
			DataTrackManager.Instance.SetEventLog( EDataTrackType.FacebookAction, dataLog );
		}

		void _callbackSuccess_Logout()
		{
			//Facebook user行為紀錄
			var dataLog = new Dictionary<EDataTrackType, object>();
			dataLog.Add( EDataTrackType.FacebookLogout, 1 );
			DataTrackManager.Instance.SetEventLog( EDataTrackType.FacebookAction, dataLog );
		}

		void _callbackSuccess_Share()
		{
            // screenshotTex is null until Initialize runs; when present, its current pixels are
            // encoded, so the upload holds whatever the last end-of-frame capture copied, or the
            // texture's initial contents if no capture has run yet.
            if (screenshotTex != null)
            {
                byte[] textureData = screenshotTex.EncodeToJPG();

                string picName = "Idioman_" + Time.time + ".jpg";
                var wwwForm = new WWWForm();
                wwwForm.AddBinaryData("image", textureData, picName);

                FB.API("me/photos", HttpMethod.POST, _HandleResult, wwwForm);
            }

			//Facebook user行為紀錄
			var dataLog = new Dictionary<EDataTrackType, object>();
			// The share event is recorded whether or not the upload was attempted.
			dataLog.Add( EDataTrackType.FacebookShare, 1 );
			DataTrackManager.Instance.SetEventLog( EDataTrackType.FacebookAction, dataLog );
		}
		
		delegate void onCallbackSuccess();
		void _CallbackSuccess( IResult result, onCallbackSuccess callback )
		{
			//user行為紀錄
			var resultLog = new Dictionary<EDataTrackType, object>();
			// The classification matches ShareAfterAutoLogin, including a cancelled result that
			// carries an error being tracked as USER_CANCELED while the error branch below handles
			// it.
			if ( result != null && result.Cancelled )
			{
				resultLog.Add( EDataTrackType.Result, "USER_CANCELED" );
			}
			else if ( result == null || !String.IsNullOrEmpty( result.Error ) )
			{
				resultLog.Add( EDataTrackType.Result, "FAILURE" );
			}
			else
			{
				resultLog.Add( EDataTrackType.Result, "SUCCESS" );
			}
			DataTrackManager.Instance.SetEventLog( EDataTrackType.Facebook, resultLog );

			if ( result == null )
			{
				//nothing
				LastResponse = "Null Response\n";
                Debug.Log( LastResponse );
				
				return;
			}
			
			//error
			if ( !String.IsNullOrEmpty( result.Error) )
			{
				//除錯用紀錄
				Status = "Error - Check log for details";
				LastResponse = "Error Response:\n" + result.Error;	
				// A delegate's ToString yields its type name, so the log shows the delegate type
				// rather than the method it points to.
				string callbackInfo = (callback != null) ? callback.ToString() : string.Empty;
				string logMessage = string.Format( "_CallbackSuccess: callback: {0}, Time: {1}", callbackInfo, Time.timeSinceLevelLoad );
				DataTrackManager.Instance.SendLogToDataTrack( logMessage, EDataTrackType.DebugFacebook );

                //UI提示
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    UIGeneralManager.MessageBox(LocalizationManager.Instance.GetText("LOC_Message_Box_General_Warning"),
                      LocalizationManager.Instance.GetText("LOC_IAP_Exception_01"), EMBButton.OK);
                }
                else
                {
                    UIGeneralManager.MessageBox(LocalizationManager.Instance.GetText("LOC_Message_Box_General_Warning"),
                    LocalizationManager.Instance.GetText("LOC_Facebook_Error"), EMBButton.OK);
                }
				
			}
			else if ( result.Cancelled )
			{
				Status = "Cancelled - Check log for details";
				LastResponse = "Cancelled Response:\n" + result.RawResult;
			}
			else if ( !String.IsNullOrEmpty( result.RawResult ) )
			{
				Status = "Success - Check log for details";
				LastResponse = "Success Response:\n" + result.RawResult;
				
				// The success step runs only for a non-empty RawResult; an error-free result with
				// an empty one is tracked as SUCCESS yet skips it.
				if ( callback != null )
				{
					callback();
				}
			}
			else
			{
				LastResponse = "Empty Response\n";
			}

			Debug.Log( result.ToString() );
        }
	}
}

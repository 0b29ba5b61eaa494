using UnityEngine;
using System.Collections;
using Assets.Script.Manager;
using UnityEngine.UI;
using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Data;

namespace Assets.Script.UI
{
	public class NewsListItem : MonoBehaviour
	{
		public GameObject icons;
		public Text newsText;
		public GameObject selected;
		[HideInInspector] public NewsListType newsType;
		[HideInInspector] public int belongRegionId;
		public CanvasGroup itemCanvas;
		public Image BgImage;
		[SerializeField] public Color redColor;
		[SerializeField] public Color blueColor;
		[SerializeField] public Color copColor;
		[SerializeField] public Color gaColor;
		[SerializeField] public Color rrColor;
		[SerializeField] public Color leoColor;
		[SerializeField] public Color shelterColor;

		private GameObject copObj;
		private GameObject gaObj;
		private GameObject rrObj;
		private GameObject leoObj;
		private GameObject shelterObj;

		private Image copProgress;
		private Image gaProgress;
		private Image rrProgress;
		private Image leoProgress;
		private Image shelterProgress;
		private Image currentProgress;
		private WorldReactionData wData;
		private CharacterLeo cLeo;
		private Animator completeAnim;

		private float itemWidth = 350;

		private bool isInitialized = false;
		private bool showPanel = false;
		private bool isActionSuccess = false;

		/// <summary>
		/// Must run before Add or IsComplete; until isInitialized is set, FixedUpdate, OnClick and
		/// IsComplete do nothing.
		/// </summary>
		public void Initialize (NewsListType newsType, int belongRegionId)
		{
			this.newsType = newsType;
			this.belongRegionId = belongRegionId;
		
		// Every icon group starts hidden and each case shows exactly one; SHELTER reuses the GA
		// icon and colour.
		shelterObj = icons.transform.FindChild("shelter").gameObject;
		leoObj = icons.transform.FindChild("leo").gameObject;
		rrObj = icons.transform.FindChild("RR").gameObject;
		gaObj = icons.transform.FindChild("GA").gameObject;
		copObj = icons.transform.FindChild("COP").gameObject;
		shelterObj.SetActive(false);
		leoObj.SetActive(false);
		rrObj.SetActive(false);
		gaObj.SetActive(false);
		copObj.SetActive(false);
		
		
		// Stays null for LEO and BUILD_SHELTER; for the reaction types it also stays null if no
		// matching active reaction exists, and the later dereferences would then throw.
		wData = null;

		switch (newsType) {
		case NewsListType.COP:
			for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++) {
				if (WorldManager.Instance.activeReactionList [i].type == WorldReactionType.COP_VOTE
					|| WorldManager.Instance.activeReactionList [i].type == WorldReactionType.COP_SCENARIO3) {
					wData = WorldManager.Instance.activeReactionList [i];
					break;
				}
			}
			
			BgImage.color = copColor;
			copObj.SetActive (true);
			currentProgress = copObj.transform.FindChild ("conferrence/progress").GetComponent<Image> ();
			completeAnim = copObj.transform.FindChild ("conferrence").GetComponent<Animator> ();

			// For COP the first active COP_VOTE or COP_SCENARIO3 reaction wins, whatever
			// belongRegionId is.
			newsText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_NewsList_Title_COP"), LocalizationManager.Instance.GetText ("LOC_City_" + wData.holdCityId));
			newsText.color = blueColor;
			break;
		case NewsListType.LEO:
			cLeo = CharacterManager.Instance.Leo;
			BgImage.color = leoColor;
			leoObj.SetActive (true);
			// LEO has no progress bar or completion animation, so Remove skips the result trigger
			// for it.
			currentProgress = null;
			completeAnim = null;
			
			newsText.text = LocalizationManager.Instance.GetText ("LOC_NewsList_Title_Leo");
			newsText.color = blueColor;
			break;
		case NewsListType.RR:
			for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++) {
				if (WorldManager.Instance.activeReactionList [i].type == WorldReactionType.REGION_REQUIREMENT
					&& WorldManager.Instance.activeReactionList [i].affectRegionId == belongRegionId) {
					wData = WorldManager.Instance.activeReactionList [i];
					break;
				}
			}
			
			BgImage.color = rrColor;
			rrObj.SetActive (true);
			currentProgress = rrObj.transform.FindChild ("IconContainer/Icon/Progress").GetComponent<Image> ();
			completeAnim = rrObj.transform.FindChild ("IconContainer").GetComponent<Animator> ();

			newsText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_NewsList_Title_RR"), LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + belongRegionId));
			newsText.color = redColor;
			break;
		case NewsListType.GA:
			for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++) {
				if (WorldManager.Instance.activeReactionList [i].type == WorldReactionType.GOVERNMENT_ACTION
					&& WorldManager.Instance.activeReactionList [i].affectRegionId == belongRegionId) {
					wData = WorldManager.Instance.activeReactionList [i];
					break;
				}
			}
			
			BgImage.color = gaColor;
			gaObj.SetActive (true);
			currentProgress = gaObj.transform.FindChild ("IconContainer/Icon/progress").GetComponent<Image> ();
			completeAnim = gaObj.transform.FindChild ("IconContainer").GetComponent<Animator> ();

			newsText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_NewsList_Title_GA"), LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + belongRegionId));
			newsText.color = blueColor;
			break;
		case NewsListType.SHELTER: //GA
			for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++) {
				if (WorldManager.Instance.activeReactionList [i].type == WorldReactionType.BUILD_SHELTER
					&& WorldManager.Instance.activeReactionList [i].shelterRegionId == belongRegionId) {
					wData = WorldManager.Instance.activeReactionList [i];
					break;
				}
			}
			
			BgImage.color = gaColor;
			gaObj.SetActive (true);
			currentProgress = gaObj.transform.FindChild ("IconContainer/Icon/progress").GetComponent<Image> ();
			completeAnim = gaObj.transform.FindChild ("IconContainer").GetComponent<Animator> ();
			
			newsText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_NewsList_Title_GA"), LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + belongRegionId));
			newsText.color = blueColor;
			break;
		case NewsListType.BUILD_SHELTER:
			BgImage.color = shelterColor;
			shelterObj.SetActive (true);
			// BUILD_SHELTER assigns no completeAnim, so Remove plays no success or fail trigger
			// for it.
			currentProgress = shelterObj.transform.FindChild ("IconContainer/Icon/progress").GetComponent<Image> ();
			
			newsText.text = LocalizationManager.Instance.GetText ("LOC_NewsList_Title_Shelter");
			newsText.color = blueColor;
			break;
		}

		// Handlers are added here and never removed in the shown code.
		EventManager.Instance.OnClickEarth += OnClickEarth;
		EventManager.Instance.OnClickScreen += OnClickScreen;
		isInitialized = true;
		}

		protected void OnClickScreen (object sender, ScreenClickEventArgs args)
		{
			showPanel = false;
		}
		
		protected void OnClickEarth (object obj, EarthClickEventArgs args)
		{
			showPanel = false;
		}

		void FixedUpdate ()
		{
			if (isInitialized) {

				float progress = 0f;
				switch (newsType) {
				case NewsListType.COP:
				case NewsListType.GA:
				case NewsListType.RR:
				case NewsListType.SHELTER:
				// Fill grows as the countdown falls, e.g. countdownTurn 3 of maxCountdown 12 gives
				// 1 - 0.25 = 0.75.
				progress = 1f - (float)wData.countdownTurn / wData.maxCountdown;
				currentProgress.fillAmount = progress;
				break;
			case NewsListType.BUILD_SHELTER:
				var region = WorldManager.Instance.GetRegionDictionary () [belongRegionId];
				// Progress follows the first shelter city that is not destroyed; if all are
				// destroyed the fill drops to 0.
				foreach (var id in region.NewShelterCityList) {
					var sNode = WorldManager.Instance.GetSourceNode (id);
					if (sNode.GetIsDestroyed ()) {
						continue;
					}
					
					progress = 1f - (float)sNode.ShelterCountDown / WorldManager.Instance.GlobalTable.ShelterBuildTime;
					break;
				}
					currentProgress.fillAmount = progress;
				break;
				case NewsListType.LEO:
					break;
				}
				
				// The panel opens one physics step after the click, and not during a tutorial
				// camera move; OnClickScreen or OnClickEarth in between cancels it.
				if (showPanel && !CameraControl.Instance.IsInTutorialMoving) {
					var ui = UIManager.Instance.GetPanel (UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
					switch (newsType) {
					case NewsListType.COP:
						ui.GetSourceIconDic [wData.holdCityId].OnClickCOP ();
						break;
					case NewsListType.RR:
						ui.GetRequirementIconDic [wData.affectRegionId].OnClick ();
						break;
					case NewsListType.GA:
						ui.GetGovernmentIconDic [wData.affectRegionId].OnClick ();
						break;
					case NewsListType.SHELTER:
						ui.GetGovernmentIconDic [wData.shelterRegionId].OnClick ();
						break;
					case NewsListType.BUILD_SHELTER:
						break;
					case NewsListType.LEO:
						break;
					}
					showPanel = false;
				}
			}
		}
		public void OnClick ()
		{
			// Clicks are ignored while a sequence runs or the disaster button is active.
			if (WorldManager.Instance.IsSequenceStart) {
				return;
			}

			if (DisasterManager.Instance.IsUIDisasterButtonActive ()) {
				return;
			}

			if (isInitialized) {
				switch (newsType) {
				case NewsListType.COP:
					CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetSourceNode (wData.holdCityId).transform.position, CameraControl.Instance.MinSize);

					showPanel = true;
					break; 
				case NewsListType.RR:
					CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetRegionDictionary () [wData.affectRegionId].linkPointObject.transform.position, CameraControl.Instance.MinSize);
					showPanel = true;
					break; 
				case NewsListType.GA:
					CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetRegionDictionary () [wData.affectRegionId].linkPointObject.transform.position, CameraControl.Instance.MinSize);
					showPanel = true;
					break;
				case NewsListType.SHELTER:
					CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetRegionDictionary () [wData.shelterRegionId].linkPointObject.transform.position, CameraControl.Instance.MinSize);
					showPanel = true;
					break;
				case NewsListType.BUILD_SHELTER:
					var region = WorldManager.Instance.GetRegionDictionary () [belongRegionId];
					// With more than one new shelter city the camera frames the region link point;
					// otherwise it goes to the single city, which needs the list to hold at least
					// one entry.
					if (region.NewShelterCityList.Count > 1) {
						CameraControl.Instance.SetCameraLookAt (region.linkPointObject.transform.position, CameraControl.Instance.MinSize);
					} else {
						CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetSourceNode (region.NewShelterCityList [0]).transform.position, CameraControl.Instance.MinSize);
					}
					break;
				case NewsListType.LEO:
					// cLeo.StaySourceId is -1 once Leo has left (IsComplete treats that as
					// finished): there is no city to look at then.
					if (cLeo.StaySourceId != -1)
						CameraControl.Instance.SetCameraLookAt (WorldManager.Instance.GetSourceNode (cLeo.StaySourceId).transform.position, CameraControl.Instance.MinSize);
					break;
				}
			}
		}

		public bool IsComplete ()
		{
			if (isInitialized) {
				float complete = 0f;
				switch (newsType) {
				case NewsListType.COP:
				case NewsListType.GA:
				case NewsListType.RR:
				// Reaction entries finish once their WorldReactionData leaves the active list; the
				// outcome is then read from wData.result.
				case NewsListType.SHELTER:
					if (!WorldManager.Instance.activeReactionList.Contains (wData)) {
						complete = 1f;
					}
					break;
				case NewsListType.BUILD_SHELTER:
					var region = WorldManager.Instance.GetRegionDictionary () [belongRegionId];
					bool isAllDestroyed = true;
					// Only the first city that is not destroyed is checked: it completes the entry
					// once its shelter is built.
					foreach (var id in region.NewShelterCityList) {
						var sNode = WorldManager.Instance.GetSourceNode (id);
						if (sNode.GetIsDestroyed ()) {
							continue;
						}
						isAllDestroyed = false;
						
						if (sNode.IsShelterBuilt) {
							complete = 1f;
						}
						break;
					}
					// When every shelter city is destroyed, or the list is empty, the entry
					// completes as a failure.
					if (isAllDestroyed) {
						isActionSuccess = false;
						complete = 1f;
					} else {
						isActionSuccess = true;
					}
					break;
				case NewsListType.LEO:
					if (cLeo.StaySourceId == -1) {
					complete = 1f;
				}
					break;
				}
				
				if (complete < 1f) {
					return false;
				}
				// Overrides the flag set above for the reaction types; BUILD_SHELTER and LEO keep
				// theirs because wData is null.
				if (wData != null) {
					isActionSuccess = wData.result == WorldReactionData.ResultType.SUCCESS;
				}
				return true;
			} else {
				return false;
			}
		}

		public void Add ()
		{
			Vector3 targetPos = transform.localPosition;
			targetPos.x += itemWidth;
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", targetPos, "isLocal", true, "time", 0.4f));
			// Fades in at 2 alpha per second, about 0.5 s, while sliding right over 0.4 s.
			itemCanvas.alpha = 0;
			StartCoroutine (Appear ());
		}

		public void Remove ()
		{
			if (completeAnim != null && currentProgress != null) {
				if (isActionSuccess) {
					completeAnim.SetTrigger ("success");
				} else {
					completeAnim.SetTrigger ("fail");
				}
			}
			StartCoroutine (Disappear ());
			// The fade waits 2 s and then runs at 1 alpha per second, so the object is destroyed
			// at 2.5 s, about half faded.
			Destroy (this.gameObject, 2.5f);
		}
		
		private IEnumerator Disappear ()
		{
			yield return new WaitForSeconds (2);

			while (itemCanvas.alpha > 0) {
				float alphaTemp;
				alphaTemp = itemCanvas.alpha;
				alphaTemp -= 1f * Time.deltaTime;
				if (alphaTemp < 0) {
					alphaTemp = 0f;
				}
				itemCanvas.alpha = alphaTemp;
				yield return null;
			}
		}

		private IEnumerator Appear ()
		{

			while (itemCanvas.alpha < 1) {
				float alphaTemp;
				alphaTemp = itemCanvas.alpha;
				alphaTemp += 2f * Time.deltaTime;
				if (alphaTemp > 1) {
					alphaTemp = 1f;
				}
				itemCanvas.alpha = alphaTemp;
				yield return null;
			}
		}

		/// <summary>
		/// Selected hides the highlight and UnSelected shows it.
		/// </summary>
		public void Selected ()
		{
			selected.SetActive (false);
		}

		public void UnSelected ()
		{
			selected.SetActive (true);
		}
	}
}

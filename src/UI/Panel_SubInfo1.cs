/*
 * Fills a Unity statistics panel for either one region or the whole world, and drives its curved
 * news list that reuses seven cards. Initialize copies the world flag and region from parentPanel,
 * builds the localization and colour lookups, and sums static city emissions per region. It then
 * runs either the region fill chain or the world fill chain, and each chain ends with
 * FillScrollNews, which filters the shared news list and loads up to seven cards. Every frame
 * Update moves the top or bottom card to the other end as the content scrolls, snaps the content
 * to whole rows once it slows, and bends each card's x along a circular arc. OnBeginDrag and
 * onEndDrag toggle the flag that keeps snapping off during a drag.
 */
#pragma warning disable 0108
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Localization;


namespace Assets.Script.UI
{
	public class Panel_SubInfo1: MonoBehaviour {
		//================================/
		//======入口
		//================================/
		void Start () {
		}
		void Awake () {
		}
		/// <summary>
		/// Must be assigned before Initialize, which copies isWorld and currentRegion from it once;
		/// later changes on the parent are not picked up.
		/// </summary>
		public Panel_Info parentPanel;

		/// <summary>
		/// Copied into locDic by Initialize; for a repeated type only the first entry is kept.
		/// FillNews indexes locDic by each news LocType, so every type that can appear in the news
		/// needs an entry or the indexer throws KeyNotFoundException.
		/// </summary>
		public LocTypeStruct[] localIdList;
		public Dictionary<ELocType, string> locDic = new Dictionary<ELocType, string>();
		/// <summary>
		/// Copied into colorDic the same way. The values are matched against the names of a card's
		/// first two children, and against "red", in SetNewsColor, so news types A to D each need
		/// an entry.
		/// </summary>
		public ColorTypeStruct[] colorTypeList;
		public Dictionary<ENewsType, string> colorDic = new Dictionary<ENewsType, string>();

		/// <summary>
		/// Exactly one of these roots is active: worldInfo in world mode, localInfo in region mode.
		/// </summary>
		public GameObject worldInfo;
		public GameObject localInfo;

		public Text newsTitle;
		public GameObject localRed;
		public GameObject localBlue;
		public GameObject worldRed;
		public GameObject worldBlue;
		/// <summary>
		/// Children are found by name: regionBar_ems needs "Value" and "bg_prgsbar", regionBar_aws
		/// and regionBar_lab need an "AwsSpeed" child with "Text", and the speed objects need
		/// "Text", "TextUnit" and "TextNA".
		/// </summary>
		public GameObject regionBar_ems;
		public GameObject regionBar_aws;
		public GameObject regionBar_lab;
		public GameObject regionTempSpeed;
		public GameObject worldTempSpeed;
		public GameObject regionAwsSpeed;
		public GameObject regionLabSpeed;
		public GameObject worldAwsSpeed;


		/// <summary>
		/// GetMaxEms has to run before the fill chains, because the emission bars divide by
		/// maxmaxEms and index maxEmsForRegion.
		/// </summary>
		public void Initialize (){
			isWorld = parentPanel.isWorld;
			currentRegion = parentPanel.currentRegion;

			// The dictionaries survive between calls, so a repeated Initialize skips types already
			// present instead of throwing on Add.
			for (int i = 0; i < localIdList.Length; i++){
				if (locDic.ContainsKey(localIdList[i].type)){
					continue;
				}
				locDic.Add(localIdList[i].type, localIdList[i].locId);
			}
			for (int i = 0; i < colorTypeList.Length; i++){
				if (colorDic.ContainsKey(colorTypeList[i].type)){
					continue;
				}
				colorDic.Add(colorTypeList[i].type, colorTypeList[i].color);
			}
			GetMaxEms();

			//仪表盘
			worldInfo.gameObject.SetActive(isWorld);
			localInfo.gameObject.SetActive(!isWorld);
			if (!isWorld) {
				InitializeRegionData();
			} else {
				InitializeWorldData();
			}
			
			//各种文本
			//Ems
			localRed.transform.FindChild("Text").GetComponent<Text>().text = 
				string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_Local_Content"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Attri_1"));
			
			//Rsch
			localBlue.transform.FindChild("RegionBar_aws").transform.FindChild("Text").GetComponent<Text>().text = 
				string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_Local_Content"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Attri_2"));
			
			//World
			worldRed.transform.FindChild("Text").GetComponent<Text>().text = 
				string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_World_Content"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Attri_1"));
			worldBlue.transform.FindChild("Text").GetComponent<Text>().text = 
				string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_World_Content"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Attri_2"));
			
			//TopNews
			if (isWorld) {
				newsTitle.text = 
					string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_World_Content"), LocalizationManager.Instance.GetText("LOC_Stat_UI_TopNews"));
			} else {
				newsTitle.text =
					string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_Local_Content"), LocalizationManager.Instance.GetText("LOC_Stat_UI_TopNews"));
			}

			// i runs 1 to 6 and writes abbreviation keys _1 to _6 into children 3 to 8 of worldRed
			// and worldBlue. FillWorldEms and FillWorldAws use the same children, child 3 +
			// (regionId - 1), for regions 1 to 6.
			for (int i = 1; i < 7; i++){
				worldRed.transform.GetChild(i + 2).transform.FindChild("Text").GetComponent<Text>().text =
					LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + i.ToString());
				worldBlue.transform.GetChild(i + 2).transform.FindChild("Text").GetComponent<Text>().text =
					LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + i.ToString());
			}
		}

		
		/// <summary>
		/// Key is the zero-based region position (region id 1 gives key 0). Value is the summed
		/// FinalPollution of that region's static cities.
		/// </summary>
		private Dictionary<int, float> maxEmsForRegion;
		/// <summary>
		/// Largest of the per-region sums and the common scale for every emission bar. GetMaxEms
		/// only raises it and never resets it, so a repeated call keeps the largest sum seen so
		/// far.
		/// </summary>
		private float maxmaxEms = 0f;
		/// <summary>
		/// Sums FinalPollution over runs of consecutive rows with the same BelongRegion, in the
		/// order Filter returns them, so rows must be grouped by region starting at 1. A row whose
		/// BelongRegion differs from k closes the run: k grows by one, the sum is stored under k -
		/// 2, and that row starts the next sum. Example with regions 1 to 6: the first region-2 row
		/// stores key 0, the first region-6 row stores key 4, and the code after the loop stores
		/// region 6 under key 5.
		/// </summary>
		private void GetMaxEms(){
			maxEmsForRegion = new Dictionary<int, float>();
			float sumEms = 0f;
			int k = 1;
			List<RegionCityStatic> regionCitys = new List<RegionCityStatic>();
			regionCitys = StaticDataManager.Instance.Filter<RegionCityStatic>(
				obj => {return true;}
			);
			foreach (var item in regionCitys){
				if (item.BelongRegion == k){
					sumEms += item.FinalPollution;
				} else {
					k++;
					if (maxmaxEms < sumEms){
						maxmaxEms = sumEms;
					}
					maxEmsForRegion.Add(k - 2, sumEms);
					if (k == 7) {
						break;
					}
					sumEms = item.FinalPollution;
				}
			}
			// The last open group is stored here and also takes part in the maxmaxEms
			// comparison.
			k++;
			if (maxmaxEms < sumEms){
				maxmaxEms = sumEms;
			}
			maxEmsForRegion.Add(k - 2, sumEms);
		}

		private Region currentRegion;
		/// <summary>
		/// Filled by FillWorldAws and only displayed by FillWorldResch, so InitializeWorldData must
		/// keep that order.
		/// </summary>
		private float worldRsch = 0f;
		private bool isWorld = false;
		/// <summary>
		/// True between OnBeginDrag and onEndDrag; while it is set, Update skips snapping.
		/// </summary>
		private bool isStartDrag = false;


		private void InitializeRegionData(){
			//Ems
			FillRegionEms();

			//Awareness
			FillRegionAws();

			//CarbonCycle
			FillRegionTemp();

			//FillRegionResch
			FillRegionResch();
			
			// FillScrollNews comes last in both chains and filters news by the isWorld and
			// currentRegion values set in Initialize.
			FillScrollNews();
		}
		private void InitializeWorldData(){
			//Ems
			FillWorldEms();

			//Awareness
			FillWorldAws();

			//CarbonCycle
			FillWorldTemp();

			//FillWorldResch
			FillWorldResch();

			FillScrollNews();
		}


		//基本数据 1. EMS
		private void FillRegionEms(){
			// Two layered bars. bg_prgsbar shows the region's total pollution against maxmaxEms,
			// and Value, drawn over it, shows current pollution as a share of that total.
			Image Ems_Image = regionBar_ems.transform.FindChild ("Value").GetComponent<Image>();
			Image Ems_ChildImage = regionBar_ems.transform.FindChild ("bg_prgsbar").GetComponent<Image>();
			float pollutionPoints = currentRegion.GetRegionPollutionPoints();
			float totalPollutionPoints = currentRegion.GetRegionTotalPollutionPoints();
			//被毁灭
			if (currentRegion.GetRegionDestroyed()){
				pollutionPoints = 0f;
			}

			Ems_ChildImage.fillAmount = Mathf.Clamp01(totalPollutionPoints / maxmaxEms);
			Vector2 tempSizeDelta = Ems_ChildImage.GetComponent<RectTransform>().sizeDelta;
			// Width runs from 85 at no emissions to 452 at maxmaxEms. Example: a total of half
			// maxmaxEms gives 0.5 * 367 + 85 = 268.5.
			tempSizeDelta.x = Mathf.Clamp01(totalPollutionPoints / maxmaxEms) * 367f + 85f;
			Ems_ChildImage.GetComponent<RectTransform>().sizeDelta = tempSizeDelta;

			float reduce = Mathf.Clamp01(pollutionPoints / totalPollutionPoints);
			Vector2 tempSizeDelta1 = Ems_Image.GetComponent<RectTransform>().sizeDelta;
			// Uses only the scaled part of the background (width minus 85), times 0.63, times the
			// current share. Example: a background of 268.5 with current pollution at half the
			// total gives (268.5 - 85) * 0.63 * 0.5 = 57.80.
			tempSizeDelta1.x = (tempSizeDelta.x - 85f) * 0.63f * reduce;
			Ems_Image.GetComponent<RectTransform>().sizeDelta = tempSizeDelta1;
		}
		private void FillRegionAws(){
			Image Aws_Image = regionBar_aws.transform.FindChild("Value").GetComponent<Image>();
			float totalAwarenessPoint = currentRegion.GetAwarenessStatsForHUD();
			// The HUD awareness stat is used directly as a 0 to 1 fill, clamped into that range.
			Aws_Image.fillAmount = Mathf.Clamp01(totalAwarenessPoint);


			//leo lab
			int leoLabCount = currentRegion.GetLeoLabCount();
			// Collects this region's source nodes that appear in the world's leo lab list, keyed
			// 0, 1, 2 in dictionary enumeration order.
			Dictionary<int, SourceNode> leoLabDic = new Dictionary<int, SourceNode> ();
			int k = 0;
			foreach(SourceNode item in currentRegion.sourceNodeDictionary.Values){
				if (WorldManager.Instance.PM_GetLeoLabList().Contains(item.m_sourceId)){
					leoLabDic.Add(k++, item);
				}
			}
			// Up to three name texts sit at children 2 to 4 of regionBar_lab, and slots past
			// leoLabCount are hidden. leoLabCount must not exceed the nodes found above, since
			// leoLabDic is indexed up to it.
			for (int i = 0; i < 3; i++){
				Text t = regionBar_lab.transform.GetChild(i + 2).GetComponent<Text>();
				if (i < leoLabCount){
					t.text = LocalizationManager.Instance.GetText("LOC_City_" + leoLabDic[i].m_sourceId.ToString());
					t.gameObject.SetActive(true);
				} else {
					t.gameObject.SetActive(false);
				}
			}
			// With no labs the whole lab bar is hidden, including the speed text that
			// FillRegionResch sets.
			if (leoLabCount == 0){
				regionBar_lab.gameObject.SetActive(false);
			} else {
				regionBar_lab.gameObject.SetActive(true);
			}
		}

		private void FillRegionTemp(){
			Text regionTempSpeedT = regionTempSpeed.transform.FindChild("Text").GetComponent<Text>();
			// Only the first GlobalTableStatic row is read, so the table must hold at least one
			// row.
			List<GlobalTableStatic> gT = StaticDataManager.Instance.Filter<GlobalTableStatic> (
				obj => {return true;});
			
			float EcoPoints = currentRegion.GetRegionPollutionPoints();
			float wPol = WorldManager.Instance.PollutionAmount;
			float MaxCarbon = gT[0].MaxCarbonAmount;
			float MaxTemp = gT[0].MaxTempature - gT[0].InitialTempature;
			float storedCarbon = WorldManager.Instance.GetStoredCarbonThisTurn;
			float spdTemp = 0f;
			// The region's share of world pollution scales the world's stored carbon. That carbon
			// is turned into temperature across the MaxTempature - InitialTempature range and
			// multiplied by 12. Example: a 25% share, storedCarbon / MaxCarbon = 0.1 and a range
			// of 4 give 12 * 0.25 * 0.1 * 4 = 1.20. With zero world pollution the speed stays 0.
			if (wPol != 0f) {
				spdTemp = 12f * (EcoPoints / wPol) * storedCarbon / MaxCarbon * MaxTemp;
			}
			regionTempSpeedT.text = "+" + spdTemp.ToString("F2");
			bool flag123 = false;
			// The test is on the formatted text, so any value that rounds to 0.00 shows TextNA
			// instead of a number and unit.
			if (spdTemp.ToString("F2") == "0.00") {
				flag123 = true;
			}
			regionTempSpeed.transform.FindChild("TextUnit").gameObject.SetActive(!flag123);
			regionTempSpeed.transform.FindChild("Text").gameObject.SetActive(!flag123);
			regionTempSpeed.transform.FindChild("TextNA").gameObject.SetActive(flag123);
		}
		private void FillRegionResch(){
			Text regionAwsSpeedT = regionBar_aws.transform.FindChild("AwsSpeed").transform.FindChild("Text").GetComponent<Text>();
			Text regionLabSpeedT = regionBar_lab.transform.FindChild("AwsSpeed").transform.FindChild("Text").GetComponent<Text>();
			List<GlobalTableStatic> gT = StaticDataManager.Instance.Filter<GlobalTableStatic> (
				obj => {return true;});
			float ppr = gT[0].PerBudgetResearchAwareness;
			float ppp = 0;
			switch (WorldManager.Instance.CurrentGamePhase){
			case GamePhase.Phase1:
				ppp = gT[0].P1PerBudgetModify;
				break;
			case GamePhase.Phase2:
				ppp = gT[0].P2PerBudgetModify;
				break;
			case GamePhase.Phase3:
			case GamePhase.Phase4:
			case GamePhase.NONE:
				ppp = gT[0].P3PerBudgetModify;
				break;
			}

			float bgig = gT[0].BioccsFullBudget;
			float currentAwareness = currentRegion.GetAwarenessStatsForHUD();
			float MaxAwareness = currentRegion.MaxAwareness;
			// Each source converts to 12 * clamp01(ccs / BioccsFullBudget * 100), which caps at 12
			// once ccs reaches a hundredth of the budget. Example: a budget of 1000 and ccsFromHud
			// of 5 give 12 * 0.5 = 6.00.
			float aFromHud = 12f * Mathf.Clamp01(currentRegion.ccsFromHud / bgig * 100f);
			float aFromLab = 12f * Mathf.Clamp01(currentRegion.ccsFromLab / bgig * 100f);
			// A destroyed region reports zero for both sources, which shows TextNA.
			if (currentRegion.GetRegionDestroyed()) {
				aFromHud = 0f;
				aFromLab = 0f;
			}
			//Rsch
			regionAwsSpeedT.text = "+" + aFromHud.ToString("F2");
			bool flag123 = false;
			if (aFromHud.ToString("F2") == "0.00") {
				flag123 = true;
			}
			regionAwsSpeed.transform.FindChild("Text").gameObject.SetActive(!flag123);
			regionAwsSpeed.transform.FindChild("TextUnit").gameObject.SetActive(!flag123);
			regionAwsSpeed.transform.FindChild("TextNA").gameObject.SetActive(flag123);
			
			//LeoLab
			flag123 = false;
			if (aFromLab.ToString("F2") == "0.00") {
				flag123 = true;
			}
			regionLabSpeedT.text = "+" + (aFromLab).ToString("F2");
			regionBar_lab.transform.FindChild("AwsSpeed").transform.FindChild("Text").gameObject.SetActive(!flag123);
			regionBar_lab.transform.FindChild("AwsSpeed").transform.FindChild("TextUnit").gameObject.SetActive(!flag123);
			regionBar_lab.transform.FindChild("AwsSpeed").transform.FindChild("TextNA").gameObject.SetActive(flag123);
			
			// Both research speed blocks are shown only once IsCCPStart is true; the texts above
			// are filled either way.
			if (WorldManager.Instance.IsCCPStart){
				regionBar_lab.transform.FindChild("AwsSpeed").gameObject.SetActive(true);
				regionBar_aws.transform.FindChild("AwsSpeed").gameObject.SetActive(true);
			} else {
				regionBar_lab.transform.FindChild("AwsSpeed").gameObject.SetActive(false);
				regionBar_aws.transform.FindChild("AwsSpeed").gameObject.SetActive(false);
			}
		}


		//World
		private void FillWorldEms(){
			// Regions 1 to 6 map to children 3 to 8 of worldRed and to keys 0 to 5 of
			// maxEmsForRegion. The region dictionary must hold ids 1 to 6, since a missing id
			// leaves rg null.
			for (int i = 0; i < 6; i++){
				Image Ems_Image = worldRed.transform.GetChild(i + 3).transform.FindChild ("Value").GetComponent<Image>();
				Image Ems_ChildImage = worldRed.transform.GetChild(i + 3).transform.FindChild ("bg_prgsbar").GetComponent<Image>();
				Region rg = null;
				WorldManager.Instance.GetRegionDictionary().TryGetValue(i + 1, out rg);
				float pollutionPoints = rg.GetRegionPollutionPoints();
				//被毁灭
				if (rg.GetRegionDestroyed()){
					pollutionPoints = 0f;
				}
				
				Vector2 tempSizeDelta = Ems_ChildImage.GetComponent<RectTransform>().sizeDelta;
				// Same 85 to 452 scale as the region bar, but sized by the region's static city
				// sum rather than its live total.
				tempSizeDelta.x = Mathf.Clamp01(maxEmsForRegion[i] / maxmaxEms) * 367f + 85f;
				Ems_ChildImage.GetComponent<RectTransform>().sizeDelta = tempSizeDelta;

				float reduce = Mathf.Clamp01(pollutionPoints / maxEmsForRegion[i]);
				Vector2 tempSizeDelta1 = Ems_Image.GetComponent<RectTransform>().sizeDelta;
				// The foreground factor here is 0.55, and the share is live pollution over the
				// static sum. Example: a region at maxmaxEms with 40% of it gives (452 - 85) *
				// 0.55 * 0.4 = 80.74.
				tempSizeDelta1.x = (tempSizeDelta.x - 85f) * 0.55f * reduce;
				Ems_Image.GetComponent<RectTransform>().sizeDelta = tempSizeDelta1;
			}
		}
		private void FillWorldAws(){
			// Reset first, because the loop below only adds to it.
			worldRsch = 0f;
			List<GlobalTableStatic> gT = StaticDataManager.Instance.Filter<GlobalTableStatic> (
				obj => {return true;});
			
			float ppr = gT[0].PerBudgetResearchAwareness;
			float ppp = 0;
			switch (WorldManager.Instance.CurrentGamePhase){
			case GamePhase.NONE:
			case GamePhase.Phase1:
				ppp = gT[0].P1PerBudgetModify;
				break;
			case GamePhase.Phase2:
				ppp = gT[0].P2PerBudgetModify;
				break;
			case GamePhase.Phase3:
			case GamePhase.Phase4:
				ppp = gT[0].P3PerBudgetModify;
				break;
			}

			float bgig = gT[0].BioccsFullBudget;

			for (int i = 0; i < 6; i++){
				Image Aws_Image = worldBlue.transform.GetChild(i + 3).transform.FindChild("Value").GetComponent<Image>();
				Region rg = null;
				WorldManager.Instance.GetRegionDictionary().TryGetValue(i + 1, out rg);
				float totalAwarenessPoint = rg.GetAwarenessStatsForHUD();
				//leo lab
				
				int leoLabCount = rg.GetLeoLabCount();
				
				float MaxAwareness = rg.MaxAwareness;

				if (!rg.GetRegionDestroyed()) {
					// Destroyed regions add nothing. Every other region adds the FillRegionResch
					// formula with both sources pooled, so six regions give at most 72.
					worldRsch += 12f * Mathf.Clamp01((rg.ccsFromHud + rg.ccsFromLab) / bgig * 100f);
				} 
				Aws_Image.fillAmount = Mathf.Clamp01(totalAwarenessPoint);
			}
		}


		private void FillWorldTemp(){
			Text worldTempSpeedT = worldTempSpeed.transform.FindChild("Text").GetComponent<Text>();
			List<GlobalTableStatic> gT = StaticDataManager.Instance.Filter<GlobalTableStatic> (
				obj => {return true;});
			float MaxCarbon = gT[0].MaxCarbonAmount;
			float MaxTemp = gT[0].MaxTempature - gT[0].InitialTempature;
			float storedCarbon = WorldManager.Instance.GetStoredCarbonThisTurn;
			// World version of FillRegionTemp without the pollution share. Example: storedCarbon /
			// MaxCarbon = 0.1 and a range of 4 give 12 * 0.1 * 4 = 4.80.
			float spdTemp = 12f * storedCarbon / MaxCarbon * MaxTemp;
			worldTempSpeedT.text = "+" + spdTemp.ToString("F2");
			bool flag123 = false;
			if (spdTemp.ToString("F2") == "0.00") {
				flag123 = true;
			}
			worldTempSpeed.transform.FindChild("Text").gameObject.SetActive(!flag123);
			worldTempSpeed.transform.FindChild("TextUnit").gameObject.SetActive(!flag123);
			worldTempSpeed.transform.FindChild("TextNA").gameObject.SetActive(flag123);
		}
		private void FillWorldResch(){
			Text worldAwsSpeedT = worldAwsSpeed.transform.FindChild("Text").GetComponent<Text>();
			//Rsch
			worldAwsSpeedT.text = "+" + worldRsch.ToString("F2");
			bool flag123 = false;
			if (worldRsch.ToString("F2") == "0.00") {
				flag123 = true;
			}
			worldAwsSpeed.transform.FindChild("TextUnit").gameObject.SetActive(!flag123);
			worldAwsSpeed.transform.FindChild("Text").gameObject.SetActive(!flag123);
			worldAwsSpeed.transform.FindChild("TextNA").gameObject.SetActive(flag123);

			// The whole world research block stays hidden until IsCCPStart is set.
			if (WorldManager.Instance.IsCCPStart){
				worldAwsSpeed.gameObject.SetActive(true);
			} else {
				worldAwsSpeed.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Slots are filled in sibling order, which ResetNewsVar has just restored, so slot i gets
		/// news i. At most seven news are loaded here, and Update brings in the rest while
		/// scrolling.
		/// </summary>
		private void FillScrollNews(){
			ResetNewsVar();
			for (int i = 0; i < newsList.Count; i++){
				if (i == 7) {
					break;
				}
				TopNews tpn = newsList[i];
				GameObject targetNewsCard = newsListObj.transform.GetChild(i).gameObject;
				FillNews(targetNewsCard, tpn);
			}
		}
			
		//0号默认在最上面
		public List<GameObject> newsCards = new List<GameObject>();
		/// <summary>
		/// Needs at least seven cards. Update reads a card's number from the fifth character of its
		/// name, and that digit is expected to match the card's position in this order.
		/// </summary>
		public GameObject newsListObj;
		public RectTransform newsListTran;

		/// <summary>
		/// Y of the top card; card i sits at -45 - 89 * i, so card 2 sits at -223.
		/// </summary>
		private float firstY = -45f;
		
		//滚动模块需要的参数
		public float eqY;
		/// <summary>
		/// A card whose tracked y equals eqY is placed at x = eqX, and cards further from eqY are
		/// pushed right along the arc.
		/// </summary>
		public float eqX;
		/// <summary>
		/// DealWithNews bends only cards within 320 of eqY, which keeps the square root argument
		/// positive while radius stays above 320.
		/// </summary>
		private float radius = 370f;
		private float diffY;					// currentPosY - prevPosY
		private float prevY;
		/// <summary>
		/// Snapping starts only when |curSpeed| is below this value and the distance to targetPos
		/// exceeds diffThreshold.
		/// </summary>
		public float speedThreshold;		//速度阈值
		public float diffThreshold;			//两个位置距离阈值
		/// <summary>
		/// The snap step is adjustSpeed * Time.deltaTime per frame.
		/// </summary>
		public float adjustSpeed;			//吸附速度
		/// <summary>
		/// Content y change per second, measured each frame after any snap step. Its sign picks the
		/// direction in which Update moves cards.
		/// </summary>
		private float curSpeed;
		private float curPos;
		private float prevPos;
		/// <summary>
		/// Row pitch of the list. The literals 89 and 44.5 (half of it) in ResetNewsVar and Update
		/// must change along with it.
		/// </summary>
		private float newsHeight = 89f;
		/// <summary>
		/// Largest scroll y that still fills the view: (newsCount - 5) * 89 with more than five
		/// news, so 267 for eight news; 0 otherwise.
		/// </summary>
		private float contentPosBottom;
		private bool objSettled = true;
		public GameObject scrollView;
		/// <summary>
		/// Snap target chosen in Update. The previous frame's value is used in the test that
		/// decides whether to snap.
		/// </summary>
		private float targetPos;
		private int newsCount = 1;
		/// <summary>
		/// topShowIndex and botShowIndex are card numbers, 0 to 6, for the first and fifth visible
		/// rows, set by UpdateShowingIndex.
		/// </summary>
		private int topShowIndex;
		/// <summary>
		/// newNewsIndex is the next news to load below the bottom card, and oldNewsIndex the one
		/// above the top card. With news 0 to 6 on the cards they start at 7 and -1, and both move
		/// by one per moved card.
		/// </summary>
		private int newNewsIndex = 7;
		private int oldNewsIndex = -1;
		private int botShowIndex = 4;
		/// <summary>
		/// Each child slot's y as seen in the viewport: the card's local y plus the scroll since
		/// ResetNewsVar. Entries shift whenever a card changes slot, so each entry follows its
		/// card.
		/// </summary>
		private List<float> prevYList = new List<float>();

		/// <summary>
		/// Date label colours: the red pair when SetNewsColor gets "red", the blue pair otherwise.
		/// </summary>
		private Color redBg = new Color(80f / 255, 0f / 255, 0f / 255, 1f);
		private Color redTxt = new Color(255f / 255, 98f / 255, 98f / 255, 1f);
		private Color blueBg = new Color(0f / 255, 63f / 255, 80f / 255, 1f);
		private Color blueTxt = new Color(36f / 255, 203f / 255, 244f / 255, 1f);

		//新闻的数据
		private List<TopNews> newsList = new List<TopNews>();

		/// <summary>
		/// Restores the starting layout and rebuilds newsList. It must run before any card is
		/// filled, because it deactivates every card and resets the indexes Update uses.
		/// </summary>
		private void ResetNewsVar(){
			prevYList.Clear();
			curSpeed = 0f;
			curPos = 0f;
			prevPos = 0f;
			contentPosBottom = 0f;
			targetPos = 0f;
			newsCount = 1;
			newNewsIndex = 7;
			oldNewsIndex = -1;
			topShowIndex = 0;
			botShowIndex = 4;
			for (int i = 0; i < 7; i++){
				newsCards[i].transform.SetSiblingIndex(i);
				newsCards[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(
					newsCards[i].GetComponent<RectTransform>().anchoredPosition.x, firstY - i * newsHeight);
			}
			
			//地区新闻初始化
			newsList.Clear();

			for (int i = 0; i < 7; i++){
				newsListObj.transform.GetChild(i).gameObject.SetActive(false);
			}
			// Keeps topNewsList order. Region mode takes news outside the WORLD area whose region
			// id matches currentRegion, and world mode takes news outside the REGION area. A
			// COP_SCENARIO2_WORLD news is taken in either mode, once.
			for (int i = 0; i < WorldManager.Instance.topNewsList.Count; i++){
				TopNews tpn = WorldManager.Instance.topNewsList[i];
				if ((!isWorld && tpn.GetNewsArea() != ENewsArea.WORLD && tpn.GetRegionId() == currentRegion.regionId) ||
				    tpn.GetLocType() == ELocType.COP_SCENARIO2_WORLD) {
					newsList.Add (tpn);
				} else if (isWorld && tpn.GetNewsArea() != ENewsArea.REGION){
					newsList.Add(tpn);
				}
			}
			newsCount = newsList.Count;

			if (newsCount > 5) {
				contentPosBottom = (newsCount - 5) * newsHeight;
			} else {
				contentPosBottom = 0f;
			}
			Vector2 tempSizeDelta = newsListObj.GetComponent<RectTransform>().sizeDelta;
			// Content height holds every news row, so ten news give 890, even though only seven
			// cards exist.
			tempSizeDelta.y = newsCount * 89;
			newsListObj.GetComponent<RectTransform>().sizeDelta = tempSizeDelta;



			// Scrolls back to the top, so the slot y values recorded next start from that
			// position.
			newsListTran.anchoredPosition = new Vector2(newsListTran.anchoredPosition.x, 0);

			for (int i = 0; i < 7; i++){
				prevYList.Add(newsListObj.transform.GetChild(i).transform.localPosition.y);
			}
			prevY = newsListTran.anchoredPosition.y;
		}

		/// <summary>
		/// Builds a card's text from the localized template for its LocType, filled with zero, one
		/// or two name arguments, then sets the colour and a month-and-year date.
		/// </summary>
		private void FillNews(GameObject newsCard, TopNews news){
			newsCard.gameObject.SetActive(true);

			ENewsType newsType = news.GetNewsType();
			ELocType locType = news.GetLocType();
			ENamePosition nameType = news.GetNamePos();
			DateTime dateTime = news.GetDateTime();
			string month = LocalizationManager.Instance.GetText("LOC_MONTH_" + dateTime.Month);
			string year = string.Format("{0:yyyy}", dateTime);

			string key1 = string.Empty;
			string key2 = string.Empty;
			// Name keys are localized only when there are exactly one or two; any other count
			// leaves both arguments empty.
			if (news.GetLocName() != null && news.GetLocName().Count != 0) {
				if (news.GetLocName().Count == 1) {
					key1 = news.GetLocName()[0];
					key1 = LocalizationManager.Instance.GetText(key1);
				} else if (news.GetLocName().Count == 2) {
					key1 = news.GetLocName()[0];
					key1 = LocalizationManager.Instance.GetText(key1);
					key2 = news.GetLocName()[1];
					key2 = LocalizationManager.Instance.GetText(key2);
				}
			}
			string ans = string.Empty;
			if (nameType == ENamePosition.NONE) {
				key1 = string.Empty;
				key2 = string.Empty;
			}
			if (locType == ELocType.PHASE_CHANGE){
				// A phase change passes its first name entry raw, without localization, so its
				// name list must not be empty.
				key1 = news.GetLocName()[0];
				key2 = string.Empty;
			}

			// The argument count follows which keys are non-empty, so a key that localizes to an
			// empty string also drops out here.
			if (key2 != string.Empty) {
				ans = string.Format(
					LocalizationManager.Instance.GetText(locDic[locType]),
					key1,
					key2);
			} else if (key1 != string.Empty) {
				ans = string.Format(
					LocalizationManager.Instance.GetText(locDic[locType]),
					key1);
			} else {
				ans = string.Format(
					LocalizationManager.Instance.GetText(locDic[locType]));
			}
				
			// Types A and B use the blue text child and C and D the red one. Any other type leaves
			// the text children unchanged but still gets the date.
			switch (newsType){
			case ENewsType.A:
			case ENewsType.B:
				SetNewsColor(newsCard, colorDic[newsType]);
				newsCard.transform.FindChild("Text_blue").GetComponent<Text>().text = ans;
				newsCard.transform.FindChild("Text_blue").gameObject.SetActive(true);
				newsCard.transform.FindChild("Text_red").gameObject.SetActive(false);
				break;
			case ENewsType.C:
			case ENewsType.D:
				SetNewsColor(newsCard, colorDic[newsType]);
				newsCard.transform.FindChild("Text_red").GetComponent<Text>().text = ans;
				newsCard.transform.FindChild("Text_red").gameObject.SetActive(true);
				newsCard.transform.FindChild("Text_blue").gameObject.SetActive(false);
				break;
			}
			
			newsCard.transform.FindChild("Date").transform.FindChild("Text").GetComponent<Text>().text = month + " " + year;
		}

		/// <summary>
		/// Shows whichever of the card's first two children has this name and hides the other.
		/// </summary>
		private void SetNewsColor(GameObject newsCard, string name){
			GameObject tempObj = null;
			for (int i = 0; i < 2; i++){
				tempObj = newsCard.transform.GetChild(i).gameObject;
				if (tempObj.name == name) {
					tempObj.gameObject.SetActive(true);
				} else {
					tempObj.gameObject.SetActive(false);
				}
			}
			tempObj = newsCard.transform.FindChild("Date").gameObject;
			if (name == "red") {
				tempObj.transform.FindChild("Image").GetComponent<Image>().color = redBg;
				tempObj.transform.FindChild("Text").GetComponent<Text>().color = redTxt;
			} else {
				tempObj.transform.FindChild("Image").GetComponent<Image>().color = blueBg;
				tempObj.transform.FindChild("Text").GetComponent<Text>().color = blueTxt;
			}
		}

		//smoothly update its status and control adjusting
		void Update () {
			//重新排序
			UpdateShowingIndex();

			// The order of steps matters. Show indexes come first, then card moving, snapping and
			// speed measurement. Arc placement comes last and uses the scroll change diffY
			// measured after snapping.
			curPos = newsListTran.anchoredPosition.y;
			// Cards only need to move when there are more news than the seven cards. Children 0
			// and 6 are the top and bottom cards in sibling order.
			if (newsCount > 7) {
				GameObject tempObj1 = newsListObj.transform.GetChild(0).gameObject;
				GameObject tempObj2 = newsListObj.transform.GetChild(6).gameObject;
				int indexOfobj1 = ExtractIntFromString(newsListObj.transform.GetChild(0).name);
				int indexOfobj2 = ExtractIntFromString(newsListObj.transform.GetChild(6).name);
				//上滑顶端
				if (((topShowIndex + 7 - indexOfobj1) % 7 > 1) && (curSpeed > 0f)) {
					GameObject newObj = newsListObj.transform.GetChild(0).gameObject;
					Vector2 GameObj_bot = newsListObj.transform.GetChild(6).GetComponent<RectTransform>().anchoredPosition;
					//add
					if (GameObj_bot.y - newsHeight > -89f * newsCount + 44f - 44.5f) {
						// After SetAsLastSibling the old bottom card is child 5, so the moved card
						// goes one row under it.
						newObj.transform.SetAsLastSibling();
						newObj.GetComponent<RectTransform>().anchoredPosition = 
							new Vector2(newsListObj.transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition.x,
							            newsListObj.transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition.y - newsHeight);
						oldNewsIndex++;
						FillNews(newObj, newsList[newNewsIndex++]);
						for (int i = 0; i < 6; i++){
							prevYList[i] = prevYList[i + 1];
						}
						// Slot y values move up by one, and the new last slot is one row below.
						prevYList[6] = prevYList[5] - newsHeight;
					}
				} else if (((indexOfobj2 + 7 - botShowIndex) % 7 > 1) && (curSpeed < 0f)) {
					//下滑底段
					GameObject newObj = newsListObj.transform.GetChild(6).gameObject;
					// Downward motion mirrors the upward case. The bottom card moves to the top
					// only while the top card is below the first row; the first row at -45 gives
					// -45 + 89 > 0 and stops it.
					Vector2 GameObj_top = newsListObj.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
					//add
					if (GameObj_top.y + newsHeight < 0) {
						newObj.transform.SetAsFirstSibling();
						newObj.GetComponent<RectTransform>().anchoredPosition = 
							new Vector2(newsListObj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x,
							            newsListObj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y + newsHeight);
						newNewsIndex--;
						// oldNewsIndex is the news just above the top card, so it is loaded and
						// both indexes step back by one.
						FillNews(newObj, newsList[oldNewsIndex--]);
						for (int i = 6; i > 0; i--){
							prevYList[i] = prevYList[i - 1];
						}
						prevYList[0] = prevYList[1] + newsHeight;
					}
				}
			}

			//吸附游戏对象
			if ((Mathf.Abs(curPos - targetPos) > diffThreshold) 
			    && (Mathf.Abs(curSpeed) < speedThreshold) 
			    && (!isStartDrag)) {
				// Runs only when the content is slow, away from targetPos and not being dragged.
				// Each branch caps the step so curPos does not pass targetPos.
				float speedInst = Time.deltaTime * adjustSpeed;
				//在顶部之上
				if (curPos < 0f) {
					// Pulled past the top, so the content returns to 0.
					targetPos = 0f;
					curPos += speedInst;
					if (curPos > targetPos) {
						curPos = targetPos;
					}
				} else if (curPos > contentPosBottom) {
					//在底部之下
					targetPos = 0f;
					// The target is 0, but the step is capped only below 0. So curPos falls by
					// speedInst each frame until it is at or under contentPosBottom, where the row
					// branches pick a target.
					curPos -= speedInst;
					if (curPos < targetPos) {
						curPos = targetPos;
					}
				} else if ((curPos % newsHeight) > 44.5) {
					// Snaps to the nearer row boundary: 150 is 61 past a row, more than half, so
					// the target is 178; 120 is 31 past, so the target is 89.
					targetPos = curPos - (curPos % newsHeight) + newsHeight;
					curPos += speedInst;
					if (curPos > targetPos) {
						curPos = targetPos;
					}
				} else if ((curPos % newsHeight) <= 44.5) {
					targetPos = curPos - (curPos % newsHeight);
					curPos -= speedInst;
					if (curPos < targetPos) {
						curPos = targetPos;
					}
				} else {
					// Reached only when curPos % newsHeight is NaN, since both comparisons above
					// are then false.
					Debug.LogWarning ("curPos = " + curPos);
				}
				newsListTran.anchoredPosition = new Vector2(newsListTran.anchoredPosition.x, curPos);
			

				if (curPos == targetPos) {
					// On arrival inertia is turned off and y is rounded to a whole number;
					// OnBeginDrag turns inertia back on.
					scrollView.GetComponent<ScrollRect>().inertia = false;
					newsListTran.anchoredPosition = new Vector2(newsListTran.anchoredPosition.x, Mathf.RoundToInt(newsListTran.anchoredPosition.y));
				}
			}

			Vector2 tempV2 = newsListTran.anchoredPosition;
			float currentPos = tempV2.y;
			// Measured after snapping, so snap motion counts toward curSpeed in the next frame.
			curSpeed = (currentPos - prevPos) / Time.deltaTime;
			prevPos = currentPos;

			float currentPosY = newsListTran.anchoredPosition.y;
			// DealWithNews adds this to every slot's tracked y.
			diffY = currentPosY - prevY;
			prevY = currentPosY;
			
			//处理0-6号新闻        
			GameObject tempNewsObj = null;
			//分别处理每个对象
			for (int i = 0; i < 7; i++) {
				// Placement goes by child slot, so prevYList must stay in sibling order.
				tempNewsObj = newsListObj.transform.GetChild(i).gameObject;
				DealWithNews(tempNewsObj, i);
			}
		}

		private int ExtractIntFromString(string str){
			// Reads the name's fifth character as a digit, so a name whose character at index 4 is
			// '3' gives 3. Names shorter than five characters throw IndexOutOfRangeException.
			return Convert.ToInt16 (str[4]) - Convert.ToInt16 ('0');
		}
		//重新排序newsListObj的小新闻
		private void UpdateShowingIndex() {
			// floor(y / 89) is the first visible row, and mod 7 turns it into the card holding
			// that row. y 400 gives card 4; y 700 gives row 7 and card 0. Scrolling above the top
			// makes it negative, which is clamped to 0.
			topShowIndex = Mathf.FloorToInt(newsListTran.anchoredPosition.y / newsHeight) % 7;
			if (topShowIndex < 0) {
				topShowIndex = 0;
			}
			// Five rows are visible, so the fifth row is four cards further on.
			botShowIndex = (topShowIndex + 4) % 7;
			// Past the last full page, the bottom is the card of the last news: ten news give 10 %
			// 7 - 1 = 2.
			if (newsListTran.anchoredPosition.y > newsHeight * (newsCount - 5)){
				botShowIndex = newsCount % 7 - 1;
			}
		}

		//处理一个新闻对象
		private void DealWithNews(GameObject tempNewsObj, int index) {
			float oldY = prevYList[index];
			float newY = oldY + diffY;
			if (Mathf.Abs(newY - eqY) <= 320f) {
				Vector2 tempVector2;
				// x = eqX + radius - sqrt(radius^2 - (newY - eqY)^2) puts the card on a circle
				// centred radius to the right of (eqX, eqY). At eqY the card sits at eqX; 320 away
				// it sits 370 - sqrt(34500), about 184.3, further right.
				float dis = Mathf.Sqrt(Mathf.Pow(radius, 2) - Mathf.Pow(newY - eqY, 2));
				tempVector2 = tempNewsObj.transform.localPosition;
				tempVector2.x = eqX + radius - dis;
				prevYList[index] = newY;
				tempNewsObj.transform.localPosition = tempVector2;
			} else {
				prevYList[index] = newY;
			}
		}
			
		//objsettle
		public void OnBeginDrag() {
			// Dragging stops snapping, and inertia is restored for the release after a snap has
			// switched it off.
			isStartDrag = true;
			scrollView.GetComponent<ScrollRect>().inertia = true;
		}

		/// <summary>
		/// Clears the drag flag, so Update may snap again once the content slows.
		/// </summary>
		public void onEndDrag() {
			objSettled = false;
			isStartDrag = false;
		}

	}

	
}

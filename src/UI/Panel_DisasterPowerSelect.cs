/*
 * Shows the disaster-power slot board, unlocks slots and routes slot clicks to the skill map or an
 * unlock popup. OnShowPanel first grants every slot whose config needs no price, no scenario, or a
 * cleared scenario difficulty, and saves once if any changed. It then rebuilds each node's "icon",
 * "add" and "lock" children from the samples and shows the one that matches the slot's state.
 * Clicking a slot records it in m_nCurrentEditSlotId, which the confirm purchase, the unlock
 * animation and the equip methods all read later. Slot ids are 1-based, and slot n maps to
 * NodeTrans[n-1] and to config list index n-1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.SaveLoad;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Cameras;

namespace Assets.Script.UI
{
	public class Panel_DisasterPowerSelect : UIPanelBase
	{
		/// <summary>
		/// Templates cloned into every node by OnShowPanel: LightSample becomes "icon", AddSample
		/// becomes "add" and GraySample becomes "lock".
		/// </summary>
		public GameObject LightSample;
		public GameObject AddSample;
		public GameObject GraySample;
		/// <summary>
		/// One transform per slot, in slot order, so slot id n lives at index n-1.
		/// </summary>
		public List<Transform> NodeTrans;

		public GameObject BtnDebugAddRP;
		public Text RPNumber;

		public GameObject UnLockPopup;
		public Text UnlockDesc;
		public Button ShopButton;
		public Button ConfirmButton;

		/// <summary>
		/// Slot last clicked; read later by the confirm, animation and equip calls, so it must be
		/// set by OnClickSlot first.
		/// </summary>
		private int m_nCurrentEditSlotId;

		public override UIPanelType GetPanelType()
		{
			return UIPanelType.DisasterPowerSelect;
		}

		public override UITimeType GetTimeType()
		{
			return UITimeType.Keep;
		}

		public override void OnShowPanel()
		{
			// 解鎖無限制的 Slot
			var hasChangedFlag = false;
			var emplowerSlotConfigList = Singleton<EmpowerSlotConfig>.Instance.GetItemList();
			// Config entry i describes slot i+1. For example, an entry with UnlockPrice 0 is
			// granted without further checks.
			for (var i = 0; i < emplowerSlotConfigList.Count; ++i) {
				var slotId = i + 1;
				if (SkillMapManager.Instance.UnlockedSlots.Contains(slotId)) {
					continue;
				}
				var item = emplowerSlotConfigList[i];
				if (item.UnlockPrice <= 0) {
					SkillMapManager.Instance.UnlockedSlots.Add(slotId);
					hasChangedFlag = true;
					continue;
				}
				var scenarioType = (EScenarioType) item.UnlockScenario;
				if (scenarioType == EScenarioType.NONE) {
					SkillMapManager.Instance.UnlockedSlots.Add(slotId);
					hasChangedFlag = true;
					continue;
				}
				var difficultyList = ScenarioManager.Instance.GetPassDifficulty(scenarioType);
				// A null list means no difficulty of that scenario has been passed, so the slot
				// stays locked.
				if (difficultyList != null && difficultyList.Contains((GameDifficulty) item.UnlockDiffculty)) {
					SkillMapManager.Instance.UnlockedSlots.Add(slotId);
					hasChangedFlag = true;
					continue;
				} 
			}
			if (hasChangedFlag) {
				Singleton<SaveLoadManager>.Instance.Save(true);
			}

			LightSample.SetActive(false);
			AddSample.SetActive(false);
			GraySample.SetActive(false);
			for (int i = 0; i < NodeTrans.Count; ++i)
			{
				Transform nodeTran = NodeTrans[i];
				int nSlotId = i + 1;
				// nSlotId is declared inside the loop, so each closure captures its own slot id
				// rather than the final loop value.
				UnityAction BtnAction = () => OnClickSlot(nSlotId);

				Transform iconTran = nodeTran.Find("icon");
				if (null != iconTran)
				{
					// Destroy only takes effect later in the frame, so detaching first keeps the
					// old child out of the Find lookups that follow.
					iconTran.SetParent(null);
					GameObject.Destroy(iconTran.gameObject);
				}
				GameObject lightObj = GameObject.Instantiate(LightSample);
				lightObj.name = "icon";
				lightObj.transform.SetParent(nodeTran);
				lightObj.transform.localScale = Vector3.one;
				lightObj.transform.localPosition = Vector3.zero;
				lightObj.GetComponent<Button>().onClick.AddListener(BtnAction);

				Transform addTran = nodeTran.Find("add");
				if (null != addTran)
				{
					addTran.SetParent(null);
					GameObject.Destroy(addTran.gameObject);
				}
				GameObject addObj = GameObject.Instantiate(AddSample);
				addObj.name = "add";
				addObj.transform.SetParent(nodeTran);
				addObj.transform.localScale = Vector3.one;
				addObj.transform.localPosition = Vector3.zero;
				addObj.GetComponent<Button>().onClick.AddListener(BtnAction);
				addObj.GetComponent<Animator>().enabled = false;

				Transform lockTran = nodeTran.Find("lock");
				if (null != lockTran)
				{
					lockTran.SetParent(null);
					GameObject.Destroy(lockTran.gameObject);
				}
				GameObject lockObj = GameObject.Instantiate(GraySample);
				lockObj.name = "lock";
				lockObj.transform.SetParent(nodeTran);
				lockObj.transform.localScale = Vector3.one;
				lockObj.transform.localPosition = Vector3.zero;
				lockObj.GetComponent<Button>().onClick.AddListener(BtnAction);
				lockObj.GetComponent<Animator>().enabled = false;

				lightObj.SetActive(false);
				addObj.SetActive(false);
				lockObj.SetActive(false);

				// Precedence is equipped skill (id above 0), then unlocked-but-empty, then locked.
				// A stored id of 0 counts as empty.
				if (SkillMapManager.Instance.EquippedSkillDic.ContainsKey(nSlotId) && SkillMapManager.Instance.EquippedSkillDic[nSlotId] > 0)
				{
					lightObj.SetActive(true);
					_RefreshSlotIcons(nSlotId, SkillMapManager.Instance.EquippedSkillDic[nSlotId]);
					continue;
				}

				if (SkillMapManager.Instance.UnlockedSlots.Contains(nSlotId))
				{
					addObj.SetActive(true);
					continue;
				}

				lockObj.SetActive(true);
			}
			// Shows the current red-planet balance, which is the currency used for slot unlock
			// prices.
			RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
			UnLockPopup.SetActive(false);
			BtnDebugAddRP.gameObject.SetActive(false);
		}

		public override void OnHidePanel()
		{

		}

		public void OnClickDebugAddRP()
		{
			// Adds 5 red planets and refreshes the counter. The button is hidden on every show.
			ScenarioManager.Instance.CurrentRedPlanetsNum += 5;
			RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
		}

		/// <summary>
		/// Returns to the difficulty popup and lets it take clicks again.
		/// </summary>
		public void OnClickCloseButton()
		{
			SoundManager.PlaySFX("ui_click_cancel");
            UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
			UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
			(UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Difficulty) as Panel_DifficultySelect).isForbitClick = false;
		}

		public void OnClickPlayButton()
		{
			SoundManager.PlaySFX("ui_general_click");
			UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
			// The difficulty popup is flagged against further clicks before EnterGame runs. The
			// cast assumes that panel is a Panel_DifficultySelect.
			var difficultyPanelLogic = UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Difficulty) as Panel_DifficultySelect;
			difficultyPanelLogic.isForbitClick = true;
			difficultyPanelLogic.EnterGame();
		}

		public void OnClickSlot(int nSlotId)
		{
			m_nCurrentEditSlotId = nSlotId;
			SoundManager.PlaySFX("ui_general_click");
			// Unlocked slots open the skill map for editing. Locked slots open the unlock popup
			// with either Confirm or Shop.
			if (SkillMapManager.Instance.UnlockedSlots.Contains(nSlotId))
			{
				UIGeneralManager.Instance.ShowPanel(UIPanelType.DisasterPowerSelect, false);
				UIGeneralManager.Instance.ShowPanel(UIPanelType.Skill_Map, true);
			}
			else
			{
				EmpowerSlotTableItem item = Singleton<EmpowerSlotConfig>.Instance.GetItem(nSlotId);
				if (item == null) { return; }

				UnLockPopup.SetActive(true);
				// With a price of 30, a balance of 30 shows Confirm, and a balance of 29 shows
				// Shop instead.
				if (ScenarioManager.Instance.CurrentRedPlanetsNum >= item.UnlockPrice)
				{
					ShopButton.gameObject.SetActive(false);
					ConfirmButton.gameObject.SetActive(true);

					Text text = ConfirmButton.GetComponentInChildren<Text>();
					text.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_Scenario_Unlock_Amount"), item.UnlockPrice);
					// Clearing first stops listeners from piling up across clicks, so one press
					// makes one purchase.
					ConfirmButton.onClick.RemoveAllListeners();
					ConfirmButton.onClick.AddListener(OnClickConfirmButton);
				}
				else
				{
					ConfirmButton.gameObject.SetActive(false);
					ShopButton.gameObject.SetActive(true);
				}
			}
			// The description is filled for unlocked slots too, even though the popup stays hidden
			// for them.
			EmpowerSlotTableItem rewardInfo = Singleton<EmpowerSlotConfig>.Instance.GetItem(nSlotId);
			if (rewardInfo != null)
			{
				string[] DifficultyKeyArray = { "LOC_UI_Difficulty_Easy_Btn", "LOC_UI_Difficulty_Normal_Btn", "LOC_UI_Difficulty_Hard_Btn" };
				// By default, UnlockScenario 2 gives "LOC_UI_Scenario_Title_03". Values 5 and 4
				// are mapped explicitly to keys 05 and 06.
				var scenarioKey = "LOC_UI_Scenario_Title_0" + (rewardInfo.UnlockScenario + 1);
                if (rewardInfo.UnlockScenario == 5)
                {
                    scenarioKey = "LOC_UI_Scenario_Title_05";
                }
                else if (rewardInfo.UnlockScenario == 4)
                {
                    scenarioKey = "LOC_UI_Scenario_Title_06";
                }
				// UnlockDiffculty is 1-based: 1, 2 and 3 select Easy, Normal and Hard.
				var difficultyText = LocalizationManager.Instance.GetText(DifficultyKeyArray[rewardInfo.UnlockDiffculty - 1]);
				var scenarioText = LocalizationManager.Instance.GetText(scenarioKey);
				var desceKey = LocalizationManager.Instance.GetText("LOC_DisasterPower_UnlockSlot");
				var descText = string.Format(desceKey, scenarioText, difficultyText, rewardInfo.UnlockPrice);
				UnlockDesc.text = descText;
			}
		}

		public void OnClickShopButton()
		{
			SoundManager.PlaySFX("ui_general_click");
			UnLockPopup.SetActive(false);
			// Records this panel and the POWER_SELECT entrance on the shop's static fields before
			// showing the shop.
			Panel_RedPlanet_Shop.PreviousPanelType = this.GetPanelType();
			Panel_RedPlanet_Shop.entrance = Entrance.POWER_SELECT;
			UIGeneralManager.Instance.ShowPanel(UIPanelType.RedPlanetShop, true);
			UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
		}

		public void OnClickConfirmButton()
		{
			SoundManager.PlaySFX("ui_general_click");
			UnLockPopup.SetActive(false);
			var item = Singleton<EmpowerSlotConfig>.Instance.GetItem(m_nCurrentEditSlotId);
			if (item == null) { return; }
			// Rechecks the balance and the unlock state, because the popup may have been opened
			// under different conditions.
			if (ScenarioManager.Instance.CurrentRedPlanetsNum < item.UnlockPrice) { return; }
			if (SkillMapManager.Instance.UnlockedSlots.Contains(m_nCurrentEditSlotId)) { return; }
			SkillMapManager.Instance.UnlockedSlots.Add(m_nCurrentEditSlotId);
			ScenarioManager.Instance.CurrentRedPlanetsNum -= item.UnlockPrice;
			RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
			SendPurchaseSlotToDataTrack(m_nCurrentEditSlotId);
			// The slot is recorded as unlocked and the price is deducted before the animation
			// plays.
			StartCoroutine(this.PlayUnlockAnimation());
		}

		/// <summary>
		/// 發送 DataTrack
		/// </summary>
		private void SendPurchaseSlotToDataTrack(int slotId)
        {
			var logData = new Dictionary<DataTrack.EDataTrackType,object>();
			logData.Add(DataTrack.EDataTrackType.Purchase_Unlock_Slot, slotId.ToString());
			DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.EmpowerSystem, logData);
		}


		/// <summary>
		/// Plays the lock and add animators together for 2 seconds, then stops the add animator and
		/// hides the lock, so the node ends showing only "add".
		/// </summary>
		public IEnumerator PlayUnlockAnimation()
		{
			Transform nodeTran = this.NodeTrans[m_nCurrentEditSlotId - 1];
			Transform lockTran = nodeTran.FindChild("lock");
			Transform addTran = nodeTran.FindChild("add");
			addTran.gameObject.SetActive(true);

			lockTran.GetComponent<Animator>().enabled = true;
			addTran.GetComponent<Animator>().enabled = true;
			
			yield return new WaitForSeconds(2.0f);

			addTran.GetComponent<Animator>().enabled = false;
			lockTran.gameObject.SetActive(false);
		}

		public void OnClickCancelButton()
		{
			UnLockPopup.SetActive(false);
		}

		public int GetCurrentEditSlot()
		{
			return this.m_nCurrentEditSlotId;
		}

		/// <summary>
		/// Returns 0 when nothing is recorded for the slot, the same value EquipSkillToSlot treats
		/// as empty.
		/// </summary>
		public int GetCurrentSlotIconID()
		{
			if (SkillMapManager.Instance.EquippedSkillDic.ContainsKey(m_nCurrentEditSlotId))
			{
				return SkillMapManager.Instance.EquippedSkillDic[m_nCurrentEditSlotId];
			}

			return 0;
		}

		public void EquipSkillToCurrentSlot(int nSkillID)
		{
			EquipSkillToSlot(this.m_nCurrentEditSlotId, nSkillID);
		}

		/// <summary>
		/// A skill id of 0 clears the slot back to "add". Any other id shows "icon" and loads that
		/// skill's sprite.
		/// </summary>
		public void EquipSkillToSlot(int nSlotID, int nSkillID)
		{
			Transform nodeTran = NodeTrans[nSlotID - 1];

			nodeTran.FindChild("icon").gameObject.SetActive(false);
			nodeTran.FindChild("add").gameObject.SetActive(false);
			nodeTran.FindChild("lock").gameObject.SetActive(false);

			if (0 == nSkillID)
			{
				nodeTran.FindChild("add").gameObject.SetActive(true);

				return;
			}

			nodeTran.FindChild("icon").gameObject.SetActive(true);

			_RefreshSlotIcons(nSlotID, nSkillID);
		}

		private void _RefreshSlotIcons(int nSlotId, int nSkillId)
		{
			// Out-of-range slot ids and skills without icon data leave the node unchanged.
			if (nSlotId < 1 || nSlotId > NodeTrans.Count) { return; }
			SkillMapIconData data = SkillMapManager.Instance.GetSkillMapIconData(nSkillId);
			if (data == null) { return; }
			Sprite iconSprite = Resources.Load<Sprite>(data.IconPathNormal);
			
			Transform nodeTran = NodeTrans[nSlotId - 1];
			// The sprite goes on the nested "icon" child inside the cloned "icon" node.
			Image iconNode = nodeTran.FindChild("icon/icon").GetComponent<Image>();
			iconNode.sprite = iconSprite;
		}
	}
}

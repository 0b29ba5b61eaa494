/*
 * Builds and maintains the world-map icons for this scenario's billboard: leo icons, a government
 * and a requirement icon per region, a source icon and a follower icon per source node, and harbor
 * icons. OnShowPanel first sets the game state from the panel's time type. Each icon set is built
 * only when its collection is empty, so later shows reuse what exists. Follower icons get their
 * strength and price values from one global table row. Each override calls the inherited behaviour
 * first and then applies the same action to every follower icon, keeping them in step with the
 * other icons.
 */
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using UnityEngine;

namespace Assets.Script.UI
{
	public class Panel_SourceBillboard_Scenario4 : Panel_SourceBillboard
	{
		public LeoFollowerIcon LeoFollowerIconPrefab;

		protected System.Collections.Generic.Dictionary<int, LeoFollowerIcon> _LeoFollowerDictionary = new System.Collections.Generic.Dictionary<int, LeoFollowerIcon>();

		public override void OnShowPanel()
		{
			// Points the panel's canvas at the earth UI camera on every show, so the icons are
			// drawn through that camera.
			GetComponent<Canvas>().worldCamera = Script.Cameras.CameraControl.Instance.earthUICamera;

			// The global table row chosen by WorldManager.GlobalTableReadLine is fetched once here
			// and supplies the strength and price values copied onto every follower icon below.
			GlobalTableStatic tempGT = Singleton<StaticDataManager>.GetInstance().Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);

			UITimeType UITime = GetTimeType();

			// The panel's time type decides the game state while it is shown; any value other than
			// the three listed leaves the state as it was.
			switch (UITime)
			{
			case UITimeType.StopGame:
				TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
				break;
			case UITimeType.StartGame:
				TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
				break;
			case UITimeType.EndGame:
				TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
				break;
			default:
				break;
			}

			// Leo icons are created once, one per entry of CharacterManager's LeoList, and each
			// keeps a reference back to this billboard; later shows reuse them as they are.
			if (leoIcons.Count == 0)
			{
				for (int i = 0; i < CharacterManager.Instance.LeoList.Count; i++)
				{
					LeoIcon tempLeoIcon = Instantiate(LeoIconPrefab);
					tempLeoIcon.transform.SetParent(LeoContainer.transform);
					tempLeoIcon.LeoObj = CharacterManager.Instance.LeoList[i];
					tempLeoIcon.billBoard = this;
					tempLeoIcon.Initialize();

					leoIcons.Add(tempLeoIcon);
				}
			}

			// An empty source icon dictionary is the signal to build every region and source icon
			// from scratch; the government and requirement dictionaries are cleared with it so all
			// three are rebuilt in step.
			if (_SourceIconDictionary == null || _SourceIconDictionary.Count == 0)
			{
				_SourceIconDictionary.Clear();
				_governmentIconDic.Clear();
				_requirementIconDic.Clear();

				foreach (Data.Region regionObj in WorldManager.Instance.GetRegionDictionary().Values)
				{
					GovernmentIcon tempGovernmentIcon = Instantiate(GovernmentIconPrefab);
					tempGovernmentIcon.transform.SetParent(RegionContainer.transform);
					tempGovernmentIcon.regionId = regionObj.regionId;
					tempGovernmentIcon.regionObj = null;
					tempGovernmentIcon.Initialize();
					// Names carry the region id, for example region 3 gives Government_3_Icon.
					tempGovernmentIcon.gameObject.name = "Government_" + tempGovernmentIcon.regionId + "_Icon";
					_governmentIconDic.Add(regionObj.regionId, tempGovernmentIcon);

					RequirementIcon tempRequirementIcon = Instantiate(RequirementIconPrefab);
					tempRequirementIcon.regionId = regionObj.regionId;
					tempRequirementIcon.transform.SetParent(RegionContainer.transform);
					tempRequirementIcon.regionObj = null;
					tempRequirementIcon.Initialize();
					tempRequirementIcon.gameObject.name = "Requirement_" + tempRequirementIcon.regionId + "_Icon";
					_requirementIconDic.Add(regionObj.regionId, tempRequirementIcon);

					foreach (SourceNode sourceObj in regionObj.sourceNodeDictionary.Values)
					{
						SourceIcon tempSourceIcon = Instantiate(SourceIconPrefab);
						tempSourceIcon.transform.SetParent(SourceContainer.transform);

						tempSourceIcon.SourceObj = sourceObj.gameObject;
						tempSourceIcon.gameObject.name = "City_" + sourceObj.m_sourceId + "_Icon";
						// Dictionary.Add throws on a repeated key, so each source id must be
						// unique across all regions; the follower dictionary below is keyed the
						// same way.
						_SourceIconDictionary.Add(sourceObj.m_sourceId, tempSourceIcon);

						// Each source node also gets one follower icon, tied to both its city icon
						// and the node itself.
						LeoFollowerIcon tempLFIcon = Instantiate(LeoFollowerIconPrefab);
						tempLFIcon.transform.SetParent(LeoContainer.transform);
						tempLFIcon.cityIcon = tempSourceIcon;
						tempLFIcon.cityObj = sourceObj;

						// The table's Strength values go into the fields named ...Wait, and its
						// Price values into the matching price fields.
						tempLFIcon.specialFollowerWait = tempGT.SpecialFollowerStrength;
						tempLFIcon.ccsFollowerWait = tempGT.CCSFollowerStrength;
						tempLFIcon.awarenessFollowerWait = tempGT.AwarenessFollowerStrength;
						tempLFIcon.carbonFollowerWait = tempGT.CarbonFollowerStrength;
						tempLFIcon.CarbonFollowerPrice = tempGT.CarbonFollowerPrice;
						tempLFIcon.AwarenessFollowerPrice = tempGT.AwarenessFollowerPrice;
						tempLFIcon.CCSFollowerPrice = tempGT.CCSFollowerPrice;
						tempLFIcon.SpecialFollowerPrice = tempGT.SpecialFollowerPrice;

						tempLFIcon.gameObject.name = "City_" + sourceObj.m_sourceId + "_Follower_Icon";
						tempLFIcon.Initialize();
						_LeoFollowerDictionary.Add(sourceObj.m_sourceId, tempLFIcon);

						// The icon's sprite is moved under the source object, lifted along its
						// local Y axis by ZOffset and turned to face the earth's centre;
						// Initialize runs only after this placement.
						tempSourceIcon.SourceSprite.transform.SetParent(tempSourceIcon.SourceObj.transform);
						tempSourceIcon.SourceSprite.transform.localPosition = new Vector3(0, tempSourceIcon.ZOffset, 0);
						tempSourceIcon.SourceSprite.transform.LookAt(Cameras.CameraControl.Instance.EarthCenterPosition);

						tempSourceIcon.Initialize();
					}
				}
			}
			else
			{
				// On later shows only the source icons are re-initialized; government, requirement
				// and follower icons keep their current state.
				foreach (System.Collections.Generic.KeyValuePair<int, SourceIcon> icon in _SourceIconDictionary)
				{
					icon.Value.Initialize();
				}
			}

			// Visibility is re-evaluated for each source on every show, whichever branch ran
			// above.
			foreach (SourceIcon tempSourceIcon in _SourceIconDictionary.Values)
			{
				bool displayFlag = WorldManager.Instance.ShouldDisplaySourceIcon(tempSourceIcon.source.m_sourceId);
				tempSourceIcon.OnShowHideSourceIconCanvas(displayFlag);
			}

			// Harbor icons are likewise built once, into a fresh dictionary keyed by harbor id.
			if (harborIcons == null || harborIcons.Count == 0)
			{
				harborIcons = new System.Collections.Generic.Dictionary<int, HarborIcon>();

				foreach (Data.HarborData harborData in WorldManager.Instance.harborDatas.Values)
				{
					HarborIcon harborIcon = Instantiate(HarborIconPrefab);
					harborIcon.transform.SetParent(HaborContainer.transform);
					harborIcon.Initialize(harborData.Id,harborData.HarborObj);
					harborIcons.Add(harborData.Id, harborIcon);
				}
			}
			_IsIconHide = false;
		}

		protected override void _UpdateWorldRequirementIcon()
		{
			base._UpdateWorldRequirementIcon();
			// After the base update, each follower icon is refreshed and then placed under
			// ButtonContainer while both it and its panel container are active, and under
			// LeoContainer otherwise; the parent checks keep SetParent from running when nothing
			// would change.
			foreach (LeoFollowerIcon leoFollowerIcon in _LeoFollowerDictionary.Values)
			{
				leoFollowerIcon.UpdateLeoIcon();
				if (leoFollowerIcon.gameObject.activeSelf && leoFollowerIcon.panelContainer.activeSelf)
				{
					//canvas panel is active
					if (leoFollowerIcon.transform.parent != ButtonContainer.transform)
					{
						leoFollowerIcon.transform.SetParent(ButtonContainer.transform);
					}
				}
				else
				{
					if (leoFollowerIcon.transform.parent != LeoContainer.transform)
					{
						leoFollowerIcon.transform.SetParent(LeoContainer.transform);
					}
				}
			}
		}

		protected override void _SetWorldRequiremtnIcon(bool value)
		{
			base._SetWorldRequiremtnIcon(value);
			foreach (LeoFollowerIcon leoFollowerIcon in _LeoFollowerDictionary.Values)
			{
				// Each follower icon must carry a CanvasGroup, whose interactable flag follows the
				// value passed in.
				leoFollowerIcon.GetComponent<CanvasGroup>().interactable = value;
			}
		}

		protected override void _DestroyWorldRequirementIcon()
		{
			base._DestroyWorldRequirementIcon();
			foreach (LeoFollowerIcon leoFollowerIcon in _LeoFollowerDictionary.Values)
			{
				leoFollowerIcon.OnDestroyIcon();
			}
		}

		public override void HideBillboardPopupPanels()
		{
			base.HideBillboardPopupPanels();
			foreach (LeoFollowerIcon leoFollowerIcon in _LeoFollowerDictionary.Values)
			{
				leoFollowerIcon.HidePopup();
			}
		}

		public override void HideIconsForGameEnd()
		{
			base.HideIconsForGameEnd();
			foreach (LeoFollowerIcon leoFollowerIcon in _LeoFollowerDictionary.Values)
			{
				// Follower icons are deactivated rather than destroyed, so they stay in the
				// dictionary.
				leoFollowerIcon.gameObject.SetActive(false);
			}
		}
	}
}

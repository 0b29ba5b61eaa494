/*
 * Pays out one update of each pending currency-awareness entry for a scenario 5 region, scaling
 * profit by the share of intact sources and raising research awareness. Import/export entries pay
 * into their harbor's uncollected currency and other entries into the region's own; entries whose
 * harbor is inactive or whose change has finished are dropped after the loop. The money pack
 * effect's ring speed follows only the region's own gain.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.SaveLoad;
using Assets.Script.Manager;
using Assets.Script.Data;

namespace Assets.Script.Data
{
    public class Region_Scenario5 : Region, ISerializableData
    {

        #region Constructor, Destruction and Intialization

        public Region_Scenario5() : base() { }

        #endregion //Constructor, Destruction and Intialization

        protected override void _UpdateCurrencyAwareness()
        {
            // With nothing pending the money pack is hidden and _showTime is not advanced.
            if (currencyAwarenessDatas.Count == 0) {
                _ShowHideMoneyPack(false, true);
                return;
            }

            float increaseValue = 0;
            List<CurrencyAwarenessData> currencyAwarenessDatasEraseList = new List<CurrencyAwarenessData>();

            float activeSourceCount = 0;

            foreach (var source in sourceNodeDictionary.Values)
            {
                if (!source.GetIsDestroyed())
                {
                    activeSourceCount++;
                }
            }
            // This is the share of intact sources, e.g. 3 of 4 gives 0.75. An empty source
            // dictionary has none destroyed, so it gives the full share.
            float transfer = sourceNodeDictionary.Count > 0 ? activeSourceCount / sourceNodeDictionary.Count : 1f;

            foreach (var data in currencyAwarenessDatas)
            {
                var ability = AbilityManager.Instance.AbilityDictionary[data.id];
                if (ability.skillType == SkillType.IMPORT_EXPORT)
                {
                    // The harbor key combines region and link, e.g. region 3 with link 2 gives
                    // 302.
                    int tempId = regionId * 100 + ability.affectLink;
                    var harborData = WorldManager.Instance.harborDatas[tempId];

                    if (harborData.IsActive)
                    {
                        harborData.currencyNotCollect += data.UpdateProfit() * transfer;
                        _IncreaseResearchAwareness(data.UpdateAwareness());
                    }
                    else
                    {
                        // An inactive harbor gets no profit or awareness from this entry, and the
                        // entry is dropped.
                        currencyAwarenessDatasEraseList.Add(data);
                    }
                }
                else
                {
                    var dataValue = data.UpdateProfit() * transfer;
                    _currencyNotCollect += dataValue;
                    increaseValue += dataValue;
                    _IncreaseResearchAwareness(data.UpdateAwareness());
                }
                // The Contains check keeps an inactive-harbor entry from being listed twice.
                if (!currencyAwarenessDatasEraseList.Contains(data) && data.IsFinishedChange())
                {
                    currencyAwarenessDatasEraseList.Add(data);
                }
            }

            if (moneyPackVFX != null)
            {
                moneyPackVFX.OnUpdateRingSpeed(increaseValue);
                if (increaseValue <= 0)
                {
                    _ShowHideMoneyPack(false,true);
                }
            }
            // Removal waits until after the loop because changing a list during a foreach over it
            // throws.
            foreach (var data in currencyAwarenessDatasEraseList)
            {
                currencyAwarenessDatas.Remove(data);
            }

            currencyAwarenessDatasEraseList.Clear();
            _showTime += 1;
        }
 
    }
}

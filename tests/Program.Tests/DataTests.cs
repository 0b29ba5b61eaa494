/*
 * Checks the static data a fresh start loads: id and predicate lookups on StaticDataManager, the
 * region culture link maps read both ways, the achievement table's answer for a repeated or
 * unknown id, and CsvReaderAdapter on a small inline CSV. Each test starts in its own new data
 * folder.
 */
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J2: the static tables that the start loads.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void J2_StartLoadsTablesThatAnswerGetAndFilter()
        {
            GameRun.Start(GameRun.NewDataFolder());

            RegionTableStatic region = StaticDataManager.Instance.Get<RegionTableStatic>(1);
            Assert.Equal("LOC_Region_Name_01", region.LocName);
            // An id with no row gives null rather than an error, and a filter that matches nothing
            // gives an empty list.
            Assert.Null(StaticDataManager.Instance.Get<RegionTableStatic>(99));
            List<AbilityCollectionStatic> tradeLines = StaticDataManager.Instance.Filter<AbilityCollectionStatic>(a => a.SkillType == 2);
            Assert.Equal(6, tradeLines.Count);
            Assert.Empty(StaticDataManager.Instance.Filter<AbilityCollectionStatic>(a => a.BelongRegion == 99));

            // Region culture links come from RegionCultureLinkTableStatic, both ways.
            Assert.Contains(3, RegionLinkStatic.GetRegionCulturalLinkDic()[1]);
            Assert.Contains(1, RegionLinkStatic.GetRegionCulturalRevLinkDic()[3]);
        }

        [Fact]
        public void AchievementTableKeepsTheLastRowOfAnIdAndAnUnknownIdIsNull()
        {
            GameRun.Start(GameRun.NewDataFolder());

            // Id 2 has more than one row in the table; the item returned carries the values of the
            // last of them.
            AchievementTableItem item = AchievementTableConfig.Instance.GetItem(2);
            Assert.Equal("ACH_SCENARIO1_HARD", item.AchievementID);
            Assert.Null(AchievementTableConfig.Instance.GetItem(404));
        }

        [Fact]
        public void CsvReaderReadsQuotedCellsAndTreatsEmptyCellsAsZero()
        {
            // BodyLineCount leaves out the header row, the quoted cell keeps its comma, and the
            // empty last Value cell reads as 0.
            CsvReaderAdapter reader = new CsvReaderAdapter("ID,Name,Value\n1,\"a, b\",\n2,c,7\n", false);

            Assert.Equal(2, reader.BodyLineCount);
            Assert.Equal("a, b", reader.GetString("Name", 0));
            Assert.Equal(0, reader.GetInt("Value", 0));
            Assert.Equal(7, reader.GetInt("Value", 1));
        }
    }
}

/*
 * Builds per-type lists of world reactions from the static table and tracks the reactions that are
 * running, the IDs of finished ones and running tallies in a CurrentWorldReaction. Reactions are
 * added to activeReactionList from elsewhere. Each period, UpdatePerPeriod advances every active
 * reaction. When one completes, it moves the reaction's ID to the used list, bumps the world-wide
 * counters and, while that kind's tally reads exactly 1, posts a scrolling HUD headline or queues
 * a news panel. Serialize and Deserialize save and restore the active list, used IDs and tallies
 * under string keys made from SaveLoadItem numbers.
 */
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.Utilities;
using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Manager
{
    public class WorldReactionManager : ISerializableData
    {
        /// <summary>
        /// Keyed by the WorldReactionType integer from the static table. Each list holds one
        /// WorldReactionData per table row of that type. Reset leaves this dictionary untouched.
        /// </summary>
        public Dictionary<int, List<WorldReactionData>> reactionDictionaryByType = new Dictionary<int, List<WorldReactionData>>();
        /// <summary>
        /// Reactions still in progress. UpdatePerPeriod removes an entry once CheckComplete reports
        /// it finished.
        /// </summary>
        public List<WorldReactionData> activeReactionList = new List<WorldReactionData>();
        /// <summary>
        /// IDs of reactions that have completed, whether they succeeded or failed. One ID is added
        /// per completion.
        /// </summary>
        public List<int> usedReactionList = new List<int>();
        /// <summary>
        /// Per-kind tallies (copTimes, governmentActionTimes, regionRequirementTimes,
        /// shelterBuildTimes) that gate the once-only news items below.
        /// </summary>
        public CurrentWorldReaction currentWorldReaction = new CurrentWorldReaction();

        /// <summary>
        /// The dictionary is not cleared here, so each call appends another WorldReactionData for
        /// every table row. The call then finishes with Reset.
        /// </summary>
        public void Initialize()
        {
            // The always-true predicate makes Filter return every WorldReactionTableStatic row.
            List<WorldReactionTableStatic> worldReactionStaticList = StaticDataManager.Instance.Filter<WorldReactionTableStatic>(obj => true);
            int worldReactionCount = worldReactionStaticList.Count;
            for (int i = 0; i < worldReactionCount; i++)
            {
                var staticData = worldReactionStaticList[i];
                WorldReactionData data = new WorldReactionData();
                data.initializeStaticProperty(staticData);
                // The first row of a type creates its list. Later rows of the same type are
                // appended in table order.
                if (!reactionDictionaryByType.ContainsKey(staticData.WorldReactionType))
                {
                    reactionDictionaryByType[staticData.WorldReactionType] = new List<WorldReactionData>();
                }
                reactionDictionaryByType[staticData.WorldReactionType].Add(data);
            }
            // Reset runs after the lookup is built so that runtime state starts empty while the
            // static data stays in place.
            Reset();
        }
        public void Reset()
        {
            // The tallies are replaced with a fresh object rather than zeroed field by field.
            currentWorldReaction = new CurrentWorldReaction();
            activeReactionList.Clear();
            usedReactionList.Clear();
        }

        public void UpdatePerPeriod()
        {
            // While a world sequence is running, the whole period is skipped: no reaction advances
            // or completes, and no counters change.
            if (WorldManager.Instance.IsSequenceStart)
                return;

            // The loop walks backward because completed reactions are removed mid-loop. Removing
            // the item at i only shifts items that were already visited.
            for (int i = activeReactionList.Count - 1; i >= 0; i--)
            {
                var reactionData = activeReactionList[i];
                // The reaction advances before CheckComplete, so it can finish in the same period
                // in which it advanced.
                reactionData.UpdatePerPeriod();
                if (reactionData.CheckComplete())
                {
                    // The ID is recorded before the result is examined, so successes and failures
                    // both end up in usedReactionList.
                    usedReactionList.Add(reactionData.Id);
                    activeReactionList.Remove(reactionData);

                    // Any result other than SUCCESS falls to the failure branch.
                    if (reactionData.result == WorldReactionData.ResultType.SUCCESS)
                    {
                        // Only successful reactions reach UpdateReaction. The ==1 checks below
                        // read the tallies after this call.
                        currentWorldReaction.UpdateReaction(reactionData);
                        switch (reactionData.type)
                        {
                            case WorldReactionType.COP_VOTE:
                                // The world-wide total counts every completed COP_VOTE, whether or
                                // not news is shown.
                                WorldManager.Instance.EarthActionTotalTimes++;
                                if (currentWorldReaction.copTimes == 1)   // Only display once.
                                {
                                    // Raising the tally past 1 consumes the single display. For
                                    // example, copTimes 1 shows the news and becomes 2, and a
                                    // later completion finds 2 and shows nothing.
                                    currentWorldReaction.copTimes++;
                                    // In this branch the popup is used only to assemble the
                                    // scrolling-news text through its title and
                                    // GetObjNameContents. It is not added to PanelNewsList.
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.objNames = new List<string>();

                                    newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleComplete);
                                    newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentComplete);
                                    newsPopup.objNames.Add(reactionData.locGroupName);
                                    newsPopup.imgIndex = reactionData.pictureComplete;
                                    newsPopup.hostExpression = reactionData.hostExpressionComplete;
                                    newsPopup.panelStyle = 1;

                                    // The headline is the localized title combined with the
                                    // contents of objNames, which here holds only the group name.
                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());

                                    // The `as` cast yields null if the HUD panel is not a
                                    // Panel_InGameHUD, and the call on the next line would then
                                    // throw.
                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }
                                break;
                            // COP_SCENARIO3 shares copTimes with COP_VOTE, so whichever of the two
                            // first completes with the tally at 1 uses up the single display for
                            // both.
                            case WorldReactionType.COP_SCENARIO3:
                                WorldManager.Instance.EarthActionTotalTimes++;
                                if (currentWorldReaction.copTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.copTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.objNames = new List<string>();

                                    newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleComplete);
                                    newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentComplete);
                                    // A region name is added only for a positive
                                    // reduceCarbonRegionId. Otherwise objNames stays empty and the
                                    // title is formatted with no names.
                                    if (reactionData.reduceCarbonRegionId > 0)
                                    {
                                        // This is an unlocalized key built from the ID; for
                                        // example, region 3 gives "LOC_UI_Ability_Tab_Abbr_3".
                                        newsPopup.objNames.Add("LOC_UI_Ability_Tab_Abbr_" + reactionData.reduceCarbonRegionId);
                                    }
                                    newsPopup.imgIndex = reactionData.pictureComplete;
                                    newsPopup.hostExpression = reactionData.hostExpressionComplete;
                                    newsPopup.panelStyle = 1;

                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());

                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }
                                break;
                            case WorldReactionType.GOVERNMENT_ACTION:

                                // The top-news entry is added for every successful government
                                // action, before and independent of the once-only check.
                                reactionData.AddGAToTopNews();

                                WorldManager.Instance.EarthActionTotalTimes++;
                                if (currentWorldReaction.governmentActionTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.governmentActionTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.objNames = new List<string>();

                                    newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleComplete);
                                    newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentComplete);
                                    // Names are added region first, then group, and FormatNewsText
                                    // receives them in that order.
                                    newsPopup.objNames.Add("LOC_UI_Ability_Tab_Abbr_" + reactionData.affectRegionId);
                                    newsPopup.objNames.Add(reactionData.locGroupName);
                                    newsPopup.imgIndex = reactionData.pictureComplete;
                                    newsPopup.hostExpression = reactionData.hostExpressionComplete;
                                    newsPopup.panelStyle = 1;

                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());

                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }

                                break;
                            case WorldReactionType.REGION_REQUIREMENT:
                                // Region requirements bump RRTime instead of
                                // EarthActionTotalTimes.
                                WorldManager.Instance.RRTime += 1;
                                if (currentWorldReaction.regionRequirementTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.regionRequirementTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.objNames = new List<string>();

                                    newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleComplete);
                                    newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentComplete);
                                    newsPopup.objNames.Add("LOC_UI_Ability_Tab_Abbr_" + reactionData.affectRegionId);
                                    newsPopup.objNames.Add(reactionData.locGroupName);
                                    newsPopup.imgIndex = reactionData.pictureComplete;
                                    newsPopup.hostExpression = reactionData.hostExpressionComplete;
                                    // Unlike the other success cases, this one uses panel style 0
                                    // and formats the localized content rather than the title into
                                    // the headline.
                                    newsPopup.panelStyle = 0;

                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.content, newsPopup.GetObjNameContents());

                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }

                                break;
                            case WorldReactionType.BUILD_SHELTER:

                                WorldManager.Instance.EarthActionTotalTimes++;
                                if (currentWorldReaction.shelterBuildTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.shelterBuildTimes++;

                                    // The loop below reads NewShelterCityList directly from the
                                    // returned region, so a region lookup that returns null would
                                    // throw here.
                                    var affectedRegion = WorldManager.Instance.TryGetRegionByRegionId(reactionData.shelterRegionId);
                                    String builtShelterCityNames = String.Empty;
                                    // This joins unlocalized city keys with commas; for example,
                                    // cities [12, 7] give "LOC_City_12, LOC_City_7". Here the list
                                    // is read but not cleared.
                                    for (int cityIndex = 0; cityIndex < affectedRegion.NewShelterCityList.Count; cityIndex++ )
                                    {
                                        if (cityIndex != 0)
                                            builtShelterCityNames += ", ";
                                        builtShelterCityNames += "LOC_City_" + affectedRegion.NewShelterCityList[cityIndex];
                                    }

                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.objNames = new List<string>();

                                    newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleComplete);
                                    newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentComplete);
                                    newsPopup.objNames.Add("LOC_UI_Ability_Tab_Abbr_" + reactionData.shelterRegionId);
                                    newsPopup.objNames.Add(builtShelterCityNames);
                                    newsPopup.imgIndex = reactionData.pictureComplete;
                                    newsPopup.hostExpression = reactionData.hostExpressionComplete;
                                    newsPopup.panelStyle = 1;

                                    // Instead of a HUD headline, the shelter news is inserted at
                                    // index 0 of PanelNewsList, ahead of anything already queued.
                                    NewsManager.Instance.PanelNewsList.Insert(0, newsPopup);
                                }                       
                                break;
                        }
                    }
                    else
                    {
                        switch (reactionData.type)
                        {
                            case WorldReactionType.COP_VOTE:
                                // Failures count toward both the total and the failure tally.
                                WorldManager.Instance.EarthActionTotalTimes++;
                                WorldManager.Instance.EarthActionFailTimes++;
                                if (currentWorldReaction.copTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.copTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    // Panel style 0 is set before the branch because both outcomes
                                    // below share it.
                                    newsPopup.panelStyle = 0;
                                    newsPopup.objNames = new List<string>();

                                    // The outcome text depends on the held city: a destroyed city
                                    // selects the Destroy title, content, picture and expression,
                                    // and a surviving one selects the Cancel set.
                                    if (WorldManager.Instance.GetSourceNode(reactionData.holdCityId).GetIsDestroyed())
                                    {
                                        newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleDestroy);
                                        newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentDestroy);
                                        newsPopup.objNames.Add("LOC_City_" + reactionData.holdCityId);
                                        newsPopup.imgIndex = reactionData.pictureDestroy;
                                        newsPopup.hostExpression = reactionData.hostExpressionDestroy;
                                    }
                                    else
                                    {
                                        newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleCancel);
                                        newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentCancel);
                                        newsPopup.objNames.Add("LOC_City_" + reactionData.holdCityId);
                                        newsPopup.imgIndex = reactionData.pictureCancel;
                                        newsPopup.hostExpression = reactionData.hostExpressionCancel;
                                    }

                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());
                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }
                                break;
                            case WorldReactionType.COP_SCENARIO3:
                                WorldManager.Instance.EarthActionTotalTimes++;
                                WorldManager.Instance.EarthActionFailTimes++;
                                // This uses the same copTimes tally as COP_VOTE, so the two
                                // failure kinds also share one display.
                                if (currentWorldReaction.copTimes == 1)   // Only display once.
                                {
                                    currentWorldReaction.copTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.panelStyle = 0;
                                    newsPopup.objNames = new List<string>();

                                    if (WorldManager.Instance.GetSourceNode(reactionData.holdCityId).GetIsDestroyed())
                                    {
                                        newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleDestroy);
                                        newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentDestroy);
                                        newsPopup.objNames.Add("LOC_City_" + reactionData.holdCityId);
                                        newsPopup.imgIndex = reactionData.pictureDestroy;
                                        newsPopup.hostExpression = reactionData.hostExpressionDestroy;
                                    }
                                    else
                                    {
                                        newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleCancel);
                                        newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentCancel);
                                        newsPopup.objNames.Add("LOC_City_" + reactionData.holdCityId);
                                        newsPopup.imgIndex = reactionData.pictureCancel;
                                        newsPopup.hostExpression = reactionData.hostExpressionCancel;
                                    }

                                    string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());

                                    Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panelInGameHUD.AddScrollingNews(1, text);
                                }                                
                                break;
                            case WorldReactionType.GOVERNMENT_ACTION:
                                WorldManager.Instance.EarthActionTotalTimes++;
                                WorldManager.Instance.EarthActionFailTimes++;
                                if (currentWorldReaction.governmentActionTimes == 1)   // Only display once.
                                {
                                    // The tally is raised before the condition below is tested, so
                                    // the single display is used up even when nothing is shown.
                                    currentWorldReaction.governmentActionTimes++;
                                    NewsPopup newsPopup = new NewsPopup();
                                    newsPopup.ID = 0;
                                    newsPopup.priorityType = SequencePriorityType.MUST_SHOW;
                                    newsPopup.tutorialType = TutorialType.NONE;
                                    newsPopup.affectWorldType = "0";
                                    newsPopup.lastTime = 10;
                                    newsPopup.delayTime = 0;
                                    newsPopup.panelStyle = 0;
                                    newsPopup.objNames = new List<string>();

                                    // The cancel headline appears only if the affected region
                                    // survives and there is either no held city (ID 0) or the held
                                    // city survives. The dictionary indexer throws if
                                    // affectRegionId is absent.
                                    if (!WorldManager.Instance.GetRegionDictionary()[reactionData.affectRegionId].GetRegionDestroyed() &&
                                       (reactionData.holdCityId == 0 || !WorldManager.Instance.GetSourceNode(reactionData.holdCityId).GetIsDestroyed()))
                                    {
                                        newsPopup.title = LocalizationManager.Instance.GetText(reactionData.locTitleCancel);
                                        newsPopup.content = LocalizationManager.Instance.GetText(reactionData.locContentCancel);
                                        newsPopup.objNames.Add("LOC_UI_Ability_Tab_Abbr_" + reactionData.affectRegionId);
                                        newsPopup.objNames.Add(reactionData.locGroupName);
                                        newsPopup.imgIndex = reactionData.pictureCancel;
                                        newsPopup.hostExpression = reactionData.hostExpressionCancel;

                                        string text = NewsManager.Instance.FormatNewsText(newsPopup.title, newsPopup.GetObjNameContents());

                                        Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                        panelInGameHUD.AddScrollingNews(1, text);
                                    }
                                }
                                break;
                            case WorldReactionType.BUILD_SHELTER:
                                {
                                    var affectedRegion = WorldManager.Instance.TryGetRegionByRegionId(reactionData.shelterRegionId);
                                    String builtShelterCityNames = String.Empty;
                                    // This variant joins localized city names, for example "CityA,
                                    // CityB", and then empties the region's new-shelter list so
                                    // the next shelter reaction starts from an empty list.
                                    for (int cityIndex = 0; cityIndex < affectedRegion.NewShelterCityList.Count; cityIndex++)
                                    {
                                        if (cityIndex != 0)
                                            builtShelterCityNames += ", ";
                                        builtShelterCityNames += LocalizationManager.Instance.GetText("LOC_City_" + affectedRegion.NewShelterCityList[cityIndex]);
                                    }
                                    affectedRegion.NewShelterCityList.Clear();

                                    WorldManager.Instance.EarthActionTotalTimes++;
                                    WorldManager.Instance.EarthActionFailTimes++;
                                    // In the failure case the tally advances without any news
                                    // being posted.
                                    if (currentWorldReaction.shelterBuildTimes == 1)   // Only display once.
                                    {
                                        currentWorldReaction.shelterBuildTimes++;
                                    }
                                    break;
                                }
                            // A failed region requirement changes no counters and posts nothing.
                            case WorldReactionType.REGION_REQUIREMENT:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a save item into the string of its numeric value; for example, USEDREACTIONLIST
        /// gives "1". Renumbering SaveLoadItem changes the keys that saved data is looked up under.
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Each active reaction serializes itself into its own object. The used IDs and the tallies
        /// are stored under their own keys.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            var dictionary = new Dictionary<string, object>();
            var datas = new List<object>();
            for (int i = 0; i < activeReactionList.Count; i++)
            {
                var item = activeReactionList[i].Serialize(context);
                datas.Add(item);
            }
            dictionary[T(SaveLoadItem.ACTIVEREACTIONLIST)] = datas;
            // The list itself is stored, not a copy of its elements.
            dictionary[T(SaveLoadItem.USEDREACTIONLIST)] = usedReactionList;
            dictionary[T(SaveLoadItem.CURRENTWORLDREACTION)] = currentWorldReaction.Serialize(context);
            return dictionary;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // If the value is not a List<object>, `as` yields null and the loop condition skips
            // restoring active reactions.
            var datas = data[T(SaveLoadItem.ACTIVEREACTIONLIST)] as List<object>;
            // Restored items are appended to activeReactionList, so any reactions already in it
            // remain alongside them.
            for (int i = 0; datas != null && i < datas.Count; i++)
            {
                var item = new WorldReactionData();
                // Each element is wrapped in a CWDictionary before the new WorldReactionData reads
                // it.
                var tempData = new CWDictionary<string, object>(datas[i] as Dictionary<string, object>);
                item.Deserialize(context, tempData);
                activeReactionList.Add(item);
            }
            var usedReaction = data[T(SaveLoadItem.USEDREACTIONLIST)] as List<object>;
            for (int i = 0; usedReaction != null && i < usedReaction.Count; i++)
            {
                // Convert.ToInt32 accepts any numeric boxed value, such as long or double. A
                // non-numeric element throws.
                usedReactionList.Add(Convert.ToInt32(usedReaction[i]));
            }
            var reaction = new CWDictionary<string, object>(data[T(SaveLoadItem.CURRENTWORLDREACTION)] as Dictionary<string, object>);
            // The tallies are read into the existing currentWorldReaction instance rather than a
            // new one.
            currentWorldReaction.Deserialize(context, reaction);
        }

        /// <summary>
        /// The numeric values here are the save keys that T produces.
        /// </summary>
        enum SaveLoadItem
        {
            ACTIVEREACTIONLIST = 0,
            USEDREACTIONLIST = 1,
            CURRENTWORLDREACTION = 2,
        }
    }
}

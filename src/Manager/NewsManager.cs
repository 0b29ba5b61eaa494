/*
 * Queues in-game news and hints and decides, each period, which of them reach the screen. There
 * are four queues: small top-left news, scrolling HUD news, popup news and hint popups.
 * OnUpdatePerPeriod first runs OnUpdateAll, which shows due items, and then counts down each
 * queued item's delay and lifetime. A popup whose affect-type string holds a non-zero code does
 * not show its table text. Instead it picks a reaction from WorldManager's tables and records it
 * in WorldManager's shared state (active list, used list, per-kind counters). It also posts HUD
 * scrolling text, news-list entries and sometimes a big popup. All text goes through
 * FormatNewsText, which fills up to three names into format placeholders, and only the scrolling
 * queue is saved and restored.
 */
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Scene component with one live instance reachable through Instance. Initialize must run
    /// before the first update pass because the small-news paths read the global table it loads.
    /// </summary>
    public class NewsManager : MonoBehaviour
    {
        /// <summary>
        /// Claimed by the first Awake and released in OnDestroy only by the instance that holds it.
        /// </summary>
        private static NewsManager _instance;

        /// <summary>
        /// Reads null before any Awake has run and after the holding instance has been destroyed,
        /// so callers reaching it from other components depend on that lifetime.
        /// </summary>
        public static NewsManager Instance
        {
            get { return _instance; }
        }


        /// <summary>
        /// Items for the small top-left panel. Both passes show only entries with mustHave set and
        /// delayTime 0. Unlike the other three lists, Initialize and Reset leave this one
        /// untouched, so its entries survive a reset, and it is not saved.
        /// </summary>
        public List<NewsSmall> SmallNewsList = new List<NewsSmall>();

        /// <summary>
        /// HUD ticker items. Entries are flagged isBroadcasted once sent rather than removed, so
        /// the list keeps every item until Initialize or Reset. It is the only queue written by
        /// Serialize.
        /// </summary>
        public List<NewsScrolling> ScrollNewsList = new List<NewsScrolling>();

        /// <summary>
        /// Popup news. An entry with a non-empty title carries its own title and content strings;
        /// otherwise its ID selects a NewsHintStatic row and its affectWorldType may turn it into a
        /// world reaction.
        /// </summary>
        public List<NewsPopup> PanelNewsList = new List<NewsPopup>();

        /// <summary>
        /// Hint popups. In each pass they are checked before PanelNewsList, and a shown hint stops
        /// the popup-news scan for that pass; they are shown with the hint flag set.
        /// </summary>
        public List<HintPopup> PanelHintList = new List<HintPopup>();

        /// <summary>
        /// Global settings row loaded in Initialize; supplies SmallNewsMinInterval and
        /// SmallNewsLifetime to both small-news overloads.
        /// </summary>
        private GlobalTableStatic globalTable;
        /// <summary>
        /// How many of the highest-awareness region entries GOVERNMENT_ACTION picks from at random,
        /// capped at the list size. With 3 and five entries, only the first three can be chosen.
        /// </summary>
        public int awarenessCandidateCount = 3;
        /// <summary>
        /// How many of the top hit-ranked reactions COP_VOTE and GOVERNMENT_ACTION pick from at
        /// random, capped at the list size.
        /// </summary>
        public int abilityCandidateCount = 3;


        /// <summary>
        /// CityHealthPoint threshold for the COP city pick. If any alive city reaches it, cities
        /// below it are dropped; if none do, every alive city stays eligible. With healths 150, 420
        /// and 380 the highest is 420, so only the 420 city remains.
        /// </summary>
        public int poppulationLimit = 400;
        

        /// <summary>
        /// The first instance to wake claims the static slot. A later one destroys only this
        /// component, not its GameObject, and returns before touching the slot.
        /// </summary>
        private void Awake()
        {
            if (_instance != null)
            {
                Destroy(this);
                return;
            }
            _instance = this;
        }

        /// <summary>
        /// Clears the static slot when this instance holds it, so Instance reads null after destruction.
        /// </summary>
        void OnDestroy()
        {
            // The guard keeps a destroyed duplicate, which never held the slot, from clearing the
            // live instance's reference.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Loads the global row at WorldManager's GlobalTableReadLine and gives the scroll, popup
        /// and hint queues fresh lists. SmallNewsList keeps whatever it held.
        /// </summary>
        public void Initialize()
        {
            globalTable = Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);
            ScrollNewsList = new List<NewsScrolling>();
            PanelNewsList = new List<NewsPopup>();
            PanelHintList = new List<HintPopup>();
            Reset();
        }


        /// <summary>
        /// Empties the scroll, popup and hint queues; SmallNewsList is not cleared here.
        /// </summary>
        public void Reset()
        {
            ScrollNewsList.Clear();
            PanelNewsList.Clear();
            PanelHintList.Clear();
        }

        /// <summary>
        /// The must-have pass runs first. Only when it shows no popup does the general pass run,
        /// which also accepts items without mustHave. The ticker is served on every call either
        /// way.
        /// </summary>
        public void OnUpdateAll()
        {
            // OnUpdateMustHave's result covers popups only, so a small news item shown there does
            // not stop OnUpdateNewsHint from running.
            if (!OnUpdateMustHave())
            {
                OnUpdateNewsHint();
            }
            OnUpdateScrollingNews();
        }

        /// <summary>
        /// Reports whether a must-have hint or popup is due now (delayTime 0). For table-driven
        /// items that carry an affect type, the answer also requires that the reaction kind has not
        /// fired yet. The first due hint wins; popups are scanned only when no hint qualifies.
        /// </summary>
        public bool HasMustHave()
        {
            bool result = false;
            string affectType = "";
            string title = "";
            int realAffectType = 0;
            TutorialType tutorialType = TutorialType.NONE;
            for (int i = 0; i < PanelHintList.Count; i++) 
            {
                // Only the first due must-have hint is inspected; its title stays empty because
                // hints carry no title field here.
                if (PanelHintList[i].mustHave && PanelHintList[i].delayTime == 0) 
                {
                    affectType = PanelHintList[i].affectWorldType;
                    tutorialType = PanelHintList[i].tutorialType;
                    result = true;
                    break;
                }
            }
            // Popups are considered only when no hint matched, so a due hint's affect type and
            // tutorial type take precedence.
            if (!result) 
            {
                for (int i = 0; i < PanelNewsList.Count; i++)
                {
                    if (PanelNewsList[i].mustHave && PanelNewsList[i].delayTime == 0)
                    {
                        title = PanelNewsList[i].title;
                        affectType = PanelNewsList[i].affectWorldType;
                        tutorialType = PanelNewsList[i].tutorialType;
                        result = true;
                        break;
                    }
                }
            }
            //title == string.Empty to judge where news from which table.
            //if news from world_reaction_table, then check times
            if (result && affectType != string.Empty && title == string.Empty)
            {
                // Several codes separated by ';' mean one is chosen at random. For "105;210",
                // Random.Range(0, 2) yields 0 or 1, so 105 or 210 each has an equal chance. A
                // non-numeric part makes int.Parse throw.
                string[] affectNames = affectType.Split(';');

                if (affectNames.Length > 1)
                {
                    realAffectType = int.Parse(affectNames[Random.Range(0, affectNames.Length)]);
                }
                else
                {
                    // A single code is parsed as it stands. The enclosing condition already
                    // excludes the empty string, so this branch always parses.
                    realAffectType = affectType == string.Empty ? 0 : int.Parse(affectType);
                }

                // The code's hundreds band selects the reaction kind; for example, 250 falls in
                // 200–299 and becomes GOVERNMENT_ACTION. Codes 400–499, below 100 or 800 and above
                // stay NONE here, which leaves result true.
                WorldReactionType reactionType = WorldReactionType.NONE;
                if (realAffectType >= 100 && realAffectType < 200)
                {
                    reactionType = WorldReactionType.COP_VOTE;
                }
                else if (realAffectType >= 200 && realAffectType < 300)
                {
                    reactionType = WorldReactionType.GOVERNMENT_ACTION;
                }
                else if (realAffectType >= 300 && realAffectType < 400)
                {
                    reactionType = WorldReactionType.REGION_REQUIREMENT;
                }
                else if (realAffectType >= 500 && realAffectType < 600)
                {
                    reactionType = WorldReactionType.MODIFIED_ABOVE_BOARD;
                }
                else if (realAffectType >= 600 && realAffectType < 700)
                {
                    reactionType = WorldReactionType.BUILD_SHELTER;
                }
                else if (realAffectType >= 700 && realAffectType < 800)
                {
                    reactionType = WorldReactionType.COP_SCENARIO3;
                }
                // A kind whose fire counter is already non-zero turns result false, so a must-have
                // of that kind counts only while its counter is 0. Both COP kinds share copTimes.
                // MODIFIED_ABOVE_BOARD has no counter check and keeps result true.
                switch (reactionType)
                {
                    case WorldReactionType.COP_VOTE:
                    case WorldReactionType.COP_SCENARIO3:
                        {
                            if (WorldManager.Instance.currentWorldReaction.copTimes != 0)
                            {
                                result = false;
                            }
                        }
                        break;
                    case WorldReactionType.GOVERNMENT_ACTION:
                        {
                            if (WorldManager.Instance.currentWorldReaction.governmentActionTimes != 0)
                            {
                                result = false;
                            }
                        }
                        break;
                    case WorldReactionType.REGION_REQUIREMENT:
                        {
                            if (WorldManager.Instance.currentWorldReaction.regionRequirementTimes != 0)
                            {
                                result = false;
                            }
                        }
                        break;
                    case WorldReactionType.BUILD_SHELTER:
                        {
                            if (WorldManager.Instance.currentWorldReaction.shelterBuildTimes != 0)
                            {
                                result = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Serves only items with mustHave set and delayTime 0. It tries the first due small news,
        /// then the first due hint, and scans popup news only if no hint popup was shown. The
        /// return value reflects popups alone, so a shown small item still returns false.
        /// </summary>
        public bool OnUpdateMustHave()
        {
            bool hasNews = false;
            // The scan stops at the first due must-have small item whether or not it was shown. If
            // the interval gate rejects it, it stays queued for a later pass and later entries are
            // not tried.
            if (SmallNewsList.Count > 0)
            {
                for (int i = 0; i < SmallNewsList.Count; i++)
                {
                    if (SmallNewsList[i].mustHave && SmallNewsList[i].delayTime == 0)
                    {
                        bool isShow = false;
                        // A non-empty title means the item carries its own texts; otherwise its ID
                        // selects a NewsHintStatic row for title, content, picture and style.
                        if (SmallNewsList[i].title != string.Empty)
                        {
                            isShow = _showSmallNews(SmallNewsList[i].title,
                                    SmallNewsList[i].content,
                                    SmallNewsList[i].imgIndex,
                                    SmallNewsList[i].GetObjNameContents(),
                                    SmallNewsList[i].panelStyle);
                        }
                        else
                        {
                            NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(SmallNewsList[i].ID);
                            isShow = _showSmallNews(table, SmallNewsList[i].GetObjNameContents());
                        }
                        if (isShow)
                        {
                            // Removing and then breaking keeps the index shift from RemoveAt from
                            // affecting the loop.
                            SmallNewsList.RemoveAt(i);
                            break;
                        }
                        else 
                        {
                            break;
                        }
                    }
                }
            }
            // Hints are scanned independently of the small-news outcome, so one pass can show a
            // small item and a popup.
            if (PanelHintList.Count > 0)
            {
                for (int i = 0; i < PanelHintList.Count; i++)
                {
                    if (PanelHintList[i].mustHave && PanelHintList[i].delayTime == 0)
                    {
                        // Fields are copied into locals first because the entry is removed from
                        // the list before the popup is built.
                        NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(PanelHintList[i].ID);
                        List<string> objNames = PanelHintList[i].GetObjNameContents();
                        TutorialType tutorialType = PanelHintList[i].tutorialType;
                        string affectWorldType = PanelHintList[i].affectWorldType;
                        if (i < PanelHintList.Count)
                        {
                            // The hint leaves the queue before showing, so it is consumed even
                            // when _showNewsPanel reports false, as for a reaction code that finds
                            // no candidate.
                            PanelHintList.RemoveAt(i);
                        }
                        // A false result, such as a MODIFIED_SECRETLY code or an empty candidate
                        // set, lets the popup-news scan below run in the same pass.
                        hasNews = _showNewsPanel(table, objNames, tutorialType, true, affectWorldType);
                        break;
                    }
                }
            }
            // Popup news is considered only when no hint produced a popup in this pass.
            if (!hasNews) 
            {
                if (PanelNewsList.Count > 0)
                {
                    for (int i = 0; i < PanelNewsList.Count; i++)
                    {
                        if (PanelNewsList[i].mustHave && PanelNewsList[i].delayTime == 0)
                        {
                            // Items with their own title use the string overload, which always
                            // shows, so hasNews is set to true unconditionally.
                            if (PanelNewsList[i].title != string.Empty)
                            {
                                string panelTitle = PanelNewsList[i].title;
                                string content = PanelNewsList[i].content;
                                List<string> objNames = PanelNewsList[i].GetObjNameContents();
                                int imageIndex = PanelNewsList[i].imgIndex;
                                int hostExpression = PanelNewsList[i].hostExpression;
                                int panelStyle = PanelNewsList[i].panelStyle;
                                // The entry is removed before showing; its values were copied so
                                // the removal cannot disturb them.
                                PanelNewsList.RemoveAt(i);
                                hasNews = true;
                                _showNewsPanel(panelTitle, content, objNames, imageIndex, hostExpression, panelStyle);
                            }
                            else
                            {
                                // Table-driven popup news goes through the same reaction logic as
                                // hints but with the hint flag false.
                                NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(PanelNewsList[i].ID);
                                List<string> objNames = PanelNewsList[i].GetObjNameContents();
                                TutorialType tutorialType = PanelNewsList[i].tutorialType;
                                string affectWorldType = PanelNewsList[i].affectWorldType;
                                PanelNewsList.RemoveAt(i);
                                hasNews = _showNewsPanel(table, objNames, tutorialType, false, affectWorldType);
                            }
                            break;
                        }
                    }
                }
            }
            return hasNews;
        }


        /// <summary>
        /// General pass, run when the must-have pass showed no popup. Small news still needs
        /// mustHave. Hints and popup news need only delayTime 0, so ordinary queued items appear
        /// here. The order is the same as in the must-have pass: small news, then one hint, then
        /// one popup if no hint was shown.
        /// </summary>
        public void OnUpdateNewsHint()
        {
            bool hasNews = false;

            // Unlike the must-have pass, an item rejected by the interval gate does not end the
            // scan; later due items are tried in turn.
            if (SmallNewsList.Count > 0)
            {
                for (int i = 0; i < SmallNewsList.Count; i++)
                {
                    if (SmallNewsList[i].mustHave && SmallNewsList[i].delayTime == 0)
                    {
                        bool isShow = false;
                        if (SmallNewsList[i].title != string.Empty)
                        {
                            // The entry's own objNames list is passed rather than
                            // GetObjNameContents(), and FormatNewsText strips empty strings from
                            // it in place once the panel is shown.
                            isShow = _showSmallNews(SmallNewsList[i].title,
                                    SmallNewsList[i].content,
                                    SmallNewsList[i].imgIndex,
                                    SmallNewsList[i].objNames,
                                    SmallNewsList[i].panelStyle);
                        }
                        else
                        {
                            NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(SmallNewsList[i].ID);
                            isShow = _showSmallNews(table, SmallNewsList[i].GetObjNameContents());
                        }
                        // Only a shown item is removed; a rejected one stays queued with its delay
                        // still 0 until its lifetime runs out.
                        if (isShow)
                        {
                            SmallNewsList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // hasNews is always false at this point, so the hint scan always runs in this pass.
            if (!hasNews)
            {
                if (PanelHintList.Count > 0)
                {
                    for (int i = 0; i < PanelHintList.Count; i++)
                    {
                        // Any hint whose delay has elapsed qualifies here; mustHave is not
                        // required.
                        if (PanelHintList[i].delayTime == 0)
                        {
                            NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(PanelHintList[i].ID);
                            List<string> objNames = PanelHintList[i].GetObjNameContents();
                            TutorialType tutorialType = PanelHintList[i].tutorialType;
                            string affectWorldType = PanelHintList[i].affectWorldType;
                            PanelHintList.RemoveAt(i); //Must remove first or later code broken.
                            hasNews = _showNewsPanel(table, objNames, tutorialType, true, affectWorldType);
                            break;
                        }
                    }
                }
            }

            // Popup news is served only if no hint popup was shown above, so at most one popup
            // appears per pass.
            if (!hasNews)
            {
                if (PanelNewsList.Count > 0)
                {
                    for (int i = 0; i < PanelNewsList.Count; i++)
                    {
                        // Any popup whose delay has elapsed qualifies, mustHave or not; the title
                        // test then chooses between the string overload and the table path.
                        if (PanelNewsList[i].delayTime == 0)
                        {
                            if (PanelNewsList[i].title != string.Empty)
                            {
                                string panelTitle = PanelNewsList[i].title;
                                string content = PanelNewsList[i].content;
                                List<string> objNames = PanelNewsList[i].GetObjNameContents();
                                int imageIndex = PanelNewsList[i].imgIndex;
                                int hostExpression = PanelNewsList[i].hostExpression;
                                int panelStyle = PanelNewsList[i].panelStyle;
                                PanelNewsList.RemoveAt(i);
                                hasNews = true;
                                _showNewsPanel(panelTitle, content, objNames, imageIndex, hostExpression, panelStyle);
                            }
                            else
                            {
                                NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(PanelNewsList[i].ID);
                                List<string> objNames = PanelNewsList[i].GetObjNameContents();
                                TutorialType tutorialType = PanelNewsList[i].tutorialType;
                                string affectWorldType = PanelNewsList[i].affectWorldType;
                                PanelNewsList.RemoveAt(i);
                                hasNews = _showNewsPanel(table, objNames, tutorialType, false, affectWorldType);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends at most one entry per call: the first not yet broadcast, at its row's Priority,
        /// with its localized content formatted with its names. Broadcast entries stay in the list,
        /// so each call rescans them from the start.
        /// </summary>
        public void OnUpdateScrollingNews()
        {
            if (ScrollNewsList.Count > 0)
            {
                for (int i = 0; i < ScrollNewsList.Count; i++)
                {
                    // isBroadcasted is the only marker of delivery, so an entry deserialized with
                    // it set is never sent again.
                    if (!ScrollNewsList[i].isBroadcasted)
                    {
                        // The HUD panel is used without a null check, so it must be registered
                        // with UIManager before ticker items are served.
                        NewsHintStatic table = Singleton<StaticDataManager>.GetInstance().Get<NewsHintStatic>(ScrollNewsList[i].ID);
                        Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                        panel.AddScrollingNews(table.Priority, FormatNewsText(LocalizationManager.Instance.GetText(table.LocContent), ScrollNewsList[i].GetObjNameContents()));
                        // Flagging instead of removing keeps the entry available for Serialize
                        // while stopping repeats.
                        ScrollNewsList[i].isBroadcasted = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Show news in left top region.
        /// </summary>
        private bool _showSmallNews(string title, string content, int imageIndex, List<string> objNames, int panelStyle)
        {
            // Gate on spacing. When the panel exists and fewer than SmallNewsMinInterval game-time
            // units have passed since its showGameTime, nothing is shown and false is returned.
            // With interval 10, shown at 95 and now 100, the gap is 5, which is under 10, so the
            // item waits. A panel not yet created never blocks.
            Panel_NewsSmall panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;

            if (panel != null && (TimeManager.Instance.gameTime - panel.showGameTime) < globalTable.SmallNewsMinInterval)
            {
                return false;
            }
            // The panel is toggled off and then on, so an already visible panel is shown again for
            // the new item.
            UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsSmall, false, false);
            UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsSmall, true, false);
            // The panel is fetched again because the earlier lookup may have been null before
            // ShowPanel created it.
            panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            // Title and content are formatted with the same name list; lifetime and interval come
            // from the global row, while picture and style come from the item.
            panel.SetLayout(FormatNewsText(title, objNames), FormatNewsText(content, objNames),
                imageIndex, globalTable.SmallNewsLifetime, globalTable.SmallNewsMinInterval, panelStyle);
            return true;
        }

        /// <summary>
        /// Show news from a table row in left top region.
        /// </summary>
        private bool _showSmallNews(NewsHintStatic table, List<string> objNames)
        {
            // Same spacing gate as the string overload, so small news from either source shares
            // one minimum interval.
            Panel_NewsSmall panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;

            if (panel != null && (TimeManager.Instance.gameTime - panel.showGameTime) < globalTable.SmallNewsMinInterval)
            {
                return false;
            }

            UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsSmall, false, false);
            UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsSmall, true, false);
            panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            // Title and content on the row are localization keys, resolved before the names are
            // filled in. Picture and panel style also come from the row.
            panel.SetLayout(FormatNewsText(LocalizationManager.Instance.GetText(table.LocTitle), objNames), FormatNewsText(LocalizationManager.Instance.GetText(table.LocContent), objNames),
                table.Picture, globalTable.SmallNewsLifetime, globalTable.SmallNewsMinInterval, table.PanelStyle);
            return true;
        }

        /// <summary>
        /// A popup either shows the row's text or, when the affect-type string yields a non-zero
        /// code, runs a world reaction of that code's kind. The return is true when something was
        /// shown or queued as a reaction popup. It stays false for MODIFIED_SECRETLY, for an
        /// unmapped code and whenever no candidate reaction is found.
        /// </summary>
        private bool _showNewsPanel(NewsHintStatic table, List<string> objNames, TutorialType tutorialType, bool IsHint, string affectType = "0")
        {
            bool isAddedItem = false;
            int realType = 0;
            // As in HasMustHave, ';'-separated codes are picked between at random. "105;210" gives
            // 105 or 210 with equal chance; a non-numeric part makes int.Parse throw.
            string[] typeNames = affectType.Split(';');
            if (typeNames.Length > 1)
            {
                realType = int.Parse(typeNames[Random.Range(0, typeNames.Length)]);
            }
            else
            {
                // An empty string maps to 0, as does the default "0", which sends the popup down
                // the plain table path.
                realType = affectType == string.Empty ? 0 : int.Parse(affectType);
            }

            // Any non-zero code uses reaction data, not the row's title and content.
            if (realType != 0)
            {
                WorldReactionData reaction = null;
                // The caller's names are discarded; reaction text uses names built below from the
                // chosen city or region. infoList holds the content placeholders.
                objNames = new List<string>();
                List<string> infoList = new List<string>();
                WorldReactionType reactionType = WorldReactionType.NONE;
                // The hundreds band picks the kind; for example, 615 is in 600–699 and becomes
                // BUILD_SHELTER. Codes outside 100–799 stay NONE, reach the default case and
                // return false.
                if (realType >= 100 && realType < 200)
                {
                    reactionType = WorldReactionType.COP_VOTE;
                }
                else if (realType >= 200 && realType < 300)
                {
                    reactionType = WorldReactionType.GOVERNMENT_ACTION;
                }
                else if (realType >= 300 && realType < 400)
                {
                    reactionType = WorldReactionType.REGION_REQUIREMENT;
                }
                else if (realType >= 400 && realType < 500)
                {
                    reactionType = WorldReactionType.MODIFIED_SECRETLY;
                }
                else if (realType >= 500 && realType < 600)
                {
                    reactionType = WorldReactionType.MODIFIED_ABOVE_BOARD;
                }
                else if (realType >= 600 && realType < 700)
                {
                    reactionType = WorldReactionType.BUILD_SHELTER;
                }
                else if (realType >= 700 && realType < 800)
                {
                    reactionType = WorldReactionType.COP_SCENARIO3;
                }

                
                Panel_SourceBillboard panel_source = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
                switch (reactionType)
                {
                    case WorldReactionType.COP_VOTE:
                        {
                            
                            // COP_VOTE picks a city among alive cities in non-destroyed regions,
                            // filtered by poppulationLimit. It then ranks this code's unused
                            // reactions by how many of their abilities are still open and picks at
                            // random among the top abilityCandidateCount.
                            int cityId = 0;
                            int maxHit = 0;
                            long highestPopulation = 0;
                            int pickRange = 0;
                            List<SourceNode> aliveCities = new List<SourceNode>();
                            Dictionary<int, short> reactionHitDictionary = new Dictionary<int, short>();
                            // Destroyed regions are skipped whole; inside live regions destroyed
                            // cities are skipped, and the highest CityHealthPoint is tracked for
                            // the filter below.
                            foreach (Region region in WorldManager.Instance.GetRegionDictionary().Values)
                            {
                                if (region.GetRegionDestroyed())
                                {
                                    continue;
                                }
                                foreach (SourceNode city in region.sourceNodeDictionary.Values)
                                {
                                    if (city.GetIsDestroyed())
                                    {
                                        continue;
                                    }
                                    aliveCities.Add(city);
                                    if (city.CityHealthPoint > highestPopulation) 
                                    {
                                        highestPopulation = (long)city.CityHealthPoint;
                                    }
                                }
                            }
                            // Iterating backwards lets RemoveAt run without skipping the element
                            // that slides into the freed index.
                            if (highestPopulation >= poppulationLimit) 
                            {
                                for (int i = aliveCities.Count - 1; i >= 0; i--)
                                {
                                    if (aliveCities[i].CityHealthPoint < poppulationLimit) 
                                    {
                                        aliveCities.RemoveAt(i);
                                    }
                                }
                            }
                            // At least one alive city is needed here, since the list is indexed
                            // directly. The city is chosen before any reaction and is used even if
                            // no reaction is found.
                            cityId = aliveCities[Random.Range(0, aliveCities.Count)].m_sourceId;                         
                            reactionHitDictionary.Clear();
                            maxHit = 0;
                            WorldReactionData finalCandidate = null;
                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            // Reactions are looked up by the exact code, for example 105, not by
                            // its band.
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                // Reactions already in usedReactionList are excluded from every
                                // kind's candidate set.
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                // Hits per reaction: each listed ability that exists, whose owning
                                // region is not destroyed, is not banned and is not yet learnt
                                // adds one. An ability whose region id is not in the region
                                // dictionary still counts.
                                List<int> moifyIds = reactionList[i].modifyAblities;
                                for (int j = 0; j < moifyIds.Count; j++)
                                {
                                    if (AbilityManager.Instance.AbilityDictionary.ContainsKey(moifyIds[j]))
                                    {
                                        LearntAbility modifyAbility = AbilityManager.Instance.AbilityDictionary[moifyIds[j]];
                                        Region region = null;
                                        // TryGetValue leaves region null on a miss, and the
                                        // getRegion test keeps that case from being dereferenced.
                                        bool getRegion = WorldManager.Instance.GetRegionDictionary().TryGetValue(modifyAbility.belongRegionId, out region);
                                        if (getRegion && region.GetRegionDestroyed())
                                        {
                                            continue;
                                        }
                                        if (modifyAbility.IsBan)
                                        {
                                            continue;
                                        }
                                        if (AbilityManager.Instance.LearntAbilities.Contains(modifyAbility.ID))
                                        {
                                            continue;
                                        }
                                        // The first hit creates the entry; reactions with no
                                        // qualifying ability never get one and so never become
                                        // candidates.
                                        if (reactionHitDictionary.ContainsKey(reactionList[i].Id)) 
                                        {
                                            reactionHitDictionary[reactionList[i].Id]++;
                                        }
                                        else 
                                        {
                                            reactionHitDictionary[reactionList[i].Id] = 1;
                                        }
                                        
                                    }
                                }
                                // Insertion keeps candidates sorted by hits, high first. Take hits
                                // A=2, B=1, C=3, D=2 in that order. A beats maxHit 0 and goes
                                // first, giving [A]. B finds nothing lower and is appended, giving
                                // [A,B]. C beats maxHit 2 and goes first, giving [C,A,B]. D goes
                                // before B, the first strictly lower entry, giving [C,A,D,B].
                                if (reactionHitDictionary.ContainsKey(reactionList[i].Id))
                                {
                                    if (reactionHitDictionary[reactionList[i].Id] > maxHit)
                                    {
                                        maxHit = reactionHitDictionary[reactionList[i].Id];
                                        candidates.Insert(0, reactionList[i]);
                                    }
                                    else 
                                    {
                                        bool inserted = false;
                                        for (int u = 0; u < candidates.Count; u++)
                                        {
                                            if (reactionHitDictionary[reactionList[i].Id] > reactionHitDictionary[candidates[u].Id])
                                            {
                                                inserted = true;
                                                candidates.Insert(u, reactionList[i]);
                                                break;
                                            }
                                        }
                                        if (!inserted)
                                        {
                                            candidates.Add(reactionList[i]);
                                        }
                                    }
                                }
                            }
                            // With no candidate, finalCandidate stays null and no reaction is
                            // created, but the top-news and city-event calls below still run.
                            if (candidates.Count > 0)
                            {
                                // The pick range is the smaller of abilityCandidateCount and the
                                // list size. With 3 and [C,A,D,B], Random.Range(0, 3) picks C, A
                                // or D.
                                pickRange = abilityCandidateCount <= candidates.Count ? abilityCandidateCount : candidates.Count;                                
                                finalCandidate = candidates[Random.Range(0, pickRange)];
                            }
                            if (finalCandidate != null)
                            {
                                // A new WorldReactionData is filled from the chosen static
                                // reaction and bound to the picked city.
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(finalCandidate);
                                reaction.holdCityId = cityId;
                            }
                            if (reaction != null)
                            {
                                isAddedItem = true;
                                // Only while copTimes is 0 does a COP reaction get headline
                                // treatment. That means bumping the counter, a big popup when a
                                // tutorial type is set, and a priority-1 ticker line. Later COP
                                // reactions skip straight to the news-list entry.
                                if (WorldManager.Instance.currentWorldReaction.copTimes == 0)
                                {
                                    if (WorldManager.Instance.currentWorldReaction.copTimes == 0)
                                    {
                                        WorldManager.Instance.currentWorldReaction.copTimes += 1;
                                    }
                                    // The title's {0} receives the city name. Content gets {0}
                                    // city, {1} countdown and {2} group name from infoList.
                                    objNames.Add(LocalizationManager.Instance.GetText("LOC_City_" + cityId));
                                    infoList.Add(LocalizationManager.Instance.GetText("LOC_City_" + cityId));
                                    infoList.Add(reaction.maxCountdown.ToString());
                                    infoList.Add(LocalizationManager.Instance.GetText(reaction.locGroupName));
                                    string content = FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList);
                                    if (tutorialType != TutorialType.NONE)
                                    {
                                        // The reaction city's transform is passed so the popup can
                                        // refer to that city; without a tutorial type no big popup
                                        // is shown and only the ticker line appears.
                                        _ShowBigNews(FormatNewsText(LocalizationManager.Instance.GetText(reaction.locTitleStart), objNames),
                                           content,
                                           reaction.pictureStart,
                                           reaction.hostExpressionStart, IsHint, tutorialType, table.PanelStyle, WorldManager.Instance.GetSourceNode(reaction.holdCityId).transform);
                                    }
                                    Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panel.AddScrollingNews(1, content);
                                }
                                // The news-list item and the active reaction are added whether or
                                // not the headline branch ran.
                                Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.COP, cityId);
                                WorldManager.Instance.activeReactionList.Add(reaction);
                            }
                            // These two calls sit outside the reaction check, so a COP top-news
                            // item and city event are recorded for the picked city even when no
                            // reaction was found.
                            AddCopOpenToTopNews(cityId);
                            WorldManager.Instance.AddtoCityEvents(CityEventType.COP, cityId);
                        }
                        break;
                    case WorldReactionType.COP_SCENARIO3:
                        {                            
                            // COP_SCENARIO3 picks a city the same way as COP_VOTE. Its candidates
                            // are this code's unused reactions whose reduceCarbonRegionId region
                            // is absent or not destroyed. One is chosen uniformly, with no hit
                            // ranking, and it shares copTimes with COP_VOTE.
                            int cityId = 0;
                            long highestPopulation = 0;
                            List<SourceNode> aliveCities = new List<SourceNode>();
                            Dictionary<int, short> reactionHitDictionary = new Dictionary<int, short>();
                            foreach (Region region in WorldManager.Instance.GetRegionDictionary().Values)
                            {
                                if (region.GetRegionDestroyed())
                                {
                                    continue;
                                }
                                foreach (SourceNode city in region.sourceNodeDictionary.Values)
                                {
                                    if (city.GetIsDestroyed())
                                    {
                                        continue;
                                    }
                                    aliveCities.Add(city);
                                    if (city.CityHealthPoint > highestPopulation)
                                    {
                                        highestPopulation = (long)city.CityHealthPoint;
                                    }
                                }
                            }
                            if (highestPopulation >= poppulationLimit)
                            {
                                for (int i = aliveCities.Count - 1; i >= 0; i--)
                                {
                                    if (aliveCities[i].CityHealthPoint < poppulationLimit)
                                    {
                                        aliveCities.RemoveAt(i);
                                    }
                                }
                            }
                            // As in COP_VOTE, at least one alive city is needed because the list
                            // is indexed directly.
                            cityId = aliveCities[Random.Range(0, aliveCities.Count)].m_sourceId;

                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                // A reduceCarbonRegionId not found in the region dictionary does
                                // not exclude the reaction.
                                if (WorldManager.Instance.GetRegionDictionary().ContainsKey(reactionList[i].reduceCarbonRegionId))
                                {
                                    Region reduceCarbonRegion = WorldManager.Instance.GetRegionDictionary()[reactionList[i].reduceCarbonRegionId];
                                    if (reduceCarbonRegion.GetRegionDestroyed())
                                    {
                                        continue;
                                    }
                                }
                                candidates.Add(reactionList[i]);
                            }
                            WorldReactionData finalCandidate = null;
                            if (candidates.Count > 0)
                            {
                                finalCandidate = candidates[Random.Range(0, candidates.Count)];
                            }
                            if (finalCandidate != null)
                            {
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(finalCandidate);
                                reaction.holdCityId = cityId;
                                isAddedItem = true;
                                // The headline branch here posts only a ticker line, with {0} city
                                // and {1} countdown; there is no big popup for this kind.
                                if (WorldManager.Instance.currentWorldReaction.copTimes == 0)
                                {
                                    if (WorldManager.Instance.currentWorldReaction.copTimes == 0)
                                    {
                                        WorldManager.Instance.currentWorldReaction.copTimes += 1;
                                    }
                                    objNames.Add(LocalizationManager.Instance.GetText("LOC_City_" + cityId));
                                    infoList.Add(LocalizationManager.Instance.GetText("LOC_City_" + cityId));
                                    infoList.Add(reaction.maxCountdown.ToString());
                                    string content = FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList);
                                    Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panel.AddScrollingNews(1, content);
                                }
                                // List item and active reaction are added for every created
                                // reaction; the top-news and city-event calls below run even with
                                // no candidate.
                                Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.COP, cityId);
                                WorldManager.Instance.activeReactionList.Add(reaction);
                            }
                            AddCopOpenToTopNews(cityId);
                            WorldManager.Instance.AddtoCityEvents(CityEventType.COP, cityId);
                        }
                        break;
                    // GOVERNMENT_ACTION runs in three stages. First it filters reactions by use,
                    // overlap with active reactions, region state, awareness trigger and at least
                    // one open ability. Then it chooses a region among the highest-awareness
                    // candidates. Finally it ranks that region's reactions by open-ability hits
                    // and picks among the top ones.
                    case WorldReactionType.GOVERNMENT_ACTION:
                        {
                            //Scenario 2.3
                            Dictionary<int, short> reactionHitDictionary = new Dictionary<int, short>();
                            int maxHit = 0;
                            WorldReactionData finalCandidate = null;
                            int pickRange = 0;
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                // A reaction is excluded when an active reaction of any kind has
                                // the same Id, or shares a non-zero affectRegionId with it.
                                bool hasCategory = false;
                                foreach (WorldReactionData reactionData in WorldManager.Instance.activeReactionList)
                                {
                                    if (reactionData.Id == reactionList[i].Id) 
                                    {
                                        hasCategory = true;
                                    }                                        
                                    else if (reactionData.affectRegionId != 0 && reactionData.affectRegionId == reactionList[i].affectRegionId) 
                                    {
                                        hasCategory = true;
                                    }
                                }
                                if (hasCategory)
                                {
                                    continue;
                                }
                                // The region dictionary is indexed directly, so affectRegionId
                                // must name a known region; destroyed regions are skipped.
                                if (WorldManager.Instance.GetRegionDictionary()[reactionList[i].affectRegionId].GetRegionDestroyed()) 
                                {
                                    continue;
                                }
                                // Awareness is scaled by 100 before comparing with
                                // triggerAwareness. With awareness 0.35 and trigger 40, 35 < 40
                                // and the reaction is skipped.
                                if ((WorldManager.Instance.GetRegionDictionary()[reactionList[i].affectRegionId].GetAwarenessPercent * 100) < reactionList[i].triggerAwareness) 
                                {
                                    continue;
                                }
                                // This stage needs one listed ability that exists, is not banned
                                // and is not learnt. The owning region's state is not checked,
                                // unlike in COP_VOTE.
                                List<int> modifyIds = reactionList[i].modifyAblities;
                                bool hasUnlearnt = false;
                                for (int j = 0; j < modifyIds.Count; j++)
                                {
                                    if (AbilityManager.Instance.AbilityDictionary.ContainsKey(modifyIds[j]))
                                    {
                                        LearntAbility modifyAbility = AbilityManager.Instance.AbilityDictionary[modifyIds[j]];
                                        if (modifyAbility.IsBan)
                                        {
                                            continue;
                                        }
                                        if (!AbilityManager.Instance.LearntAbilities.Contains(modifyAbility.ID))
                                        {
                                            hasUnlearnt = true;
                                            break;
                                        }
                                    }
                                }
                                // Reactions whose listed abilities are all learnt, banned or
                                // unknown are dropped.
                                if (!hasUnlearnt)
                                {
                                    continue;
                                }
                                candidates.Add(reactionList[i]);
                            }
                            //scenario 2.3 
                            float highestAw = 0;
                            // -1 marks no chosen region. Regions are sorted by awareness with the
                            // same insertion rule as the hit ranking. A region is added once per
                            // candidate it owns, so a region with three candidates fills three
                            // slots and is more likely to be picked.
                            int candidateRegionId = -1;
                            List<Region> candiRegions = new List<Region>();
                            for (int i = 0; i < candidates.Count; i++)
                            {
                                Region m_Region = WorldManager.Instance.GetRegionDictionary()[candidates[i].affectRegionId];
                                if (m_Region.GetAwarenessPercent > highestAw)
                                {
                                    highestAw = m_Region.GetAwarenessPercent;
                                    candiRegions.Insert(0, m_Region);
                                }
                                else
                                {
                                    bool added = false;
                                    for (int u = 0; u < candiRegions.Count; u++)
                                    {
                                        if (m_Region.GetAwarenessPercent > candiRegions[u].GetAwarenessPercent)
                                        {
                                            added = true;
                                            candiRegions.Insert(u, m_Region);
                                            break;
                                        }
                                    }
                                    if (!added)
                                    {
                                        candiRegions.Add(m_Region);
                                    }
                                }
                            }
                            // With no candidates this is skipped, candidateRegionId stays -1, no
                            // candidate matches it below, and no reaction is created.
                            if (candiRegions.Count > 0)
                            {
                                // Picks at random among the first awarenessCandidateCount entries;
                                // duplicates of one region raise its share of that range.
                                pickRange = awarenessCandidateCount <= candiRegions.Count ? awarenessCandidateCount : candiRegions.Count;
                                candidateRegionId = candiRegions[Random.Range(0, pickRange)].regionId;
                            }

                            // Only reactions of the chosen region are ranked. Hits count abilities
                            // that exist and are neither banned nor learnt; region destruction is
                            // not checked here.
                            List<WorldReactionData> candidateF = new List<WorldReactionData>();
                            for (int i = 0; i < candidates.Count; i++)
                            {
                                // Reactions for other regions are ignored even if they passed the
                                // first filter.
                                if (candidates[i].affectRegionId != candidateRegionId)
                                {
                                    continue;
                                }
                                List<int> modifyIds = candidates[i].modifyAblities;
                                for (int j = 0; j < modifyIds.Count; j++)
                                {
                                    if (AbilityManager.Instance.AbilityDictionary.ContainsKey(modifyIds[j]))
                                    {
                                        LearntAbility modifyAbility = AbilityManager.Instance.AbilityDictionary[modifyIds[j]];
                                        if (modifyAbility.IsBan)
                                        {
                                            continue;
                                        }
                                        if (AbilityManager.Instance.LearntAbilities.Contains(modifyAbility.ID))
                                        {
                                            continue;
                                        }
                                        if (reactionHitDictionary.ContainsKey(candidates[i].Id))
                                        {
                                            reactionHitDictionary[candidates[i].Id]++;
                                        }
                                        else 
                                        {
                                            reactionHitDictionary[candidates[i].Id] = 1;
                                        }
                                    }
                                }
                                // Same high-first insertion as COP_VOTE, so candidateF ends
                                // ordered by descending hits, with ties kept in arrival order.
                                if (reactionHitDictionary.ContainsKey(candidates[i].Id))
                                {
                                    if (reactionHitDictionary[candidates[i].Id] > maxHit)
                                    {
                                        maxHit = reactionHitDictionary[candidates[i].Id];
                                        candidateF.Insert(0, candidates[i]);
                                    }
                                    else
                                    {
                                        bool inserted = false;
                                        for (int u = 0; u < candidateF.Count; u++)
                                        {
                                            if (reactionHitDictionary[candidates[i].Id] > reactionHitDictionary[candidateF[u].Id])
                                            {
                                                inserted = true;
                                                candidateF.Insert(u, candidates[i]);
                                                break;
                                            }
                                        }
                                        if (!inserted)
                                        {
                                            candidateF.Add(candidates[i]);
                                        }
                                    }
                                }
                            }
                            // The pick range is the smaller of abilityCandidateCount and the
                            // ranked list size.
                            if (candidateF.Count > 0)
                            {
                                pickRange = abilityCandidateCount <= candidateF.Count ? abilityCandidateCount : candidateF.Count;
                                finalCandidate = candidateF[Random.Range(0, pickRange)];
                            }
                            // Names are built only when a reaction was chosen; reaction stays null
                            // otherwise and nothing further happens for this kind.
                            if (finalCandidate != null)
                            {
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(finalCandidate);
                                // The region's abbreviated tab name fills the title's {0}. Content
                                // gets {0} region, {1} countdown and {2} group name.
                                objNames.Add(LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + reaction.affectRegionId));
                                infoList.Add(LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + reaction.affectRegionId));
                                infoList.Add(reaction.maxCountdown.ToString());
                                infoList.Add(LocalizationManager.Instance.GetText(reaction.locGroupName));
                            }
                            if (reaction != null)
                            {
                                isAddedItem = true;
                                // Only the first government action posts a ticker line; there is
                                // no big popup for this kind. Every created reaction gets a GA
                                // news-list item and joins the active list.
                                if (WorldManager.Instance.currentWorldReaction.governmentActionTimes == 0)
                                {
                                    if (WorldManager.Instance.currentWorldReaction.governmentActionTimes == 0)
                                    {
                                        WorldManager.Instance.currentWorldReaction.governmentActionTimes++;
                                    }
                                    string content = FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList);
                                    Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                    panel.AddScrollingNews(1, content);
                                    Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.GA, reaction.affectRegionId);
                                    WorldManager.Instance.activeReactionList.Add(reaction);
                                }
                                else 
                                {
                                    // Later government actions are recorded silently: list item
                                    // and active reaction only.
                                    Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.GA, reaction.affectRegionId);
                                    WorldManager.Instance.activeReactionList.Add(reaction);
                                }
                            }
                        }
                        break;
                    // REGION_REQUIREMENT filters out used reactions and those overlapping an
                    // active reaction by Id or non-zero region. It keeps any reaction with at
                    // least one open ability from a non-destroyed region, then picks one
                    // uniformly. The chosen reaction's remaining abilities are merged into the
                    // shared requireAbilities list.
                    case WorldReactionType.REGION_REQUIREMENT:
                        {
                            // Hit counts here only decide whether a reaction qualifies; they are
                            // not used for ranking.
                            Dictionary<int, short> reactionHitDictionary = new Dictionary<int, short>();
                            List<WorldReactionData> candidates = new List<WorldReactionData>();

                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                // Same overlap rule as GOVERNMENT_ACTION: matching Id or a shared
                                // non-zero affectRegionId with any active reaction excludes it.
                                bool hasCategory = false;
                                foreach (WorldReactionData reactionData in WorldManager.Instance.activeReactionList)
                                {
                                    if (reactionData.Id == reactionList[i].Id)
                                    {
                                        hasCategory = true;
                                    }
                                    else if (reactionData.affectRegionId != 0 && reactionData.affectRegionId == reactionList[i].affectRegionId)
                                    {
                                        hasCategory = true;
                                    }
                                }
                                if (hasCategory)
                                {
                                    continue;
                                }
                                List<int> modifyIds = reactionList[i].modifyAblities;
                                // Starting the count at 0 ensures the key exists for the test
                                // below even when no ability counts.
                                reactionHitDictionary[reactionList[i].Id] = 0;
                                for (int j = 0; j < modifyIds.Count; j++)
                                {
                                    if (AbilityManager.Instance.AbilityDictionary.ContainsKey(modifyIds[j]))
                                    {
                                        LearntAbility modifyAbility = AbilityManager.Instance.AbilityDictionary[modifyIds[j]];
                                        Region region = null;
                                        bool getRegion = WorldManager.Instance.GetRegionDictionary().TryGetValue(modifyAbility.belongRegionId, out region);
                                        if (getRegion && region.GetRegionDestroyed())
                                        {
                                            continue;
                                        }
                                        if (modifyAbility.IsBan)
                                        {
                                            continue;
                                        }
                                        if (AbilityManager.Instance.LearntAbilities.Contains(modifyAbility.ID))
                                        {
                                            continue;
                                        }
                                        reactionHitDictionary[reactionList[i].Id]++;
                                    }
                                }
                                // One open ability is enough; there is no ranking or cap, so every
                                // qualifying reaction is equally likely.
                                if (reactionHitDictionary[reactionList[i].Id] > 0)
                                {
                                    candidates.Add(reactionList[i]);
                                }
                            }                            
                            // A single reaction is chosen at random from the qualifying
                            // candidates. Its own modifyAblities list is then pruned.
                            if (candidates.Count > 0)
                            {
                                int index = Random.Range(0, candidates.Count);
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(candidates[index]);
                                // Banned and already learnt abilities are removed from the new
                                // reaction's modifyAblities, iterating backwards so removal does
                                // not skip an element. Abilities of destroyed regions are not
                                // removed here, although they were ignored when qualifying. Remove
                                // deletes the first matching value.
                                for (int i = reaction.modifyAblities.Count - 1; i >= 0; i--)
                                {
                                    if (AbilityManager.Instance.AbilityDictionary.ContainsKey(reaction.modifyAblities[i]))
                                    {
                                        LearntAbility modifyAbility = AbilityManager.Instance.AbilityDictionary[reaction.modifyAblities[i]];
                                        if (modifyAbility.IsBan)
                                        {
                                            reaction.modifyAblities.Remove(reaction.modifyAblities[i]);
                                        }
                                        else if (AbilityManager.Instance.LearntAbilities.Contains(modifyAbility.ID))
                                        {
                                            reaction.modifyAblities.Remove(reaction.modifyAblities[i]);
                                        }
                                    }
                                }
                            }
                            // Unlike the other kinds, the ticker line and list item are posted for
                            // every region requirement, not only the first.
                            if (reaction != null)
                            {
                                isAddedItem = true;
                                // The counter only records that this kind has fired at least once;
                                // it gates HasMustHave, not the text below.
                                if (WorldManager.Instance.currentWorldReaction.regionRequirementTimes == 0)
                                {
                                    WorldManager.Instance.currentWorldReaction.regionRequirementTimes++;
                                }
                                // Title gets {0} region and {1} group name, and content gets the
                                // same two values.
                                objNames.Add(LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + reaction.affectRegionId));
                                objNames.Add(LocalizationManager.Instance.GetText(reaction.locGroupName));
                                infoList.Add(LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + reaction.affectRegionId));
                                infoList.Add(LocalizationManager.Instance.GetText(reaction.locGroupName));
                                Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                                panel.AddScrollingNews(1, FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList));
                                Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.RR, reaction.affectRegionId);
                                WorldManager.Instance.activeReactionList.Add(reaction);
                                // Remaining abilities are added to requireAbilities once each;
                                // values already present are skipped.
                                for (int i = 0; i < reaction.modifyAblities.Count; i++)
                                {
                                    if (!WorldManager.Instance.currentWorldReaction.requireAbilities.Contains(reaction.modifyAblities[i]))
                                    {
                                        WorldManager.Instance.currentWorldReaction.requireAbilities.Add(reaction.modifyAblities[i]);
                                    }
                                }
                            }
                        }
                        break;
                    // MODIFIED_SECRETLY picks an unused reaction at random and applies it at once
                    // through UpdateReaction, marking it used. Nothing is shown and isAddedItem
                    // stays false, so callers treat the item as not shown.
                    case WorldReactionType.MODIFIED_SECRETLY:
                        {
                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                candidates.Add(reactionList[i]);
                            }
                            // With no unused reaction, reaction stays null and the item is simply
                            // dropped.
                            if (candidates.Count > 0)
                            {
                                int index = Random.Range(0, candidates.Count);
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(candidates[index]);
                            }
                            // Marking it used keeps the same reaction from being drawn again by
                            // any kind that checks usedReactionList.
                            if (reaction != null)
                            {
                                //Scenario 3.3
                                WorldManager.Instance.usedReactionList.Add(reaction.Id);
                                WorldManager.Instance.currentWorldReaction.UpdateReaction(reaction);
                            }
                        }
                        break;
                    // MODIFIED_ABOVE_BOARD picks an unused reaction at random, shows it as a big
                    // popup, marks it used and applies it immediately. It is not added to the
                    // active list.
                    case WorldReactionType.MODIFIED_ABOVE_BOARD:
                        {
                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                candidates.Add(reactionList[i]);
                            }
                            if (candidates.Count > 0)
                            {
                                int index = Random.Range(0, candidates.Count);
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(candidates[index]);
                            }
                            // Only a created reaction counts as shown; with no candidate the
                            // method returns false.
                            if (reaction != null)
                            {
                                //Scenario 3.4
                                isAddedItem = true;
                                // objNames and infoList are both empty here, so FormatNewsText
                                // leaves the reaction's title and content exactly as localized.
                                _ShowBigNews(FormatNewsText(LocalizationManager.Instance.GetText(reaction.locTitleStart), objNames),
                                   FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList),
                                   reaction.pictureStart,
                                   reaction.hostExpressionStart, IsHint, tutorialType, table.PanelStyle);
                                // The reaction is applied right after its popup; it never joins
                                // activeReactionList or the news list.
                                WorldManager.Instance.usedReactionList.Add(reaction.Id);
                                WorldManager.Instance.currentWorldReaction.UpdateReaction(reaction);
                            }
                        }
                        break;
                    // BUILD_SHELTER picks an unused reaction whose shelter region is not destroyed
                    // and has that region choose shelter cities. A reaction with completeAwareness
                    // 0 is applied at once; otherwise it is tracked as active. The first shelter
                    // reaction also gets a big popup.
                    case WorldReactionType.BUILD_SHELTER:
                        {
                            //Scenario 3.5
                            List<WorldReactionData> candidates = new List<WorldReactionData>();
                            List<WorldReactionData> reactionList = WorldManager.Instance.reactionDictionaryByType[realType];
                            for (int i = 0; i < reactionList.Count; i++)
                            {
                                if (WorldManager.Instance.usedReactionList.Contains(reactionList[i].Id))
                                {
                                    continue;
                                }
                                // shelterRegionId must name a known region, since the dictionary
                                // is indexed directly.
                                if (WorldManager.Instance.GetRegionDictionary()[reactionList[i].shelterRegionId].GetRegionDestroyed())
                                {
                                    continue;
                                }
                                candidates.Add(reactionList[i]);
                            }
                            if (candidates.Count > 0)
                            {
                                int index = Random.Range(0, candidates.Count);
                                reaction = new WorldReactionData();
                                reaction.initializeStaticProperty(candidates[index]);
                            }
                            if (reaction != null)
                            {
                                // The region is looked up again by id and the city choice is
                                // skipped if none is returned.
                                Region shelterRegion = WorldManager.Instance.TryGetRegionByRegionId(reaction.shelterRegionId);
                                if (shelterRegion != null)
                                {
                                    shelterRegion.ChooseShelterCities(reaction.shelterNumber);
                                }
                                // Zero completeAwareness means the reaction takes effect
                                // immediately and is marked used; a non-zero value defers it to
                                // the active list below.
                                if (reaction.completeAwareness == 0)
                                {
                                    WorldManager.Instance.usedReactionList.Add(reaction.Id);
                                    WorldManager.Instance.currentWorldReaction.UpdateReaction(reaction);
                                }
                                // Any created shelter reaction counts as shown, whether or not a
                                // popup appears.
                                isAddedItem = true;
                                // Only the first shelter reaction while shelterBuildTimes is 0
                                // shows a big popup; later ones are only listed and tracked.
                                if (WorldManager.Instance.currentWorldReaction.shelterBuildTimes == 0)
                                {
                                    if (WorldManager.Instance.currentWorldReaction.shelterBuildTimes == 0)
                                    {
                                        WorldManager.Instance.currentWorldReaction.shelterBuildTimes++;
                                    }
                                    // Title gets {0} region and, with exactly one new shelter
                                    // city, {1} that city. Content receives the same values
                                    // through infoList.
                                    objNames.Clear();
                                    string ownerName = LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + reaction.shelterRegionId.ToString());
                                    objNames.Add(ownerName);
                                    infoList.Add(ownerName);
                                    Region targetRegion = WorldManager.Instance.TryGetRegionByRegionId(reaction.shelterRegionId);
                                    // The city name is added only when exactly one new shelter
                                    // city exists. With zero or several, only the region name is
                                    // supplied.
                                    if (targetRegion.NewShelterCityList.Count == 1) 
                                    {
                                        string shelterCity = LocalizationManager.Instance.GetText("LOC_City_" + targetRegion.NewShelterCityList[0].ToString());
                                        objNames.Add(shelterCity);
                                        infoList.Add(shelterCity);
                                    }
                                    
                                    // The popup carries the hint flag, tutorial type and the row's
                                    // panel style from the originating item.
                                    _ShowBigNews(FormatNewsText(LocalizationManager.Instance.GetText(reaction.locTitleStart), objNames),
                                        FormatNewsText(LocalizationManager.Instance.GetText(reaction.locContentStart), infoList),
                                        reaction.pictureStart,
                                        reaction.hostExpressionStart, IsHint, tutorialType, table.PanelStyle);
                                    // Immediate reactions were already applied above, so only
                                    // deferred ones get a SHELTER list item and join the active
                                    // list.
                                    if (reaction.completeAwareness != 0)
                                    {
                                        Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.SHELTER, reaction.shelterRegionId);
                                        WorldManager.Instance.activeReactionList.Add(reaction);
                                    }
                                }
                                else if (reaction.completeAwareness != 0)
                                {
                                    // Later deferred shelter reactions are tracked the same way,
                                    // without a popup.
                                    Assets.Script.UI.NewsList.Instance.AddNewsListItem(Assets.Script.UI.NewsListType.SHELTER, reaction.shelterRegionId);
                                    WorldManager.Instance.activeReactionList.Add(reaction);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else 
            {
                // Code 0 shows the row's own localized title and content with the caller's names
                // filled into both, and always reports shown.
                isAddedItem = true;
                _ShowBigNews(FormatNewsText(LocalizationManager.Instance.GetText(table.LocTitle), objNames),
                    FormatNewsText(LocalizationManager.Instance.GetText(table.LocContent), objNames),
                    table.Picture,
                    table.HostExpression, IsHint, tutorialType, table.PanelStyle);
            }
            return isAddedItem;
        }

        /// <summary>
        /// Big popup used by every table and reaction path. It shows or reuses the news-hint panel
        /// and hands it the layout. It also passes a flag saying whether the panel had to be shown
        /// (true) or was already active (false).
        /// </summary>
        private void _ShowBigNews(string title, string description, int pictureIndex, int hostExpressIndex, bool isHint, TutorialType tuType, int panelStyleIndex = 0, Transform trans = null)
        {
            Panel_NewsHint panel = null;
            // Stays true unless the panel already exists and is active.
            bool activeFlag = true;
            // An existing but inactive panel is shown; an active one is left as it is and only
            // relaid out.
            if (UIManager.Instance.GetPanel(UIPanelType.InGame_NewsHint) != null)
            {
                panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsHint) as Panel_NewsHint;
                if (panel.gameObject.activeSelf)
                {
                    activeFlag = false;
                }
                else
                {
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsHint, true, false);
                }
            }
            else
            {
                UIManager.Instance.ShowPanel(UIPanelType.InGame_NewsHint, true, false);
                panel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsHint) as Panel_NewsHint;
            }
            // When the panel does not exist, it is fetched after ShowPanel, which relies on
            // ShowPanel creating and registering it.
            panel.SetLayout(title, description, pictureIndex, hostExpressIndex, isHint, tuType, panelStyleIndex, trans, activeFlag);
        }

        

        /// <summary>
        /// Collects an ability's unlock conditions recursively, listing each condition's own
        /// prerequisites before the condition itself. With 5 requiring [3, 0], 3 requiring [1] and
        /// 1 requiring nothing, the result is [1, 3]. Each id must be in AbilityDictionary, and the
        /// conditions must form no cycle, since nothing tracks visited ids.
        /// </summary>
        private List<int> _GetConditionList(int abilityId)
        {
            List<int> result = new List<int>();
            LearntAbility temp = AbilityManager.Instance.AbilityDictionary[abilityId];
            for (int i = 0; i < temp.UnlockConditions.Count; i++)
            {
                // Zero entries are placeholders and are skipped, together with their subtree.
                if (temp.UnlockConditions[i] != 0)
                {
                    List<int> buffer = _GetConditionList(temp.UnlockConditions[i]);
                    for (int j = 0; j < buffer.Count; j++)
                    {
                        result.Add(buffer[j]);
                    }
                    // Shared prerequisites are not deduplicated, so an ability reachable along two
                    // paths appears twice.
                    result.Add(temp.UnlockConditions[i]);
                }
            }
            return result;
        }


        /// <summary>
        /// String-based popup: formats both texts with the same names and shows them as non-hint
        /// news without tutorial or city transform.
        /// </summary>
        private void _showNewsPanel(string title, string content, List<string> objNames, int imgIndex, int hostExpression, int panelStyle)
        {
            _ShowBigNews(FormatNewsText(title, objNames),
                FormatNewsText(content, objNames),
                imgIndex,
                hostExpression, false, TutorialType.NONE, panelStyle);
        }

        /// <summary>
        /// Period tick: shows due items first, then advances timers. An item whose delay reaches 0
        /// in this tick becomes eligible only on the next tick. The ticker queue has no timers.
        /// </summary>
        public void OnUpdatePerPeriod() 
        {
            // Showing before counting down means a due item gets its display chance before its
            // lifetime shrinks.
            OnUpdateAll();

            // Backwards iteration lets RemoveAt run without skipping entries. Delayed items count
            // down; due ones lose one unit of lifetime and are dropped at exactly 0. Take delay 2
            // and lifetime 3 with the item never shown. It waits two ticks, is eligible on ticks
            // three, four and five, and is removed at the end of tick five.
            for (int i = PanelHintList.Count - 1; i >= 0; i--)
            {
                // delayTime 0 is the eligibility condition used by every display pass.
                if (PanelHintList[i].delayTime > 0)
                {
                    PanelHintList[i].delayTime--;
                }
                else
                {
                    // A lifetime that starts at 0 or below becomes negative here and never equals
                    // 0, so such an item stays until it is shown.
                    PanelHintList[i].lastTime--;
                    // Removal happens only on the exact transition to 0.
                    if (PanelHintList[i].lastTime == 0)
                    {
                        PanelHintList.RemoveAt(i);
                    }
                }
            }
            // Popup news ages with the same rule as hints.
            for (int i = PanelNewsList.Count - 1; i >= 0; i--)
            {
                if (PanelNewsList[i].delayTime > 0)
                {
                    PanelNewsList[i].delayTime--;
                }
                else
                {
                    PanelNewsList[i].lastTime--;
                    if (PanelNewsList[i].lastTime == 0)
                    {
                        PanelNewsList.RemoveAt(i);
                    }
                }
            }
            // Small news ages with the same rule. Its display passes still require mustHave, so a
            // non-must-have small item waits here until its lifetime runs out.
            for (int i = SmallNewsList.Count - 1; i >= 0; i--)
            {
                if (SmallNewsList[i].delayTime > 0)
                {
                    SmallNewsList[i].delayTime--;
                }
                else
                {
                    SmallNewsList[i].lastTime--;
                    if (SmallNewsList[i].lastTime == 0)
                    {
                        SmallNewsList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the content's format placeholders with one to three names. A null list, an empty
        /// list or more than three names returns the content unchanged. Empty strings are removed
        /// from the caller's list in place before counting.
        /// </summary>
        public string FormatNewsText(string content, List<string> objNames)
        {
            string result = content;
            // Null means no names, so the text is returned untouched.
            if (objNames == null)
            {
                return result;
            }
            // Removing empty strings changes the count. ["A", "", "B"] becomes two names and uses
            // the two-argument format.
            while (objNames.Contains(string.Empty))
            {
                objNames.Remove(string.Empty);
            }
            // A placeholder index beyond the supplied names makes string.Format throw. With "{0}
            // and {1}" and one name, the warning is logged and the unformatted content returned.
            try
            {
                // Only counts 1 to 3 are handled; four or more names leave result as the raw
                // content without an exception.
                if (objNames.Count == 1)
                {
                    result = string.Format(content, objNames[0]);

                }
                else if (objNames.Count == 2)
                {
                    result = string.Format(content, objNames[0], objNames[1]);
                }
                else if (objNames.Count == 3)
                {
                    result = string.Format(content, objNames[0], objNames[1], objNames[2]);
                }
            }
            catch (System.Exception e)
            {
                // The failure is only logged, so malformed text reaches the player with its braces
                // intact.
                Debug.LogWarning(e.ToString());
                result = content;
            }
            return result;
        }

        /// <summary>
        /// Records a COP-opening item in WorldManager's top-news list for the region that owns the
        /// city, stamped with the current game time.
        /// </summary>
        private void AddCopOpenToTopNews(int cityId)
        {
            // Finds the static city row by its Id; the filter returns every match.
            List<RegionCityStatic> curRegionsStatic = Singleton<StaticDataManager>.Instance.Filter<RegionCityStatic>(delegate (RegionCityStatic obj)
            {
                return obj.Id == cityId;
            });
            // The localization key itself is passed as the name, not localized text, unlike the
            // other city names in this class.
            var cityName = "LOC_City_" + cityId.ToString();
            List<string> objs = new List<string>(){cityName};
            // The first matching row supplies the region, so the city id must exist in the static
            // city table.
            int regionId = curRegionsStatic[0].BelongRegion;
            // The remaining enum arguments fix the item's type, name placement, text kind and area
            // for the COP-opening case.
            WorldManager.Instance.AddToTopNewsList(regionId, objs, ENewsType.A, ENamePosition.BEHIND, Assets.Script.UI.ELocType.COP_OPEN, ENewsArea.WORLD, TimeManager.Instance.GameTime);
        }

        #region save load
        /// <summary>
        /// Save keys are the enum's numeric value as text, so SCROLLNEWSLIST is stored under "0".
        /// Reordering or inserting enum members changes the keys and breaks older saves.
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Key names for saved sections; the numeric value, not the name, is what reaches the save
        /// data.
        /// </summary>
        private enum SaveLoadItem
        {
            SCROLLNEWSLIST,
        }

        /// <summary>
        /// Saves only the ticker queue, one dictionary per entry from the entry's own Serialize.
        /// The small, popup and hint queues are not persisted.
        /// </summary>
        public virtual Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            List<object> scrollNews = new List<object>();
            for (int i = 0; i < ScrollNewsList.Count; ++i)
            {
                scrollNews.Add(ScrollNewsList[i].Serialize(context));
            }
            // Entries flagged isBroadcasted are saved too, which keeps them from being re-sent
            // after loading.
            data[T(SaveLoadItem.SCROLLNEWSLIST)] = scrollNews;
            
            return data;
        }

        /// <summary>
        /// Appends loaded ticker entries to ScrollNewsList without clearing it. Call it after
        /// Initialize or Reset to avoid duplicating entries already in memory.
        /// </summary>
        public virtual void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // A value that is not a List<object> yields null through the as cast, and the loop
            // condition then loads nothing.
            List<object> scrollNews = data[T(SaveLoadItem.SCROLLNEWSLIST)] as List<object>;
            // The null test inside the loop condition covers a missing or wrongly typed list on
            // every iteration.
            for (int i = 0; scrollNews != null && i < scrollNews.Count; ++i)
            {
                // Each saved entry is wrapped in a CWDictionary before being handed to the entry's
                // Deserialize.
                CWDictionary<string, object> temp = new CWDictionary<string, object>(scrollNews[i] as Dictionary<string, object>);
                // The new entry is added first and then filled through its index at the end of the
                // list.
                ScrollNewsList.Add(new NewsScrolling());
                ScrollNewsList[ScrollNewsList.Count - 1].Deserialize(context, temp);
            }
        }
        #endregion

    }
}

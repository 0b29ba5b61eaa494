/*
 * Rewrites the counters, thermometer, region information and research bar every frame from the
 * world, time and dark-force managers. Everything else is driven from outside: the game calls the
 * methods in "Called by the game" and the buttons call the OnClick methods. Update counts down the
 * phase animation and the ticker line, while coroutines run the limit-mark move, the limit flash
 * and the coin shower. Initialize has to run before the research pop-out opens, because it builds
 * the rows _RefreshCcpDescriptions walks. The temperature bar, limit mark and precast preview
 * share one scale through _TemperatureFill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Skill;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The in-game HUD: dark-force points, date, thermometer with its limit and precast preview,
    /// carbon-capture research, population, the news ticker, the selected region's information,
    /// the start-region hint, the game speed buttons, the disaster button and the buttons that
    /// open the ability map, the info screen, the overview and the settings.
    /// </summary>
    public class Panel_InGameHUD : UIPanelBase
    {
        #region Variables

        public Text dfpText;
        public Text dateText;
        public Text temperatureText;
        public Text populationText;

        /// <summary>
        /// The thermometer; its children hold the shine effects and the tutorial arrow.
        /// </summary>
        public Transform themometerTrans;
        public Image temperatureBar;
        public Image temperatureLimitBar;
        public GameObject temperatureLimitFlash;
        public GameObject temperatureFlash;
        public Image precastTemperatureBar;
        /// <summary>
        /// Seconds the limit mark flashes after the limit changes.
        /// </summary>
        public float limitFlashTime = 2f;

        /// <summary>
        /// Carbon-capture research, shown once research has started.
        /// </summary>
        public Transform CCS_panel;
        public Image ccsBar;
        public GameObject CCS_arrow;

        public GameObject AbilityHint;
        public GameObject disaster_arrow;
        public UIDisasterCreator uiDisaterCreator;

        public List<GameObject> populationIcons;

        public Text tickerText;
        /// <summary>
        /// Seconds each ticker line stays up. When the queue is empty, the current line simply
        /// stays.
        /// </summary>
        public float tickerLineTime = 4f;

        public GameObject regionInfoObj;
        public Text regionNameText;
        public Text regionAwarenessText;
        public Text regionCarbonText;
        public GameObject regionDestroyedMark;

        /// <summary>
        /// Hint shown while choosing the start region.
        /// </summary>
        public Transform startRegionObj;
        public Text startRegionCityText;
        public Text startRegionHintText;
        public Text startRegionCarbonText;
        public Text startRegionAwarenessText;
        public Text startRegionProfitText;
        public Text startRegionLabelText;
        public Text startRegionConfirmText;
        /// <summary>
        /// The three rings above the hint, filled by the region's first-skill shares.
        /// </summary>
        public List<Image> startRegionAureoles;

        /// <summary>
        /// Pause, play and fast-forward marks; the lit one is the current speed.
        /// </summary>
        public List<GameObject> speedMarks;

        public Animator phaseAnimator;
        public Text phaseText;
        /// <summary>
        /// Seconds until Update hides the phase animator again.
        /// </summary>
        public float phaseAnimTime = 2f;

        public GameObject coinEffect;
        /// <summary>
        /// Seconds of coin shower per level; with the default, level 2 lasts 3 seconds.
        /// </summary>
        public float coinEffectTime = 1.5f;

        /// <summary>
        /// The HUD's own description pop-outs (thermometer, research).
        /// </summary>
        public List<GameObject> descriptionPanels;
        /// <summary>
        /// Rows of the research pop-out, one per region: children "Name", "Bar" (with "Fill")
        /// and "Labs".
        /// </summary>
        public Transform ccpRowsRoot;

        /// <summary>
        /// Built once by Initialize from ccpRowsRoot, one entry per child row.
        /// </summary>
        private readonly List<DescriptionPanelCCP> _ccpDescriptions = new List<DescriptionPanelCCP>();
        /// <summary>
        /// Sorted by priority number, ascending, with equal priorities in the order added. Each
        /// line is shown once and then removed.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> _tickerQueue = new List<KeyValuePair<int, string>>();
        /// <summary>
        /// Starts at 0, so the first queued line shows on the first Update.
        /// </summary>
        private float _tickerTimeLeft;
        /// <summary>
        /// Above 0 while the phase animation plays. OnShowPanel also uses it to decide whether the
        /// animator reappears after the HUD was hidden.
        /// </summary>
        private float _fadeAnimTimeLeft;
        /// <summary>
        /// Degrees added on top of the current temperature for the preview; 0 when no preview is
        /// open.
        /// </summary>
        private float _precastTemperatureRise;
        private bool _isPrecasting;

        #endregion

        #region Panel

        /// <summary>
        /// Reads the research rows: row n is region n + 1.
        /// </summary>
        public override void Initialize()
        {
            // Child order decides the region. Each row must have Name, Bar, Bar/Fill and Labs
            // children, otherwise Find returns null and the GetComponent call on it throws.
            for (int i = 0; i < ccpRowsRoot.childCount; i++)
            {
                Transform row = ccpRowsRoot.GetChild(i);
                DescriptionPanelCCP ccp = new DescriptionPanelCCP();
                ccp.regionId = i + 1;
                ccp.regionName = row.Find("Name").GetComponent<Text>();
                ccp.barBackground = row.Find("Bar").GetComponent<Image>();
                ccp.barForeground = row.Find("Bar/Fill").GetComponent<Image>();
                ccp.labCount = row.Find("Labs").GetComponent<Text>();
                _ccpDescriptions.Add(ccp);
            }
        }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_HUD;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Normal;
        }

        public override void OnShowPanel()
        {
            // Showing the HUD resets its transient parts. The start-region hint, pop-outs,
            // preview, flashes and coins are hidden, and the phase animator stays only while its
            // timer runs.
            startRegionObj.gameObject.SetActive(false);
            DisplayRegionInform(WorldManager.Instance.GetCurrentSelectRegion());
            DeactiveDescriptionPanel();
            precastTemperatureBar.gameObject.SetActive(false);
            temperatureLimitFlash.SetActive(false);
            temperatureFlash.SetActive(false);
            coinEffect.SetActive(false);
            phaseAnimator.gameObject.SetActive(_fadeAnimTimeLeft > 0f);
            // Visible now only if the button is already open; otherwise Update switches it on
            // later.
            uiDisaterCreator.gameObject.SetActive(_IsDisasterButtonOpen());
            OnUpdatePopulationIcons();
            // Passing the current limit as the old one without animation snaps the mark straight
            // to the current limit.
            OnUpdateTemperatureBufferBar(WorldManager.Instance.GetUpLimitTemperatureForHUD(), false);
            // Only the marks go back to normal speed; TimeManager's speed is not touched here.
            ResetTimeButtonVisualState();
            _Refresh();
        }

        public override void OnHidePanel()
        {
            // Clearing the active type drops any half-chosen disaster when the HUD hides.
            uiDisaterCreator.activeType = EDisasterType.NONE;
        }

        private void Update()
        {
            _Refresh();
            if (_fadeAnimTimeLeft > 0f)
            {
                _fadeAnimTimeLeft -= Time.deltaTime;
                if (_fadeAnimTimeLeft <= 0f)
                {
                    phaseAnimator.gameObject.SetActive(false);
                }
            }
            // While the queue is empty the countdown keeps falling below 0, so a newly queued line
            // shows on the next frame.
            _tickerTimeLeft -= Time.deltaTime;
            if (_tickerTimeLeft <= 0f)
            {
                _ShowNextTickerLine();
            }
            // The button is only ever switched on here. Once the sequence or the world allows it,
            // it appears without a separate call.
            if (!uiDisaterCreator.gameObject.activeSelf && _IsDisasterButtonOpen())
            {
                uiDisaterCreator.gameObject.SetActive(true);
            }
        }

        #endregion

        #region Buttons

        public void OnClickAbilityButton()
        {
            SoundManager.PlaySFX("ui_general_click");
            if (AbilityHint.activeSelf)
            {
                AbilityHint.SetActive(false);
            }
            UIManager.Instance.ShowPanel(UIPanelType.InGame_Ability, true);
        }

        public void OnClickInfo()
        {
            SoundManager.PlaySFX("ui_general_click");
            UIManager.Instance.ShowPanel(UIPanelType.InGame_Info, true);
        }

        public void OnClickOverview()
        {
            SoundManager.PlaySFX("ui_general_click");
            UIManager.Instance.ShowPanel(UIPanelType.InGame_Overview, true);
        }

        public void OnClickSetting()
        {
            SoundManager.PlaySFX("ui_open_settings");
            UIGeneralManager.Instance.ShowPanel(UIPanelType.InGame_Settings, true);
        }

        /// <summary>
        /// Opens the description of the selected region.
        /// </summary>
        public void OnClickRegionDetail()
        {
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, true);
        }

        public void OnClickTimePause()
        {
            TimeManager.Instance.TimePause();
            // Mark indexes follow speedMarks: 0 pause, 1 play, 2 fast.
            _MarkSpeed(0);
        }

        public void OnClickTimePlay()
        {
            TimeManager.Instance.TimePlay();
            _MarkSpeed(1);
        }

        public void OnClickTimeFast()
        {
            TimeManager.Instance.TimeAccelerate();
            _MarkSpeed(2);
        }

        public void OnClickDisaster()
        {
            uiDisaterCreator.OnClickDisasterButton();
        }

        public void OnClickRelease()
        {
            uiDisaterCreator.Release();
        }

        /// <summary>
        /// Opens or closes the description pop-out with this index (0 thermometer, 1 research);
        /// the others close.
        /// </summary>
        public void OnClickDescription(int index)
        {
            // Read before every pop-out closes. Clicking an open pop-out therefore closes it, and
            // clicking a closed one opens it alone.
            bool show = !descriptionPanels[index].activeSelf;
            DeactiveDescriptionPanel();
            descriptionPanels[index].SetActive(show);
            if (show)
            {
                // Opening a pop-out closes the region description popup. The research rows refresh
                // even when the thermometer pop-out is the one opening.
                UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false);
                _RefreshCcpDescriptions();
            }
        }

        #endregion

        #region Called by the game

        /// <summary>
        /// Queues a ticker line; lines of a smaller priority number come first.
        /// </summary>
        public void AddScrollingNews(int priority, string text)
        {
            int at = _tickerQueue.Count;
            // Steps back past every line with a larger number, so a new line goes after equal
            // ones. For example, priorities 1, 3, 5 plus a new 3 give 1, 3, new 3, 5.
            while (at > 0 && _tickerQueue[at - 1].Key > priority)
            {
                at--;
            }
            _tickerQueue.Insert(at, new KeyValuePair<int, string>(priority, text));
        }

        public void DeactiveDescriptionPanel()
        {
            foreach (GameObject panel in descriptionPanels)
            {
                panel.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the region's name, awareness and carbon; -1 hides the region information.
        /// </summary>
        public void DisplayRegionInform(int index)
        {
            Region region;
            // An id with no region in the world also hides the box.
            if (index == -1 || !WorldManager.Instance.GetRegionDictionary().TryGetValue(index, out region))
            {
                regionInfoObj.SetActive(false);
                return;
            }
            regionInfoObj.SetActive(true);
            RegionTableStatic regionTable = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(index);
            regionNameText.text = LocalizationManager.Instance.GetText(regionTable.LocName);
            // Awareness is a fraction shown as a rounded percent, so 0.456 shows 46%.
            regionAwarenessText.text = Mathf.RoundToInt(region.GetAwarenessStatsForHUD() * 100f) + "%";
            regionCarbonText.text = Mathf.RoundToInt(region.GetRegionPollutionPoints()).ToString();
            regionDestroyedMark.SetActive(region.GetRegionDestroyed());
        }

        public void SetStartRegionInfo(Vector3 point, string cityName, string hint, string carbon, string awareness, string profit,
            float firstSkillProfit, float firstSkillCarbonReduce, float firstSkillAwarenessReduce, string label, string confirmButtonText)
        {
            startRegionCityText.text = cityName;
            startRegionHintText.text = hint;
            startRegionCarbonText.text = carbon;
            startRegionAwarenessText.text = awareness;
            startRegionProfitText.text = profit;
            startRegionLabelText.text = label;
            startRegionConfirmText.text = confirmButtonText;
            float[] shares = { firstSkillProfit, firstSkillCarbonReduce, firstSkillAwarenessReduce };
            // Shares are clamped to 0..1, so 1.2 fills a ring fully. With fewer than three rings,
            // only the rings present are filled.
            for (int i = 0; i < shares.Length && i < startRegionAureoles.Count; i++)
            {
                startRegionAureoles[i].fillAmount = Mathf.Clamp01(shares[i]);
            }
        }

        /// <summary>
        /// True while the phase-change animation runs.
        /// </summary>
        public bool IsFadeInOutAnimPlaying()
        {
            return _fadeAnimTimeLeft > 0f;
        }

        public void PlayChangePhaseAnimation()
        {
            SoundManager.PlaySFX("hud_ingame_phase");
            phaseText.text = ((int)WorldManager.Instance.CurrentGamePhase).ToString();
            phaseAnimator.gameObject.SetActive(true);
            phaseAnimator.SetTrigger("Play");
            // Update counts this down and hides the animator at 0; a new call restarts the count.
            _fadeAnimTimeLeft = phaseAnimTime;
        }

        /// <summary>
        /// Plays the coin shower of a phase change (level 1 entering phase 3, 2 entering phase 4),
        /// then calls back, which grants the coins.
        /// </summary>
        public void PlayPhaseChangeCoinEffect(int level, Action onOver)
        {
            StartCoroutine(_PlayCoinEffect(level, onOver));
        }

        public void OnShowDisasterButton()
        {
            SoundManager.PlaySFX("hud_ingame_hint");
            uiDisaterCreator.gameObject.SetActive(true);
        }

        public void OnUpdatePopulationIcons()
        {
            // Icon i is lit while i is below the population. A population of 3 lights icons 0, 1
            // and 2, and a population beyond the icon count lights all of them.
            int population = WorldManager.Instance.WorldPopulation;
            populationText.text = population.ToString();
            for (int i = 0; i < populationIcons.Count; i++)
            {
                populationIcons[i].SetActive(i < population);
            }
        }

        /// <summary>
        /// Turns the thermometer's warning flash on or off.
        /// </summary>
        public void OnFlashTemperatureBar(bool flash)
        {
            temperatureFlash.SetActive(flash);
        }

        /// <summary>
        /// Moves the limit mark from the old limit to the current one, over a second when
        /// animated.
        /// </summary>
        public void OnUpdateTemperatureBufferBar(float lastUpLimit, bool animate)
        {
            float target = _TemperatureFill(WorldManager.Instance.GetUpLimitTemperatureForHUD());
            if (animate)
            {
                // Both limits are mapped to fills first, so the mark slides along the same scale
                // as the temperature bar.
                StartCoroutine(_MoveLimitBar(_TemperatureFill(lastUpLimit), target));
            }
            else
            {
                temperatureLimitBar.fillAmount = target;
            }
        }

        /// <summary>
        /// Flashes the limit mark for a while after the limit moved.
        /// </summary>
        public void OnUpdateTemperatureBufferFlashBar(float lastUpLimit)
        {
            // Exact comparison, so any change in the limit at all starts the flash.
            if (lastUpLimit != WorldManager.Instance.GetUpLimitTemperatureForHUD())
            {
                StartCoroutine(_FlashLimit());
            }
        }

        /// <summary>
        /// Starts the thermometer preview of a disaster that would add this share of the carbon
        /// range.
        /// </summary>
        public void OnDisasterPrecastOpen(float fDisasterTemperature)
        {
            GlobalTableStatic global = WorldManager.Instance.GlobalTable;
            // The share is scaled by the span from the initial temperature to the maximum, not the
            // displayed maximum. With an initial 14 and a maximum 18, a share of 0.1 adds 0.4
            // degrees.
            _precastTemperatureRise = fDisasterTemperature * (global.MaxTempature - global.InitialTempature);
            _isPrecasting = true;
            precastTemperatureBar.gameObject.SetActive(true);
        }

        public void OnUpdateDisasterPrecastTemperatureBar()
        {
            if (_isPrecasting)
            {
                // Current temperature plus the rise, so the preview follows the world temperature.
                // _Refresh does not touch it, so it moves only through this call.
                precastTemperatureBar.fillAmount = _TemperatureFill(WorldManager.Instance.WorldTemperature + _precastTemperatureRise);
            }
        }

        public void OnDisasterPrecastClose()
        {
            _isPrecasting = false;
            _precastTemperatureRise = 0f;
            precastTemperatureBar.gameObject.SetActive(false);
        }

        /// <summary>
        /// Lights the normal-speed mark again.
        /// </summary>
        public void ResetTimeButtonVisualState()
        {
            _MarkSpeed(1);
        }

        #endregion

        #region Private

        private bool _IsDisasterButtonOpen()
        {
            // True once the sequence has revealed the button, or when the world shows it from the
            // start.
            return SequenceManager.Instance.IsDisasterButtonShow || WorldManager.Instance.IsShowDisasterButtonAtBeginning();
        }

        private void _Refresh()
        {
            // Floored, so 12.9 points show 12.
            dfpText.text = Mathf.FloorToInt(DarkForceManager.Instance.DarkForcePoints).ToString();
            DateTime date = TimeManager.Instance.GameTime;
            // DateTime.Month counts from 1, so the keys run from LOC_MONTH_1 to LOC_MONTH_12.
            dateText.text = LocalizationManager.Instance.GetText("LOC_MONTH_" + date.Month) + " " + date.Year;
            float temperature = WorldManager.Instance.WorldTemperature;
            // During a preview the text adds the rise, for example 15.2°C (+0.4).
            temperatureText.text = _isPrecasting
                ? string.Format("{0:0.0}°C (+{1:0.0})", temperature, _precastTemperatureRise)
                : string.Format("{0:0.0}°C", temperature);
            temperatureBar.fillAmount = _TemperatureFill(temperature);
            // Refreshed only while shown; a hidden box stays hidden until DisplayRegionInform is
            // called with a region.
            if (regionInfoObj.activeSelf)
            {
                DisplayRegionInform(WorldManager.Instance.GetCurrentSelectRegion());
            }
            bool research = WorldManager.Instance.IsCCPStart;
            if (CCS_panel.gameObject.activeSelf != research)
            {
                CCS_panel.gameObject.SetActive(research);
            }
            if (research)
            {
                // Research shown as a fraction of the maximum points.
                ccsBar.fillAmount = WorldManager.Instance.BioCCSResearchPoints / WorldManager.Instance.MaxBioCCSResearchPoints;
            }
        }

        /// <summary>
        /// Share of the thermometer for a temperature, from the initial to the displayed maximum.
        /// </summary>
        private float _TemperatureFill(float temperature)
        {
            GlobalTableStatic global = WorldManager.Instance.GlobalTable;
            // With an initial 14 and a display maximum of 20, a temperature of 17 gives 0.5.
            // Values below the initial give 0 and values above the maximum give 1.
            return Mathf.Clamp01((temperature - global.InitialTempature) / (global.DisplayMaxTemperature - global.InitialTempature));
        }

        private void _ShowNextTickerLine()
        {
            if (_tickerQueue.Count == 0)
            {
                return;
            }
            tickerText.text = _tickerQueue[0].Value;
            _tickerQueue.RemoveAt(0);
            // The timer is rearmed only when a line is shown.
            _tickerTimeLeft = tickerLineTime;
        }

        private void _MarkSpeed(int index)
        {
            for (int i = 0; i < speedMarks.Count; i++)
            {
                speedMarks[i].SetActive(i == index);
            }
        }

        private void _RefreshCcpDescriptions()
        {
            // Lab cities are counted per region by integer division, so city 305 counts for region
            // 3.
            List<int> labs = WorldManager.Instance.PM_GetLeoLabList();
            foreach (DescriptionPanelCCP row in _ccpDescriptions)
            {
                Region region;
                if (!WorldManager.Instance.GetRegionDictionary().TryGetValue(row.regionId, out region))
                {
                    // Rows whose region the world lacks keep their earlier texts.
                    continue;
                }
                row.regionName.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(row.regionId).LocName);
                // A destroyed region shows an empty bar, whatever its progress.
                row.barForeground.fillAmount = region.GetRegionDestroyed() ? 0f : Mathf.Clamp01(region.GetCCSProgressStatsForHUD());
                // City ids are region * 100 + n.
                row.labCount.text = labs.FindAll(cityId => cityId / 100 == row.regionId).Count.ToString();
            }
        }

        private IEnumerator _MoveLimitBar(float from, float to)
        {
            // t grows by frame time, so the move lasts about one second at any frame rate. The
            // assignment after the loop lands on the target even when t overshoots.
            for (float t = 0f; t < 1f; t += Time.deltaTime)
            {
                temperatureLimitBar.fillAmount = Mathf.Lerp(from, to, t);
                yield return null;
            }
            temperatureLimitBar.fillAmount = to;
        }

        private IEnumerator _FlashLimit()
        {
            temperatureLimitFlash.SetActive(true);
            yield return new WaitForSeconds(limitFlashTime);
            temperatureLimitFlash.SetActive(false);
        }

        private IEnumerator _PlayCoinEffect(int level, Action onOver)
        {
            SoundManager.PlaySFX("hud_ingame_coin");
            coinEffect.SetActive(true);
            // The wait grows with the level: level 1 waits coinEffectTime, level 2 waits twice
            // that.
            yield return new WaitForSeconds(coinEffectTime * level);
            coinEffect.SetActive(false);
            if (onOver != null)
            {
                // The callback runs only after the shower ends. If the HUD object is deactivated
                // first, Unity stops the coroutine and the callback never runs.
                onOver();
            }
        }

        #endregion
    }
}

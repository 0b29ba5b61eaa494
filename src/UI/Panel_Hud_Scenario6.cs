/*
 * Drives a HUD panel that shows three resource bars (fuel, water and food, fed by the eStart, Jeep
 * and Health resource types), the travel date, the selected region's name, a two-row objective
 * ticker, time-speed buttons and a timed reward popup. Resource events from LogicResManager lead
 * to ManualUpdateResource, which turns amounts into bar widths and starts ResourceChange
 * coroutines that animate the widths and switch between blue and red alert versions. Travel-reward
 * changes take a separate path: DisplayResChangeEffect pauses the game and shows the popup, and
 * the bars refresh only when CloseReward runs. Objective events slide the two rows upward in
 * MoveObj, which swaps which row is go_obj1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Localization;
using UnityEngine.UI;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;


namespace Assets.Script.UI
{
    /// <summary>
    /// HUD渚ч潰1
    /// </summary>
    public class Panel_Hud_Scenario6 : UIPanelBase
    {
        /// <summary>
        /// 娌硅仈鏆栬摑鑹<c>
        /// </summary>
        public Image img_fuel_blue;
        /// <summary>
        /// Bar fill images, one blue and one red per resource; ManualUpdateResource resizes the
        /// blue and red image of a resource to the same target width.
        /// </summary>
        public Image img_water_blue;
        public Image img_food_blue;
        public Image img_fuel_red;
        public Image img_water_red;
        public Image img_food_red;

        /// <summary>
        /// 杩愯妭鐐圭殑璧勬簮鏁板€<c>
        /// </summary>
        public Text txt_fuel_blue;
        /// <summary>
        /// Amount labels. The blue label's text is also the "old value" that ManualUpdateResource
        /// parses back with GetIntFromStr, so it must hold only the plain integer amount.
        /// </summary>
        public Text txt_water_blue;
        public Text txt_food_blue;
        public Text txt_fuel_red;
        public Text txt_water_red;
        public Text txt_food_red;

        public Image img_fuel_bg_blue;
        public Image img_water_bg_blue;
        public Image img_food_bg_blue;
        public Image img_fuel_bg_red;
        public Image img_water_bg_red;
        public Image img_food_bg_red;
        /// <summary>
        /// Parent objects for the blue and red bar versions; ResourceChange keeps exactly one of
        /// each pair active, based on the alert threshold.
        /// </summary>
        public GameObject blueWater;
        public GameObject blueFood;
        public GameObject blueFuel;
        public GameObject redWater;
        public GameObject redFood;
        public GameObject redFuel;
        /// <summary>
        /// Fraction of the bar's variable part at or below which the red version and the
        /// low-resource sound are used. With 0.3 the alert shows once a bar's width is at most 33 +
        /// 72 × 0.3 = 54.6.
        /// </summary>
        public float resourceAlertThreshold = 0.3f;
        /// <summary>
        /// Seconds each bar animation takes, whatever the distance. ResourceChange divides the
        /// width change by this value to get a per-second speed.
        /// </summary>
        public float resourceChangeTime = 1f;
        /// <summary>
        /// Equals the largest width the shown formula can produce: 33 + 72 × 1 = 105.
        /// </summary>
        public float fullLength = 105f;

        /// <summary>
        /// 璧勬簮鍙樺寲鐨勯鑹<c>
        /// </summary>
        Color fullColor = new Color(0, 194.0f / 255.0f, 1, 1);
        /// <summary>
        /// Colour of the "+n" delta text when a value rises. fullColor is the colour used for
        /// labels whose resource is at its maximum.
        /// </summary>
        Color positiveColor = new Color(0, 194.0f / 255.0f, 1, 1);
        /// <summary>
        /// Colour of the delta text when a value falls or stays the same.
        /// </summary>
        Color negativeColor = new Color(255.0f / 255.0f, 114.0f / 255.0f, 114.0f / 255.0f, 1);

        /// <summary>
        /// 鏃堕棿鐩稿叧UI
        /// </summary>
        public Text txt_year;
        public Text txt_month;
        public Text txt_day;

        /// <summary>
        /// 鍦板尯灏忛闈㈡澘
        /// </summary>
        public Text txt_regionName;

        /// <summary>
        /// Starts at -1, so the first Update refreshes the region label unless the selected region
        /// id is also -1.
        /// </summary>
        private int lastSelectRegion = -1;

        /// <summary>
        /// 浠诲姟灏忛闈㈡澘
        /// </summary>
        public Text txt_obj;
        public Image img_checkBox;
        public Image img_check;

        /// <summary>
        /// 涓庡湴鍧楀拰鏃堕棿鐩稿叧
        /// </summary>
        public Text txt_Travel;

        /// <summary>
        /// 鏃堕棿闈㈡澘UI
        /// </summary>
        public GameObject timeSpeed;

        public RectTransform timeArrow;

        public Image img_pause;
        public Image img_normal;
        public Image img_ff;

        /// <summary>
        /// 鑿滃崟闈㈡澘UI
        /// </summary>
        public Text ChangeDesc;

        public GameObject RewardCover;
        public GameObject RewardWater;
        public GameObject RewardFood;
        public GameObject RewardFuel;

        public Text txt_rwd_water;
        public Text txt_rwd_food;
        public Text txt_rwd_fuel;

        private bool showRewardCover = false;
        private Animator animator;
        public GameObject go_reward;
        public float rewardShortDelay = 1.0f;
        public float rewardLongDelay = 3.0f;
        /// <summary>
        /// Set when a travel-reward change arrives, and cleared again in CloseReward.
        /// </summary>
        private bool needRewardDisplayOverCB = false;
        public Image BG;      //鐢ㄤ簬楂樹寒鑳屾櫙鐨<c>
        /// <summary>
        /// Handle of the popup timer, kept so that OnClickBG can stop it and CloseReward does not
        /// run a second time.
        /// </summary>
        private Coroutine rewardCoroutine;

        public Image ExploreButtonBG;
        public Button ExploreButton;
        public Material MatGrey;

        private bool isValueInc;
        private float fuelAmount;
        private float waterAmount;
        private float foodAmount;
        private float fuelMax;
        private float waterMax;
        private float foodMax;
        private float fuelLimit;
        private float waterLimit;
        private float foodLimit;
        private float maxLimit;
        private float fuelR1;
        private float fuelR2;
        private float waterR1;
        private float waterR2;
        private float foodR1;
        private float foodR2;
        private bool fuelAlert;
        private bool waterAlert;
        private bool foodAlert;
        /// <summary>
        /// Passed to the inventory panel's SetLayoutDrop when the inventory opens.
        /// </summary>
        private bool isLoot;

        /// <summary>
        /// The three highlight states of the time-speed buttons; _UpdateTimeButtonVisualState tints
        /// the matching image.
        /// </summary>
        private enum ETimeButtonState
        { PAUSE = 0, PLAY = 1, ACCELERATE = 2 }
        

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Hud_Scenario6;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Normal;
        }

        /// <summary>
        /// Each time the panel is shown, Initialize adds the event handlers and redraws resources,
        /// objective positions and date.
        /// </summary>
        public override void OnShowPanel()
        {
            this.Initialize();
        }

        public override void OnHidePanel()
        {

        }

        public void Initialize()
        {
            // These handlers keep the HUD in step with the managers from this point on.
            // OnHidePanel removes none of them.
            LogicResManager.Instance.OnCurResourceChanged += this.OnCurResChanged;
            LogicResManager.Instance.OnMaxResourceChanged += this.OnMaxResChanged;
            ObjectiveManager.Instance.OnUpdateObjective += this.UpdateObjective;
            // The animator must be fetched here before any DisplayResChangeEffect call, because
            // that call and UpdateResourceLater trigger Fadein and Fadeout on it.
            animator = RewardCover.GetComponent<Animator>();
            ManualUpdateResource();
            // The slot positions are recorded once here. CheckObjective, UpdateObjective and
            // MoveObj snap the rows back to them, so they must be taken while the rows are in
            // their resting layout.
            obj1OriginalPos = go_obj1.transform.localPosition;
            obj2OriginalPos = go_obj2.transform.localPosition;
            UpdateTime();
        }

        private void OnCurResChanged(ResourceChangeArgs arg)
        {
            // Travel rewards skip the instant bar refresh. The bars update later in CloseReward,
            // once the popup has been seen, so the animation plays after the reward is shown.
            if (arg.ResChangeReason != EResChangeReason.travelReward)
            {
                ManualUpdateResource();
            }
            else
            {
                needRewardDisplayOverCB = true;
            }
        }

        /// <summary>
        /// 鏄剧ず璧勬簮鍙樺寲鐨勬晥鏋<c>
        /// </summary>
        /// <param name="changedValues"></param>
        /// <param name="strChangeDesc"></param>
        public void DisplayResChangeEffect(
            Dictionary<ELogicResType, int> changedValues,
            string strChangeDesc)
        {
            // Pauses the game and fills one popup row per resource type present in changedValues;
            // rows for absent types are hidden. The popup then stays up for 1 + delay seconds,
            // fades out for 1 second and closes. With a description the delay is rewardLongDelay
            // (3), so 1 + 3 + 1 = 5 seconds; without one it is rewardShortDelay (1), so 3 seconds.
            float firstPartDelay = 0;
			// 鏆傛椂鏆傚仠娓告垙
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
            if (string.IsNullOrEmpty(strChangeDesc))
            {
                firstPartDelay = rewardShortDelay;
                ChangeDesc.gameObject.SetActive(false);
            }
            else
            {
                firstPartDelay = rewardLongDelay;
                ChangeDesc.gameObject.SetActive(true);
                ChangeDesc.text = strChangeDesc;
            }

            int water = 0;
            int food = 0;
            int fuel = 0;
            if (changedValues.ContainsKey(ELogicResType.Jeep))
            {
                go_reward.transform.FindChild("Water").gameObject.SetActive(true);
                water = changedValues[ELogicResType.Jeep];
                // "+" is added only for positive values, because a negative int's ToString already
                // carries its "-". Examples: 5 → "+5", -3 → "-3", 0 → "0".
                if (water > 0) { txt_rwd_water.text = "+"; } else { txt_rwd_water.text = string.Empty; }
                txt_rwd_water.text += water.ToString();
                // IsResourceFullByType is asked after the change has been applied, so a reward
                // that fills the stock is drawn in fullColor.
                if (LogicResManager.Instance.IsResourceFullByType(ELogicResType.Jeep))
                {
                    txt_rwd_water.color = fullColor;
                }
                else
                {
                    txt_rwd_water.color = Color.white;
                }
            }
            else
            {
                go_reward.transform.FindChild("Water").gameObject.SetActive(false);
            }
            if (changedValues.ContainsKey(ELogicResType.Health))
            {

                go_reward.transform.FindChild("Food").gameObject.SetActive(true);
                food = changedValues[ELogicResType.Health];
                if (food > 0) { txt_rwd_food.text = "+"; } else { txt_rwd_food.text = string.Empty; }
                txt_rwd_food.text += food.ToString();
                if (LogicResManager.Instance.IsResourceFullByType(ELogicResType.Health))
                {
                    txt_rwd_food.color = fullColor;
                }
                else
                {
                    txt_rwd_food.color = Color.white;
                }
            }
            else
            {
                go_reward.transform.FindChild("Food").gameObject.SetActive(false);
            }
            if (changedValues.ContainsKey(ELogicResType.eStart))
            {
                go_reward.transform.FindChild("Fuel").gameObject.SetActive(true);
                fuel = changedValues[ELogicResType.eStart];
                if (fuel > 0) { txt_rwd_fuel.text = "+"; } else { txt_rwd_fuel.text = string.Empty; }
                txt_rwd_fuel.text += fuel.ToString();
                if (LogicResManager.Instance.IsResourceFullByType(ELogicResType.eStart))
                {
                    txt_rwd_fuel.color = fullColor;
                }
                else
                {
                    txt_rwd_fuel.color = Color.white;
                }
            }
            else
            {
                go_reward.transform.FindChild("Fuel").gameObject.SetActive(false);
            }

            // The cover must be active before the trigger is set, or the animator on it would not
            // play Fadein.
            RewardCover.gameObject.SetActive(true);
            animator.SetTrigger("Fadein");
            rewardCoroutine = StartCoroutine(UpdateResourceLater(firstPartDelay));
        }

        /// <summary>
        /// Runs on WaitForSeconds and so follows Unity's scaled time. CloseReward at the end
        /// refreshes the bars and may resume the game.
        /// </summary>
        private IEnumerator UpdateResourceLater(float fSec)
        {
            yield return new WaitForSeconds(1.0f + fSec);
            animator.SetTrigger("Fadeout");
            yield return new WaitForSeconds(1.0f);
            CloseReward();
        }

        private void OnMaxResChanged(ResourceChangeArgs arg)
        {
            ManualUpdateResource();
        }

        /// <summary>
        /// Polls the region selection every frame. UpdateRegionName does real work only when the id
        /// has changed.
        /// </summary>
        private void Update()
        {
            UpdateRegionName();
        }

        /// <summary>
        /// Reads current, maximum and limit values for the three resources, then scales each amount
        /// by the largest of the three limits. For every ratio that changed since the last call, it
        /// animates both bars, shows a delta popup and rewrites the labels. Example: limits 100, 80
        /// and 60 give maxLimit 100, and a fuel amount of 50 gives fuelR1 0.5.
        /// </summary>
        private void ManualUpdateResource()
        {
            fuelAmount = LogicResManager.Instance.GetCurResourceValue(ELogicResType.eStart);
            waterAmount = LogicResManager.Instance.GetCurResourceValue(ELogicResType.Jeep);
            foodAmount = LogicResManager.Instance.GetCurResourceValue(ELogicResType.Health);

            fuelMax = LogicResManager.Instance.GetMaxResourceValue(ELogicResType.eStart);
            waterMax = LogicResManager.Instance.GetMaxResourceValue(ELogicResType.Jeep);
            foodMax = LogicResManager.Instance.GetMaxResourceValue(ELogicResType.Health);

            // Indexes ResourceLimit directly, so all three resource types must have an entry
            // there.
            fuelLimit = LogicResManager.Instance.ResourceLimit[ELogicResType.eStart];
            waterLimit = LogicResManager.Instance.ResourceLimit[ELogicResType.Jeep];
            foodLimit = LogicResManager.Instance.ResourceLimit[ELogicResType.Health];

            // All bars share one scale, so a resource with a smaller limit can never fill its bar.
            // Example: water limit 60, maxLimit 100, water at 60 → ratio 0.6 → width 72 × 0.6 + 33
            // = 76.2.
            maxLimit = Mathf.Max(fuelLimit, waterLimit, foodLimit);

            fuelR1 = fuelAmount / maxLimit;
            fuelR2 = fuelMax / maxLimit;

            waterR1 = waterAmount / maxLimit;
            waterR2 = waterMax / maxLimit;

            foodR1 = foodAmount / maxLimit;
            foodR2 = foodMax / maxLimit;
         
		   float curSizeDelta = 0;
            // Width = 33 + 72 × ratio, from 33 at an empty stock to 105 at maxLimit. Example:
            // ratio 0.5 → 69.
            curSizeDelta = 72 * fuelR1 + 33;
            // The prev ratios start at 0, so on the first call a zero ratio leaves its bar, text
            // and colour as set up in the scene; any other value animates from the current width.
            if (prevFuelR1 != fuelR1)
            {
                StartCoroutine(ResourceChange(img_fuel_blue.gameObject, curSizeDelta, ELogicResType.eStart, fuelR1));
                StartCoroutine(ResourceChange(img_fuel_red.gameObject, curSizeDelta, ELogicResType.eStart, fuelR1));
                // The old value comes from parsing the label before it is overwritten on the next
                // line, so this call must stay before that assignment.
                UpdateTextAnim(txt_anim_fuel, anim_fuel, GetIntFromStr(txt_fuel_blue.text), (int)fuelAmount);
                txt_fuel_blue.text = fuelAmount.ToString();
                txt_fuel_red.text = fuelAmount.ToString();

                // Only the blue label is recoloured; the red label keeps its own colour.
                if (fuelAmount == fuelMax)
                {
                    txt_fuel_blue.color = fullColor;
                }
                else
                {
                    txt_fuel_blue.color = Color.white;
                }
            }

            curSizeDelta = 72 * waterR1 + 33;
            if (prevWaterR1 != waterR1)
            {
                StartCoroutine(ResourceChange(img_water_blue.gameObject, curSizeDelta, ELogicResType.Jeep, waterR1));
                StartCoroutine(ResourceChange(img_water_red.gameObject, curSizeDelta, ELogicResType.Jeep, waterR1));
                UpdateTextAnim(txt_anim_jeep, anim_jeep, GetIntFromStr(txt_water_blue.text), (int)waterAmount);
                txt_water_blue.text = waterAmount.ToString();
                txt_water_red.text = waterAmount.ToString();
                if (waterAmount == waterMax)
                {
                    txt_water_blue.color = fullColor;
                }
                else
                {
                    txt_water_blue.color = Color.white;
                }

            }

            curSizeDelta = 72 * foodR1 + 33;
            if (prevFoodR1 != foodR1)
            { 
                StartCoroutine(ResourceChange(img_food_blue.gameObject, curSizeDelta, ELogicResType.Health, foodR1));
                StartCoroutine(ResourceChange(img_food_red.gameObject, curSizeDelta, ELogicResType.Health, foodR1));
                UpdateTextAnim(txt_anim_health, anim_health, GetIntFromStr(txt_food_blue.text), (int)foodAmount);
                txt_food_blue.text = foodAmount.ToString();
                txt_food_red.text = foodAmount.ToString();
                if (foodAmount == foodMax)
                {
                    txt_food_blue.color = fullColor;
                }
                else
                {
                    txt_food_blue.color = Color.white;
                }

            }

            // After the first refresh the flag is cleared, so delta popups are suppressed only for
            // the initial values.
            isFirstTimeEnter = false;
            prevFoodR1 = foodR1;
            prevWaterR1 = waterR1;
            prevFuelR1 = fuelR1;
        }
        public Animator anim_fuel;
        public Animator anim_health;
        public Animator anim_jeep;
        public Text txt_anim_fuel;
        public Text txt_anim_health;
        public Text txt_anim_jeep;
        /// <summary>
        /// Shows the signed difference and fires Inc or Dec. Example: old 50, new 42 → "-8" in
        /// negativeColor with "Dec"; old 40, new 45 → "+5" in positiveColor with "Inc". Nothing
        /// happens when the values are equal or on the first refresh.
        /// </summary>
        private void UpdateTextAnim(Text txt,Animator anim,int oldValue,int newValue)
        {
            if(newValue == oldValue || isFirstTimeEnter)
            {
                return;
            }
            txt.text = string.Empty;
            if (newValue > oldValue) { txt.text = "+"; }
            txt.text += (newValue-oldValue).ToString();
            txt.color =  newValue <= oldValue ? negativeColor : positiveColor;
            if (oldValue < newValue)
            {
                anim.SetTrigger("Inc");
            }
            else
            {
                anim.SetTrigger("Dec");
            }
        }
        /// <summary>
        /// Ratios from the previous ManualUpdateResource call; they start at 0.
        /// </summary>
        float prevFuelR1, prevFoodR1, prevWaterR1;
        bool isFirstTimeEnter = true;
        /// <summary>
        /// Per-resource flags that let the low-resource sound play once each time a bar settles at
        /// or below the threshold. They are re-armed when the bar settles above it.
        /// </summary>
        bool isFuelFirstTimeCross = true,isFoodFirstTimeCross = true, isWaterFirstTimeCross = true;

        /// <summary>
        /// Moves a bar's width toward targetValue at a constant speed chosen so the trip lasts
        /// resourceChangeTime seconds, updating the alert visuals from the animated width on each
        /// frame. It then settles the visuals from the exact rate. Example: from 105 to 69 with a
        /// time of 1 gives -36 units per second.
        /// </summary>
        private IEnumerator ResourceChange(GameObject go, float targetValue, ELogicResType resType, float rate)
        {
            // The start width is read once to fix the speed; later steps read the live width, so
            // every frame moves by speedX × deltaTime.
            float pivotX = go.GetComponent<RectTransform>().sizeDelta.x;
            Vector2 vector = go.GetComponent<RectTransform>().sizeDelta;
            //鎸夋寚瀹氭椂闂寸粺涓€
            var speedX = (targetValue - pivotX) / resourceChangeTime;
            // The loops turn the animated width back into a fraction, (width - 33) / 72, the
            // inverse of ManualUpdateResource's formula, and compare it with the threshold.
            bool needResourceAlert = false;

            // When the width already equals the target, the else-branch loop's condition is false
            // at once and only the final settling block runs.
            if (go.GetComponent<RectTransform>().sizeDelta.x < targetValue)
            {
                while (go.GetComponent<RectTransform>().sizeDelta.x < targetValue)
                {
                    yield return null;

                    vector.x = go.GetComponent<RectTransform>().sizeDelta.x + speedX * Time.deltaTime;
                    go.GetComponent<RectTransform>().sizeDelta = vector;

                    needResourceAlert = (vector.x - 33) / 72 <= resourceAlertThreshold ? true : false;
                    switch (resType)
                    {
                        case ELogicResType.eStart:
                            redFuel.SetActive(needResourceAlert);
                            blueFuel.SetActive(!needResourceAlert);
                            break;
                        case ELogicResType.Health:
                            redFood.SetActive(needResourceAlert);
                            blueFood.SetActive(!needResourceAlert);
                            break;
                        case ELogicResType.Jeep:
                            redWater.SetActive(needResourceAlert);
                            blueWater.SetActive(!needResourceAlert);
                            break;
                    }
                }
            }
            else
            {
                while (go.GetComponent<RectTransform>().sizeDelta.x > targetValue)
                {
                    yield return null;
                    vector.x = go.GetComponent<RectTransform>().sizeDelta.x + speedX * Time.deltaTime;
                    go.GetComponent<RectTransform>().sizeDelta = vector;

                    needResourceAlert = (vector.x - 33) / 72 <= resourceAlertThreshold ? true : false;
                    switch (resType)
                    {
                        case ELogicResType.eStart:
                            redFuel.SetActive(needResourceAlert);
                            blueFuel.SetActive(!needResourceAlert);
                            break;
                        case ELogicResType.Health:
                            redFood.SetActive(needResourceAlert);
                            blueFood.SetActive(!needResourceAlert);
                            break;
                        case ELogicResType.Jeep:
                            redWater.SetActive(needResourceAlert);
                            blueWater.SetActive(!needResourceAlert);
                            break;
                    }
                }
            }
            
            // The final state uses the exact ratio instead of the animated width. Example: rate
            // 0.25 ≤ 0.3 → red shown.
            needResourceAlert = rate <= resourceAlertThreshold;
            switch (resType)
            {
                case ELogicResType.eStart:
                    redFuel.SetActive(needResourceAlert);
                    blueFuel.SetActive(!needResourceAlert);
                    // The blue and red bars run one coroutine each for the same type, so this
                    // block runs twice. The first run clears the flag, which keeps the sound to a
                    // single play.
                    if (needResourceAlert && isFuelFirstTimeCross)
                    {
                        isFuelFirstTimeCross = false;
                        SoundManager.PlaySFX("hud_low_resource");
                    }
                    if (!needResourceAlert)
                    {
                        isFuelFirstTimeCross = true;
                    }
                    break;
                case ELogicResType.Health:
                    redFood.SetActive(needResourceAlert);
                    blueFood.SetActive(!needResourceAlert);
                    if (needResourceAlert && isFoodFirstTimeCross)
                    {
                        isFoodFirstTimeCross = false;
                        SoundManager.PlaySFX("hud_low_resource");
                    }
                    if (!needResourceAlert)
                    {
                        isFoodFirstTimeCross = true;
                    }
                    break;
                case ELogicResType.Jeep:
                    redWater.SetActive(needResourceAlert);
                    blueWater.SetActive(!needResourceAlert);
                    if (needResourceAlert && isWaterFirstTimeCross)
                    {
                        isWaterFirstTimeCross = false;
                        SoundManager.PlaySFX("hud_low_resource");
                    }
                    if (!needResourceAlert)
                    {
                        isWaterFirstTimeCross = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds an int from decimal digits, one character at a time. Example: "120" → (1 × 10 +
        /// 2) × 10 + 0 = 120. An empty string gives 0.
        /// </summary>
        private int GetIntFromStr(string a)
        {
            int res = 0;
            for (int i = 0; i < a.Length; i++)
            {
                res = res * 10 + a[i] - '0';
            }
            return res;
        }

        /// <summary>
        /// 鏃堕棿UI鏇存柊鍑芥暟
        /// </summary>
        public void UpdateTime()
        {
            // The month is shown through a localization key built from its number, e.g. month 3 →
            // "LOC_MONTH_3".
            txt_year.text = TravelManager.Instance.TravelDate.Year.ToString();
            txt_month.text = LocalizationManager.Instance.GetText("LOC_MONTH_" +TravelManager.Instance.TravelDate.Month);
            txt_day.text = TravelManager.Instance.TravelDate.Day.ToString();
        }

        /// <summary>
        /// 鍦板尯UI鏇存柊鍑芥暟
        /// </summary>
        private void UpdateRegionName()
        {
            // Looks up the region only when the selection changes. lastSelectRegion is updated
            // even if the id is not in the region dictionary, so a missing id leaves the old name
            // shown until the selection changes again.
            int curRegionID = WorldManager.Instance.GetCurrentSelectRegion();
            if (lastSelectRegion != curRegionID)
            {
                lastSelectRegion = curRegionID;

                Region region = null;
                bool bRes = WorldManager.Instance.GetRegionDictionary().TryGetValue(curRegionID, out region);
                if (bRes)
                {
                    // The same id is used to fetch the static table row whose LocName supplies the
                    // label.
                    RegionTableStatic regionstaticData = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(curRegionID);
                    txt_regionName.text = LocalizationManager.Instance.GetText(regionstaticData.LocName);

                }
            }

        }

        /// <summary>
        /// go_obj1 is the row showing the current objective and go_obj2 is the row waiting below
        /// it. MoveObj swaps these references after each slide, so they name roles, not fixed scene
        /// objects.
        /// </summary>
        public GameObject go_obj;
        public GameObject go_obj1;
        public GameObject go_obj2;
        /// <summary>
        /// Positions of the two slots, not of the two objects: after a swap either object can be
        /// snapped back to them.
        /// </summary>
        private Vector2 obj1OriginalPos;
        private Vector2 obj2OriginalPos;
        public RectTransform objList;
        private float curTime = 0;
        /// <summary>
        /// Distance in local units that both rows rise during one slide. objTimer is the slide's
        /// length in seconds.
        /// </summary>
        private float moveHeight = 70f;
        private float objTimer = 1f;
        /// <summary>
        /// Handle of the running slide, kept so that a new objective event can cancel it before
        /// restarting.
        /// </summary>
        private Coroutine moveObjCoroutine;
        /// <summary>
        /// 妫€鏌ヤ换鍔$姸鎬
        /// </summary>
        public void CheckObjective(string oldText)
        {
            // An interrupted slide is stopped and both rows are snapped back to their slots, so
            // the text written below lands in a row at a known place.
            if (moveObjCoroutine != null)
            {
                StopCoroutine(moveObjCoroutine);
                go_obj1.transform.localPosition = obj1OriginalPos;
                go_obj2.transform.localPosition = obj2OriginalPos;
            }
            // Puts the finished objective's text in the top row with its check mark shown, and the
            // next objective in the lower row. If there is no current objective, the lower row
            // keeps its old text.
            Text oldObj = go_obj1.transform.FindChild("Text").GetComponent<Text>();
            oldObj.text = LocalizationManager.Instance.GetText(oldText);
            go_obj1.transform.FindChild("Check").gameObject.SetActive(true);
            ObjectiveBase curObj = ObjectiveManager.Instance.GetCurrentObjective();
            if(curObj == null)
            {
                return;
            }
            string text = LocalizationManager.Instance.GetText(curObj.LocObj);
            Text txt = go_obj2.transform.FindChild("Text").GetComponent<Text>();
            txt.text = text;
        }

        public void ShowObjective()
        {
            ObjectiveBase curObj = ObjectiveManager.Instance.GetCurrentObjective();
            go_obj.SetActive(true);
            Text txt = go_obj1.transform.FindChild("Text").GetComponent<Text>();
            txt.text = LocalizationManager.Instance.GetText(curObj.LocObj);
        }

        /// <summary>
        /// In the initial state the objective is only displayed, without a slide. After that, each
        /// event restarts the slide from the beginning.
        /// </summary>
        private void UpdateObjective()
        {
            ObjectiveBase curObj = ObjectiveManager.Instance.GetCurrentObjective();
            if (ObjectiveManager.Instance.IsInitialState())
            {
                go_obj.SetActive(true);
                Text txt = go_obj1.transform.FindChild("Text").GetComponent<Text>();
                txt.text = LocalizationManager.Instance.GetText(curObj.LocObj);
                return;
            }
            if (moveObjCoroutine != null)
            {
                StopCoroutine(moveObjCoroutine);
                go_obj1.transform.localPosition = obj1OriginalPos;
                go_obj2.transform.localPosition = obj2OriginalPos;
            }
            // curTime is reset here, not inside MoveObj, so it must be zeroed before each
            // StartCoroutine.
            curTime = 0;
            moveObjCoroutine = StartCoroutine(MoveObj());
        }

        /// <summary>
        /// After a 1 second pause, raises both rows by about moveHeight over objTimer seconds. It
        /// then places the rows for the next objective and swaps the go_obj1 and go_obj2
        /// references.
        /// </summary>
        IEnumerator MoveObj()
        {
            yield return new WaitForSeconds(1f);
            while(curTime <= objTimer)
            { 
                curTime += Time.deltaTime;
                yield return null;
                // Each frame adds (deltaTime / objTimer) × moveHeight, so about one second of
                // frames adds up to about 70 units.
                go_obj1.transform.localPosition = new Vector2(go_obj1.transform.localPosition.x, go_obj1.transform.localPosition.y + (Time.deltaTime / objTimer) * moveHeight);
                go_obj2.transform.localPosition = new Vector2(go_obj2.transform.localPosition.x, go_obj2.transform.localPosition.y + (Time.deltaTime / objTimer) * moveHeight);

            }
            // The row that is about to become go_obj2 gets this position only briefly: after the
            // swap, the last line moves it to obj2OriginalPos.
            go_obj1.transform.localPosition = new Vector2(obj2OriginalPos.x, obj2OriginalPos.y + 2 * moveHeight);
            go_obj2.transform.localPosition = new Vector2(obj2OriginalPos.x, obj2OriginalPos.y + moveHeight);
            // After the swap, go_obj1 is the row that was showing the new objective, now
            // moveHeight above the lower slot, and go_obj2 is the freed row, ready for the next
            // text.
            GameObject temp = go_obj1;
            go_obj1 = go_obj2;
            go_obj2 = temp;
            // The freed row loses the check mark that CheckObjective set, so it can show a fresh,
            // unfinished objective.
            go_obj2.transform.FindChild("Check").gameObject.SetActive(false);
            go_obj2.transform.localPosition = obj2OriginalPos;
        }

        private void UpdateRewardCover()
        {
            if (!showRewardCover)
            {
                return;
            }
            showRewardCover = false;
            RewardCover.SetActive(true);
        }

        /// <summary>
        /// Dims the screen with 60% black and lets the background catch raycasts, which blocks
        /// clicks on what lies behind it.
        /// </summary>
        public void HideAll()
        {
            BG.raycastTarget = true;
            BG.color = new Color(0, 0, 0, 0.6f);
        }

        /// <summary>
        /// Makes the background clear and stops it catching raycasts, so clicks pass through again.
        /// </summary>
        public void RevealAll()
        {
            BG.color = Color.clear;
            BG.raycastTarget = false;
        }

        /// <summary>
        /// 鎸夐挳绛変簨浠跺鐞嗙殑鍑芥暟锛屽叏閮ㄦ斁鍦ㄤ笅杈圭殑璁剧疆闈㈡澘鏌ョ湅
        /// </summary>
        public void OnClickSetting()
        {
            SoundManager.PlaySFX("ui_open_settings");
            UIGeneralManager.Instance.ShowPanel(UIPanelType.InGame_Settings);
        }

        public void OnClickTravel()
        {
            SoundManager.PlaySFX("ui_open_settings");
            TravelManager.Instance.OnClickTravelButton();
        }

        public void EnableExploreButton(bool bEnable)
        {
            if (bEnable)
            {
                // A null material makes the Image use the default UI material. The grey material,
                // animator and interactable flag are switched together so the button looks
                // disabled whenever it is disabled.
                ExploreButtonBG.material = null;
                ExploreButtonBG.GetComponent<Animator>().enabled = true;
                ExploreButton.interactable = true;
                ExploreButton.image.material = null;
            }
            else
            {
                ExploreButtonBG.material = MatGrey;
                ExploreButtonBG.GetComponent<Animator>().enabled = false;
                ExploreButton.interactable = false;
                ExploreButton.image.material = MatGrey;
            }

        }

        public void OnClickExplore()
        {
            SoundManager.PlaySFX("ui_open_settings");
            Singleton<ExploreManager>.Instance.StartExplore();
        }

        public void OnClickTimeBoard_Date()
        {
            SoundManager.PlaySFX("ui_general_click");
            timeSpeed.SetActive(!timeSpeed.activeSelf);
            // Each click turns the arrow 180° about world Z, so it points the opposite way each
            // time the speed panel opens or closes.
            timeArrow.Rotate(new Vector3(0, 0, 180), Space.World);
        }

        /// <summary>
        /// Each time button sets the manager's speed first, then highlights only its own image.
        /// </summary>
        public void OnClickTimePause()
        {
            SoundManager.PlaySFX("ui_general_click");
            TimeManager.Instance.TimePause();
            _UpdateTimeButtonVisualState(ETimeButtonState.PAUSE);
        }

        public void OnClickTimeNormal()
        {
            SoundManager.PlaySFX("ui_general_click");
            TimeManager.Instance.TimePlay();
            _UpdateTimeButtonVisualState(ETimeButtonState.PLAY);
        }

        public void OnClickTimeFF()
        {
            SoundManager.PlaySFX("ui_general_click");
            TimeManager.Instance.TimeAccelerate();
            _UpdateTimeButtonVisualState(ETimeButtonState.ACCELERATE);
        }

        public void OnClickBG()
        {
            CloseReward();
            // CloseReward has already run, so the timer is stopped to keep UpdateResourceLater
            // from closing the popup a second time. rewardCoroutine is set only by
            // DisplayResChangeEffect.
            StopCoroutine(rewardCoroutine);
        }

        public void OnClickInventory()
        {
            SoundManager.PlaySFX("ui_open_settings");
            UIManager.Instance.ShowPanel(UIPanelType.Inventory);
            Panel_Inventory inv        =  UIManager.Instance.GetPanel(UIPanelType.Inventory) as Panel_Inventory;
            // The inventory panel is fetched after ShowPanel, and the loot flag is passed to it.
            inv.SetLayoutDrop(isLoot);
        }

        /// <summary>
        /// 鍏抽棴璧勬簮鍙樺寲鐨勮〃鐜
        /// </summary>
        private void CloseReward()
        {
            // Refreshes the bars after the popup is hidden; this is where travel-reward amounts
            // reach the HUD. The game resumes only if no open UI needs time stopped.
            RewardCover.SetActive(false);
            ManualUpdateResource();
            //濡傛灉娌℃湁UI闇€瑕佷繚鎸佹父鎴忔殏鍋滐紝鍒欏皢娓告垙璁剧疆涓烘甯擱€熷害
            if (!UIManager.Instance.NeedStopTime())
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
            if (needRewardDisplayOverCB)
            {
                needRewardDisplayOverCB = false;
            }
        }
        /// <summary>
        /// 鍔ㄦ€佹檾鍖栨椂闂存寜閽<c>
        /// </summary>
        /// <param name="state"></param>
        private void _UpdateTimeButtonVisualState(ETimeButtonState state)
        {
            // All three images are reset to white first, so only the selected state keeps the
            // (0.2, 0.8, 1) tint.
            img_ff.color = Color.white;
            img_pause.color = Color.white;
            img_normal.color = Color.white;
            switch (state)
            {
                // 娓告垙J
                case ETimeButtonState.PLAY:
                    img_normal.color = new Color(0.2f, 0.8f, 1);
                    break;
                // 娓告垙鏆傚仠
                case ETimeButtonState.PAUSE:
                    img_pause.color = new Color(0.2f, 0.8f, 1);
                    break;
                // 娓告垙鍔ㄤ綔鍔犻€
                case ETimeButtonState.ACCELERATE:
                    img_ff.color = new Color(0.2f, 0.8f, 1);
                    break;
            }
        }
    }
}

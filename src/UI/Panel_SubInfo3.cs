/*
 * Fills a city list inside an info panel. When the parent panel is not in world view, it shows one
 * card per city of the parent's current region; otherwise it shows a grid of six regions with a
 * small plot per city. Initialize must run first: it reads the view mode from parentPanel, picks
 * the container and refills it. Card and plot clicks store the chosen city in selectedCity and
 * move a single highlight kept in preSelectedCity, which both views share. OnClickFindCity then
 * closes the parent panel and points the camera at that city.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Manager;
using Assets.Script.Localization;
using Assets.Script.Cameras;
using Assets.Script.Data;
using System;


namespace Assets.Script.UI
{
    public class Panel_SubInfo3 : MonoBehaviour
    {
        public Text cityLeftToDestroy;
        public Text cityCount;

        public GameObject cityContainer;//城市容器
        public GameObject regionContainer;
        public GameObject bottomContainer;
        /// <summary>
        /// Slot of the next unused card under cityContainer. HideCitys resets it to 0 and each Fill
        /// call advances it by one, so cards are assigned in the order the cities are enumerated.
        /// </summary>
        int firstEmptyCardIndex = 0;
        public Panel_Info parentPanel;

        /// <summary>
        /// City that OnClickFindCity points the camera at. Only card or plot clicks set it, so it
        /// keeps the last choice across refills.
        /// </summary>
        SourceNode selectedCity;
        Region currentRegion;
        /// <summary>
        /// Card or plot that currently shows its "selected A" highlight. A new selection in either
        /// view turns this one off first, so only one highlight stays on.
        /// </summary>
        GameObject preSelectedCity;

        public List<Sprite> newSourceIconImg;
        public List<Sprite> eventImg;
        public List<Sprite> followerImg;

        bool isWorld;


        bool isCanFind = true;

        void Start()
        {
        }

        void Update()
        {

        }

        public void Initialize()
        {
            // The view mode is copied from parentPanel on each call and _RealizeBackImage also
            // reads it, so it has to be set before any filling happens.
            isWorld = parentPanel.isWorld;

            if (!isWorld)
            {
                currentRegion = parentPanel.currentRegion;
                cityCount.text = currentRegion.GetAliveCityCount.ToString();
            }
            else
            {
                cityCount.text = WorldManager.Instance.GetAliveCityCount().ToString();
            }



            // Turns off the highlight left from a previous showing; the field itself is not
            // cleared and still refers to that object.
            if (preSelectedCity != null)
            {
                preSelectedCity.transform.FindChild("selected A").gameObject.SetActive(false);
            }

            if (!isWorld)
            {
                regionContainer.gameObject.SetActive(false);
                cityContainer.gameObject.SetActive(true);
                FillCities();
            }
            else
            {
                cityContainer.gameObject.SetActive(false);
                regionContainer.gameObject.SetActive(true);
                FillRegions();
            }



            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
            {
                isCanFind = false;
            }
            cityLeftToDestroy.text = LocalizationManager.Instance.GetText("LOC_Stat_UI_CityList_CityRemain");
            // All eight card slots get the same population label, whether or not a city ends up in
            // them.
            for (int i = 0; i < 8; i++)
            {
                cityContainer.transform.GetChild(i).transform.FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_UI_Population");
            }
            // Region slot i-1 takes the text for key suffix i, so slots 0 to 5 read the keys
            // ending in 1 to 6.
            for (int i = 1; i < 7; i++)
            {
                regionContainer.transform.GetChild(i - 1).transform.FindChild("CityName").GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Abbr_" + i.ToString());
            }
        }

        /// <summary>
        /// Hiding first resets firstEmptyCardIndex to 0; without that, Fill would keep writing
        /// after the cards used by the previous fill.
        /// </summary>
        void FillCities()
        {
            HideCitys();
            foreach (var a in currentRegion.sourceNodeDictionary.Values)
            {
                Fill(a);
            }
        }

        void HideCitys()
        {
            firstEmptyCardIndex = 0;
            GameObject go = null;
            for (int i = 0; i < 8; i++)
            {
                go = cityContainer.transform.GetChild(i).gameObject;
                go.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Writes one city into the next free card: its localized name in white, its action area
        /// closed, its event icons, its city icon, a red destroyed note if needed, and one
        /// population pip per started 100 health points.
        /// </summary>
        void Fill(SourceNode city)
        {
            Button currentButton = cityContainer.transform.GetChild(firstEmptyCardIndex).GetComponent<Button>();
            currentButton.transform.FindChild("CityName").GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_City_" + city.m_sourceId);
            currentButton.transform.FindChild("CityName").GetComponent<Text>().color = Color.white;
            currentButton.transform.FindChild("BottomContainer").gameObject.SetActive(false);

            FillEvents(currentButton, city);
            _RealizeBackImage(city, currentButton.gameObject);

            if (city.GetIsDestroyed())
            {
                currentButton.transform.FindChild("CityName").GetComponent<Text>().color = Color.red;
                var des = currentButton.transform.FindChild("DestroyedBy").GetComponent<Text>();
                // The disaster key is built from the numeric value of FinalDisasterType, converted
                // to short.
                des.text = string.Format(LocalizationManager.Instance.GetText("LOC_Stat_UI_CityList_DestroyBy"), LocalizationManager.Instance.GetText("LOC_Disaster_" + Convert.ToInt16(city.FinalDisasterType).ToString()));
                des.color = Color.red;
                des.gameObject.SetActive(true);
            }
            else
            {
                currentButton.transform.FindChild("DestroyedBy").gameObject.SetActive(false);
            }

            var popularity = currentButton.gameObject.transform.FindChild("Population_normal");
            var unpopularity = currentButton.gameObject.transform.FindChild("Population_destroyed");
            GameObject sp0 = null, sp1 = null;
            var g_pop = popularity.gameObject;
            var g_unpop = unpopularity.gameObject;
            // Pips are counted by rounding health up to the next hundred. For example, health 250
            // with initial health 700 gives fillNum 3 and initFillNum 7, so slots 0 to 2 show the
            // normal pip, slots 3 to 6 the destroyed pip, and slots 7 to 15 are hidden.
            var fillNum = (int)(Mathf.CeilToInt(city.CityHealthPoint / 100f));
            var initFillNum = (int)(Mathf.CeilToInt(city.CityInitHealthPoint / 100f));

            for (int i = 0; i < 16; i++)
            {
                sp0 = g_pop.transform.GetChild(i).gameObject;
                sp1 = g_unpop.transform.GetChild(i).gameObject;

                if (i >= initFillNum)
                {
                    sp0.gameObject.SetActive(false);
                    sp1.gameObject.SetActive(false);
                }
                else if (fillNum > i)
                {
                    sp0.gameObject.SetActive(true);
                    sp1.gameObject.SetActive(false);
                }
                else
                {
                    sp1.gameObject.SetActive(true);
                    sp0.gameObject.SetActive(false);
                }
            }


            currentButton.gameObject.SetActive(true);
            firstEmptyCardIndex++;
        }

        /// <summary>
        /// All five event slots are hidden first so icons from the city last drawn on this card do
        /// not remain, and destroyed cities keep them hidden. Each event's numeric value picks its
        /// sprite from eventImg, and icons fill the slots from 0 in list order.
        /// </summary>
        void FillEvents(Button currentButton, SourceNode city)
        {
            var eventBar = currentButton.transform.FindChild("EventContainer").gameObject;
            for (int i = 0; i < 5; i++)
            {
                eventBar.transform.GetChild(i).gameObject.SetActive(false);
            }
            if (city.GetIsDestroyed())
            {
                return;
            }

            var index = 0;
            foreach (var item in city.CityEventTypeList)
            {
                Image img = eventBar.transform.GetChild(index++).GetComponent<Image>();
                img.gameObject.SetActive(true);

                img.sprite = eventImg[Convert.ToInt16(item)];
            }
        }

        /// <summary>
        /// Shows all six region slots, taking regions 1 to 6 from WorldManager for slots 0 to 5.
        /// City plots are read from child index cityIndex+4 of each slot, in the order the region's
        /// dictionary yields its cities.
        /// </summary>
        void FillRegions()
        {
            HideRegions();
            // Expected city count for each region slot. It decides how many of the eight plots
            // stay visible and, when the destroyed count reaches it, turns the region name red.
            int[] totalCityVecor = new int[6] { 5, 5, 8, 5, 7, 3 };
            //遍历地图信息
            for (int index = 0; index < 6; index++)
            {
                int currentDestoryedCityCount = 0;
                var currentRegion = WorldManager.Instance.GetRegionDictionary()[index + 1];

                GameObject currentContainer = regionContainer.transform.GetChild(index).gameObject;
                currentContainer.gameObject.SetActive(true);
                currentContainer.transform.FindChild("CityName").GetComponent<Text>().color = Color.white;
                currentContainer.transform.FindChild("Text_selected").GetComponent<Text>().gameObject.SetActive(false);
                currentContainer.transform.FindChild("BottomContainer").gameObject.SetActive(false);

                //处理区域内部各个城市
                int cityIndex = 0;
                foreach (var value in currentRegion.sourceNodeDictionary.Values)
                {
                    Button plot = currentContainer.transform.GetChild(cityIndex + 4).GetComponent<Button>();
                    plot.gameObject.SetActive(true);
                    currentDestoryedCityCount += DealWithCities(value, plot) ? 1 : 0;
                    cityIndex++;
                }

                //隐藏存在个数不足的city格子
                cityIndex = 0;
                // Plots at or past the table count are hidden. For slot 5, with a count of 3,
                // plots 3 to 7 are hidden.
                for (; cityIndex < 8; cityIndex++)
                {
                    if (cityIndex >= totalCityVecor[index])
                    {
                        GameObject current = currentContainer.transform.GetChild(cityIndex + 4).gameObject;
                        current.gameObject.SetActive(false);
                    }
                }

                // The name turns red only when the destroyed count equals the table count exactly,
                // for example all 5 cities in slot 0.
                if (currentDestoryedCityCount == totalCityVecor[index])
                {
                    Text current = currentContainer.transform.FindChild("CityName").GetComponent<Text>();
                    current.color = Color.red;
                }
            }
        }

        void HideRegions()
        {
            GameObject go = null;
            for (int i = 0; i < 6; i++)
            {
                go = regionContainer.transform.GetChild(i).gameObject;
                go.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Draws the plot's icon and wires its click to OnClickLittleCity with the plot captured in
        /// the closure. It then reports whether the city is destroyed so FillRegions can count
        /// losses.
        /// </summary>
        private bool DealWithCities(SourceNode city, Button plot)
        {
            _RealizeBackImage(city, plot.gameObject);
            // Runtime listeners are cleared before one is added, so each refill leaves a single
            // handler on the plot.
            plot.onClick.RemoveAllListeners();
            plot.onClick.AddListener(delegate ()
            {
                OnClickLittleCity(plot.gameObject);
            });
            if (city.GetIsDestroyed())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the city's source id is in WorldManager's lab list; _RealizeBackImage makes
        /// the same check inline.
        /// </summary>
        private bool HasLab(SourceNode city)
        {
            if (WorldManager.Instance.PM_GetLeoLabList().Contains(city.m_sourceId))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sets a card's or plot's icon and backing by a tier based on initial health: up to
        /// CityState1 is tier 0, up to CityState2 is tier 1, above that is tier 2. A living city
        /// uses icon newSourceIconImg[tier*3] (0, 3 or 6) and backing [10+tier], with the icon
        /// filled in proportion to its health. A destroyed city uses sprite 9 for both, fully
        /// filled. The lab marker is fetched and toggled only in world view.
        /// </summary>
        private void _RealizeBackImage(SourceNode source, GameObject city)
        {
            Image labImg = null;
            Image back = city.transform.FindChild("iconBack").GetComponent<Image>();
            Image fill = city.transform.FindChild("icon").GetComponent<Image>();
            if (isWorld)
            {
                labImg = city.transform.FindChild("City_lab").GetComponent<Image>();
            }



            var base_add = 0;
            float minFill = 0, maxFill = 0;
            if (source.CityInitHealthPoint <= WorldManager.Instance.CityState1)
            {
                base_add = 0;
                minFill = 0.44f; maxFill = 0.97f;
            }
            else if (source.CityInitHealthPoint <= WorldManager.Instance.CityState2)
            {
                base_add = 1;
                minFill = 0.38f; maxFill = 0.98f;
            }
            else
            {
                base_add = 2;
                minFill = 0.35f; maxFill = 0.98f;
            }

            if (!source.GetIsDestroyed())
            {
                if (isWorld)
                {
                    labImg.gameObject.SetActive(false);
                }
                var icon = newSourceIconImg[0 + base_add * 3];
                fill.sprite = icon;
                back.sprite = newSourceIconImg[10 + base_add];

                fill.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
                back.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
                //Fill rules
                var fillValue = Mathf.Round((float)source.CityHealthPoint / source.CityInitHealthPoint * 100) * 0.01f;
                fillValue = Mathf.Round((float)((minFill + ((maxFill - minFill) * fillValue)) * 100)) / 100f;
                if (fillValue != fill.fillAmount)
                {
                    fill.fillAmount = fillValue;
                }

                if (isWorld)
                {
                    if (WorldManager.Instance.PM_GetLeoLabList().Contains(source.m_sourceId))
                    {
                        labImg.gameObject.SetActive(true);
                    }
                    else
                    {
                        labImg.gameObject.SetActive(false);
                    }
                }

            }
            else if (source.GetIsDestroyed())
            {
                var icon = newSourceIconImg[9];
                fill.sprite = icon;
                back.sprite = icon;
                fill.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
                back.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
                if (fill.fillAmount != 1f)
                {
                    fill.fillAmount = 1f;
                }

                if (isWorld)
                {
                    labImg.gameObject.SetActive(false);
                }
            }

            // Both images are scaled to 70% after their size is set from the sprite rect; this
            // applies to living and destroyed cities alike.
            fill.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            back.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }

        /// <summary>
        /// The index is the card slot. Walking the keys in enumeration order finds the city that
        /// Fill put in that slot, as long as the dictionary yields keys in the same order as the
        /// values FillCities walked. An index past the city count leaves selectedCity unchanged.
        /// </summary>
        public void OnClickCityCard(int index)
        {
            SoundManager.PlaySFX("ui_general_click");


            int m = 0;
            foreach (var sourceId in currentRegion.sourceNodeDictionary.Keys)
            {
                if (m == index)
                {
                    selectedCity = currentRegion.sourceNodeDictionary[sourceId];
                }
                m++;
            }

            if (preSelectedCity != null)
            {
                preSelectedCity.transform.FindChild("selected A").gameObject.SetActive(false);
            }

            var currentContainer = cityContainer.transform.GetChild(index).gameObject;
            currentContainer.transform.FindChild("selected A").gameObject.SetActive(true);
            preSelectedCity = currentContainer;

            // All eight cards close their action area, so only the clicked card's area opens, and
            // only while the game has not ended.
            for (int i = 0; i < 8; i++)
            {
                var card = cityContainer.transform.GetChild(i).gameObject;
                card.transform.FindChild("BottomContainer").gameObject.SetActive(false);
            }

            if (TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END)
            {
                currentContainer.transform.FindChild("BottomContainer").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Identifies the clicked plot by name. The region comes from the digit 1 to 6 in the
        /// parent slot's name. The city comes from the digit 1 to 8 in the plot's name, which picks
        /// the city at that 1-based position in the region's key order; for example, a plot whose
        /// name contains 3 selects the region's third city.
        /// </summary>
        void OnClickLittleCity(GameObject btnObj)
        {
            SoundManager.PlaySFX("ui_general_click");

            Region selectedRegion = null;
            if (preSelectedCity != null)
            {
                preSelectedCity.transform.FindChild("selected A").gameObject.SetActive(false);
            }
            btnObj.transform.FindChild("selected A").gameObject.SetActive(true);
            preSelectedCity = btnObj;

            GameObject current = null;
            // Besides finding the region, this loop hides the selected-city label and action area
            // of all six region slots, so afterwards only the clicked region shows them.
            for (int i = 1; i < 7; i++)
            {
                if (btnObj.transform.parent.name.Contains(i.ToString()))
                {
                    selectedRegion = WorldManager.Instance.GetRegionDictionary()[i];
                }
                current = regionContainer.transform.GetChild(i - 1).gameObject;
                current.transform.FindChild("Text_selected").gameObject.SetActive(false);
                current.transform.FindChild("BottomContainer").gameObject.SetActive(false);
            }


            for (int i = 1; i < 9; i++)
            {
                if (btnObj.name.Contains(i.ToString()))
                {
                    var m_index = 0;
                    foreach (var item in selectedRegion.sourceNodeDictionary.Keys)
                    {
                        m_index++;
                        if (m_index == i)
                        {
                            selectedCity = selectedRegion.sourceNodeDictionary[item];
                            var text_selected = btnObj.transform.parent.FindChild("Text_selected").GetComponent<Text>();
                            text_selected.text = LocalizationManager.Instance.GetText("LOC_City_" + selectedCity.m_sourceId.ToString());
                            text_selected.gameObject.SetActive(true);
                            break;
                        }
                    }
                    break;
                }
            }

            // The action area opened is the one on the clicked plot's parent region slot, and only
            // while the game has not ended.
            var app = btnObj.transform.parent.transform.FindChild("BottomContainer").gameObject;

            if (TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END)
            {
                app.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Does nothing after the game ends. isFindCity is true only while OnClickClose runs and is
        /// reset before the camera moves to selectedCity at CameraControl's MinSize. A card or plot
        /// click must have set selectedCity beforehand.
        /// </summary>
        public void OnClickFindCity()
        {
            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
            {
                return;
            }
            SoundManager.PlaySFX("ui_general_click");
            parentPanel.isFindCity = true;
            parentPanel.OnClickClose();
            parentPanel.isFindCity = false;
            CameraControl.Instance.SetCameraLookAt(selectedCity.transform.position, CameraControl.Instance.MinSize);
        }
    }
}

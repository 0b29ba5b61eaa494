/*
 * Previews where a disaster would spread from the earth block under the pointer and highlights
 * that spread on the map. Each frame, Update casts a ray through the earth camera. When the block
 * that is hit changes, SetLookAtBlock clears the old preview and runs a breadth-first spread from
 * the new block. AddSpreadBlock records each reached block by spread step, precasts damage on any
 * city icon it reaches and adds to a temperature value that the HUD reads every frame. A coroutine
 * then pulses shader alpha ranges step by step, and ResetAll undoes all of this. Start overrides a
 * world colour level and hides money-pack renderers, and DestroyManual restores both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Data;
using Assets.Script.UI;
using Assets.Script.Skill;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;

using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;

public class DisasterPrecastEffect : MonoBehaviour
{
    /// <summary>
    /// Read by SelectBlock as the viewport point for the highlight ray; nothing in this class
    /// writes it.
    /// </summary>
    public static Vector3 s_ray_viewPos;
    public static Vector3 s_ray_direction;

    /// <summary>
    /// Overwritten in Start by a scene lookup, so any value assigned in the inspector is replaced.
    /// </summary>
    public Camera m_EarthCamera;

    private Ray m_HighLightRay;  // play hovering animation on block under mouse.
    /// <summary>
    /// Non-null only while a preview is built; SetLookAtBlock compares against it to skip repeated
    /// work for the same block.
    /// </summary>
    private Block m_CurrentLookBlock;  // play hovering animation on block under mouse.
    /// <summary>
    /// Every block recorded by AddSpreadBlock; membership stops a block from being recorded or
    /// expanded twice.
    /// </summary>
    private HashSet<Block> m_AllSpreadBlocks;
    /// <summary>
    /// The coroutine pulses these sets one after another, in the dictionary's enumeration order.
    /// </summary>
    private Dictionary<int/*spreadStep*/, HashSet<Block>> m_BlockOrganizedBySpread;

    /// <summary>
    /// Icons given a PrecastDamage call; ResetAll calls ExitPrecastDamage on each and then empties
    /// the list.
    /// </summary>
    private List<SourceIcon> m_AttackedSourceIcons;

    /// <summary>
    /// Running sum of IncreaseCarbon divided by MaxCarbonAmount, once for each recorded block; it
    /// is reset to zero by ResetAll.
    /// </summary>
    private float m_fDisasterTemperature = 0; // disaster temperature

    /// <summary>
    /// Original color_landcape_level3, kept because Start overwrites it; it serves as the top alpha
    /// for the looked-at block and is written back in DestroyManual.
    /// </summary>
    private float cache_color_landcape_max;
    private Coroutine m_SpreadAnimationCoroutine;

    /// <summary>
    /// Queue entry for the spread search: isNeighbour lets the entry expand to adjacent blocks and
    /// isCityLink lets it expand to linked cities. The start block has both flags, neighbour
    /// entries have only isNeighbour and city-link entries have only isCityLink.
    /// </summary>
    public struct BlockSpread
    {
        public BlockSpread(Block block, int spread, bool isNeighbour, bool isCityLink)
        {
            this.block = block;
            this.spread = spread;
            this.isNeighbour = isNeighbour;
            this.isCityLink = isCityLink;
        }
        public Block block;
        public int spread;
        public bool isNeighbour;
        public bool isCityLink;
    }

    // Use this for initialization
    void Start()
    {
        cache_color_landcape_max = WorldManager.Instance.color_landcape_level3;
        // While the precast is active, anything that reads level3 gets the level1 value.
        WorldManager.Instance.color_landcape_level3 = WorldManager.Instance.color_landcape_level1;

        DisasterManager.Instance.HighlightKeyBlock(true);
        // GetComponent on a null result from Find throws, so this object path must exist in the
        // scene.
        m_EarthCamera = GameObject.Find("CameraObject/CameraContainer/EarthCamera").GetComponent<Camera>();
        m_BlockOrganizedBySpread = new Dictionary<int, HashSet<Block>>();
        m_AllSpreadBlocks = new HashSet<Block>();
        m_AttackedSourceIcons = new List<SourceIcon>();
        m_BlockOrganizedBySpread = new Dictionary<int, HashSet<Block>>();

        // The HUD opens with a temperature of 0, because nothing has been added yet.
        Panel_InGameHUD panelHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
        panelHUD.OnDisasterPrecastOpen(m_fDisasterTemperature);

        // Hides the money-pack visuals while the preview runs; DestroyManual turns them back on.
        foreach (Region r in WorldManager.Instance.GetRegionDictionary().Values)
        {
            if (null != r.moneyPackVFX)
            {
                r.moneyPackVFX.DisableMeshRenderer();
            }
            if (null != r.moneyPackRing)
            {
                r.moneyPackRing.DisableMeshRenderer();
            }
        }
    }

    private void ResetAll()
    {
        // The coroutine is stopped first, so that it cannot resume after the reset and apply
        // level2 alpha to blocks that have just been restored.
        if (null != m_SpreadAnimationCoroutine)
        {
            StopCoroutine(m_SpreadAnimationCoroutine);
            m_SpreadAnimationCoroutine = null;
        }

        if (null != m_CurrentLookBlock)
        {
            BlockIndicator blockIndicator = m_CurrentLookBlock.LandscapeIconObj.GetComponent<BlockIndicator>();
            blockIndicator.HideDisasterIcon();
        }

        // Fixing the range at level1 to level1 ends the pulse on every highlighted block.
        foreach (Block b in m_AllSpreadBlocks)
        {
            b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, WorldManager.Instance.color_landcape_level1);
        }

        m_AllSpreadBlocks.Clear();
        m_CurrentLookBlock = null;
        m_BlockOrganizedBySpread.Clear();

        foreach (SourceIcon s in m_AttackedSourceIcons)
        {
            s.ExitPrecastDamage();
        }

        m_AttackedSourceIcons.Clear();
        m_fDisasterTemperature = 0;
    }

    // the function will record the spread step of block
    private void AddSpreadBlock(Block block, int nSpread, int nDisasterType, int nDisaterLifeTimeAttenuation = 0)
    {
        // The first call for a block wins: its step, damage and temperature are counted only once.
        // A block reached at step 1 and later as a famine source stays at step 1.
        if (m_AllSpreadBlocks.Contains(block))
        {
            return;
        }

        m_AllSpreadBlocks.Add(block);

        if (!m_BlockOrganizedBySpread.ContainsKey(nSpread))
        {
            m_BlockOrganizedBySpread.Add(nSpread, new HashSet<Block>());
        }
        m_BlockOrganizedBySpread[nSpread].Add(block);

        // check block have city or not
        int nCityId = block.GetCityIdOnBlock();
        if (nCityId > 0)
        {
            Panel_SourceBillboard panel = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            SourceNode sn = WorldManager.Instance.GetSourceNode(nCityId);
            SourceIcon si = panel.GetSourceIcon(sn.m_sourceId);
            if (null != si)
            {
                // Damage is damage per unit times the remaining lifetime. With a lifetime of 5 and
                // an attenuation of 2, a damage of 10 becomes 10 × 3 = 30 before GetRealDamage
                // adjusts it.
                int nTravelTime = DisasterManager.Instance.GetDisasterLifeTime((EDisasterType)nDisasterType, (int)WorldManager.Instance.CurrentGamePhase);
                nTravelTime -= nDisaterLifeTimeAttenuation;
                int nDamageFromShip = DisasterManager.Instance.GetDisasterDamage((EDisasterType)nDisasterType, block) * nTravelTime;
                int nRealDamage = (int)sn.GetRealDamage(nDamageFromShip, (EDisasterType)nDisasterType);

                si.PrecastDamage(nRealDamage);

                m_AttackedSourceIcons.Add(si);
            }
        }

        // Uses the first row that matches the disaster type, a positive IncreaseCarbon and the
        // current game phase; if no row matches, the temperature is unchanged.
        var list_disaster = Singleton<StaticDataManager>.Instance.Filter<DisasterTableStatic>(o => o.DisasterId == nDisasterType && o.IncreaseCarbon > 0 && o.DisasterStage == (int)WorldManager.Instance.CurrentGamePhase);
        if (null != list_disaster && list_disaster.Count > 0)
        {
            GlobalTableStatic globalTable = Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);
            m_fDisasterTemperature += list_disaster[0].IncreaseCarbon / globalTable.MaxCarbonAmount;
        }
    }

    private void SetLookAtBlock(Block block)
    {
        // Returns at once while the pointer stays on the same block, so calling this every frame
        // costs nothing.
        if (block == m_CurrentLookBlock)
        {
            return;
        }

        // The reset happens before the checks below, so moving onto a null or ineligible block
        // clears the preview and leaves nothing selected.
        if (null != m_CurrentLookBlock)
        {
            ResetAll();
        }

        if (null == block || !DisasterManager.Instance.ShouldBlockHighlightForDisaster(block.blockId))
        {
            return;
        }

        ////////////////////////////////////////////////////////////////////////
        // PrecastPhase Start //////////////////////////////////////////////////////
        ///////////////////////
        string strBlockType = DisasterManager.Instance.TranslateStrToCamel(block.GetBlockLandscapeType().ToString());
        // Row 6 is read through reflection: the property named after the camel-cased landscape
        // type gives the disaster id for this block, and 0 means no preview.
        DisasterSequenceStatic sequenceStaticTable = Singleton<StaticDataManager>.Instance.Get<DisasterSequenceStatic>(6);
        int nDisater = (int)sequenceStaticTable.GetType().GetProperty(strBlockType).GetValue(sequenceStaticTable, null);
        if (nDisater == 0)
        {
            return;
        }
        // The disaster id also selects its own sequence row, whose per-landscape properties decide
        // below whether the spread may enter each landscape type.
        DisasterSequenceStatic disasterSequenceStatic = Singleton<StaticDataManager>.Instance.Get<DisasterSequenceStatic>(nDisater);
        if (disasterSequenceStatic == null)
        {
            return;
        }
        //////////////////////////////////////////////////////////////////////////

        m_CurrentLookBlock = block;

        Sprite spriteDisasterBgHintVFX = DisasterManager.Instance.DisasterVFXBgPrefabDictionary[(EDisasterType)nDisater].hintIcon;
        m_CurrentLookBlock.LandscapeIconObj.GetComponent<BlockIndicator>().ShowDisasterIcon(spriteDisasterBgHintVFX);


        // Only the start id is ever added here, and it is removed when it is dequeued. Repeated
        // entries are instead dropped at dequeue through m_AllSpreadBlocks.
        HashSet<int> blockIdCheckList = new HashSet<int>();
        Queue<BlockSpread> queueSpreadBlock = new Queue<BlockSpread>();
        blockIdCheckList.Add(m_CurrentLookBlock.blockId);
        queueSpreadBlock.Enqueue(new BlockSpread(m_CurrentLookBlock, 0, true, true));
        // A FIFO queue with +1 steps dequeues entries in non-decreasing step order, so a block is
        // first recorded at its smallest step.
        while (queueSpreadBlock.Count != 0)
        {
            BlockSpread spreadBlock = queueSpreadBlock.Dequeue();
            Block b = spreadBlock.block;
            int nSpread = spreadBlock.spread;
            blockIdCheckList.Remove(b.blockId);

            // This also skips blocks already recorded as famine sources or track targets, so those
            // blocks never expand further.
            if (m_AllSpreadBlocks.Contains(b))
            {
                continue;
            }

            if (!DisasterManager.Instance.ShouldBlockHighlightForDisaster(b.blockId))
            {
                continue;
            }

            // The start block skips the landscape and range checks and only has to pass the
            // highlight check.
            if (b != m_CurrentLookBlock)
            {
                ELandscapeType landscapetype = b.GetBlockLandscapeType();
                if (landscapetype == ELandscapeType.NONE)
                {
                    continue;
                }
                strBlockType = DisasterManager.Instance.TranslateStrToCamel(landscapetype.ToString());
                int nSpreadDisaster = (int)disasterSequenceStatic.GetType().GetProperty(strBlockType).GetValue(disasterSequenceStatic, null);
                if (nSpreadDisaster <= 0)
                {
                    continue;
                }

                // Example: with a range of 2, blocks at steps 0, 1 and 2 are kept, while blocks at
                // step 3 are rejected and do not expand.
                int disasterRange = DisasterManager.Instance.GetDisasterSpreadRange((EDisasterType)disasterSequenceStatic.Id);
                if (disasterRange < nSpread)
                {
                    continue;
                }
            }

            AddSpreadBlock(b, nSpread, nDisater, 0);

            // A crop block's famine source is recorded at the next step under disaster type 3. It
            // is added directly and not queued, so it spreads no further.
            if (b.GetBlockLandscapeType() == ELandscapeType.CROPS)
            {
                BlockListStatic cropStatic = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(b.blockId);

                if (null != cropStatic && cropStatic.FamineSource > 0)
                {
                    Block sourceBlock = null;
                    if (WorldManager.Instance.GetBlockDictionary().TryGetValue(cropStatic.FamineSource, out sourceBlock))
                    {
                        AddSpreadBlock(sourceBlock, nSpread + 1, 3, 0);
                    }
                }
            }
            // For disaster 1 on a sea block, each track's first target block is recorded. Passing
            // TravelTime as the attenuation shortens the damage window of that target.
            if (b.GetBlockLandscapeType() == ELandscapeType.SEA && nDisater == 1)
            {
                Dictionary<int, DisasterTrackInfo> track_blocks = DisasterManager.Instance.GetDisasterTrackDictionary();
                if (track_blocks.ContainsKey(b.blockId))
                {
                    DisasterTrackInfo track_info = track_blocks[b.blockId];
                    foreach (var track in track_info.trackBlockIds)
                    {
                        int trackBlockId = track.Value[0][0];
                        Block trackBlock = null;
                        if (WorldManager.Instance.GetBlockDictionary().TryGetValue(trackBlockId, out trackBlock))
                        {
                            AddSpreadBlock(trackBlock, nSpread + 1, 1, track_info.TravelTime);
                        }
                    }
                }
            }

            // Follows table links from this block's city to other cities, one step further on.
            if (spreadBlock.isCityLink)
            {
                int nCityId = b.GetCityIdOnBlock();
                if (nCityId > 0)
                {
                    List<CityLinkTableStatic> cityLinkTables = Singleton<StaticDataManager>.GetInstance().Filter<CityLinkTableStatic>(obj => { return obj.CityId == nCityId; });
                    for (int i = 0; i < cityLinkTables.Count; ++i)
                    {
                        SourceNode sn_city = WorldManager.Instance.GetSourceNode(cityLinkTables[i].LinkCityId);

                        if (null == sn_city)
                        {
                            continue;
                        }

                        if (blockIdCheckList.Contains(sn_city.BelongBlock))
                        {
                            continue;
                        }

                        // This is the Dictionary indexer, so a BelongBlock missing from the block
                        // dictionary throws KeyNotFoundException.
                        Block city_block = WorldManager.Instance.GetBlockDictionary()[sn_city.BelongBlock];
                        // City-link entries follow only further city links, not neighbours.
                        queueSpreadBlock.Enqueue(new BlockSpread(city_block, nSpread + 1, false, true));
                    }
                }
            }

            if (spreadBlock.isNeighbour)
            {
                List<int> neighbors = b.GetNeighbourBlockIdList();
                for (int i = 0; i < neighbors.Count; ++i)
                {
                    if (blockIdCheckList.Contains(neighbors[i]))
                    {
                        continue;
                    }

                    Block neighborBlock = WorldManager.Instance.GetBlockDictionary()[neighbors[i]];
                    // Neighbour entries do not follow city links, so a city reached as a neighbour
                    // does not spread along its links.
                    queueSpreadBlock.Enqueue(new BlockSpread(neighborBlock, nSpread + 1, true, false));
                }
            }
        }
        
        // spread animation
        m_SpreadAnimationCoroutine = StartCoroutine(SpreadAnimate_Coroutine());
    }

    /// <summary>
    /// When the ray misses, the current preview stays. When it hits a collider without a Block, the
    /// block is null and the preview is cleared.
    /// </summary>
    private void SelectBlock()
    {
        m_HighLightRay = m_EarthCamera.ViewportPointToRay(s_ray_viewPos);

        RaycastHit rayHit;

        if (!Physics.Raycast(m_HighLightRay, out rayHit))
        {
            return;
        }

        Block block = rayHit.collider.GetComponent<Block>();
        SetLookAtBlock(block);
    }

    /// <summary>
    /// The HUD receives the temperature every frame, so a value changed by SetLookAtBlock shows
    /// right away.
    /// </summary>
    void Update()
    {
        SelectBlock();
        
        Panel_InGameHUD panelHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
        panelHUD.OnDisasterPrecastOpen(m_fDisasterTemperature);
        panelHUD.OnUpdateDisasterPrecastTemperatureBar();
    }

    /// <summary>
    /// Loops until stopped. Each step set is first raised to a pulsing range and then, after
    /// blendTime, held at level2, or at the cached maximum for the looked-at block. After
    /// spread_speed, all blocks pulse once from half time, return to level1 and wait again.
    /// Example: with 3 steps, blendTime 0.5 and spread_speed 1, one cycle takes 3 × 0.5 + 1 + 0.5 +
    /// 1 = 4 seconds.
    /// </summary>
    IEnumerator SpreadAnimate_Coroutine()
    {
        while (true)
        {
            foreach (var bossb in m_BlockOrganizedBySpread)
            {
                HashSet<Block> blocks = bossb.Value;
                foreach (Block b in blocks)
                {
                    if (b == m_CurrentLookBlock)
                    {
                        b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, cache_color_landcape_max);
                    }
                    else
                    {
                        b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, WorldManager.Instance.color_landcape_level2);
                    }
                    b.ResetShaderShinningStartTime();
                }

                yield return new WaitForSeconds(WorldManager.Instance.color_landcape_blendTime);

                foreach (Block b in blocks)
                {
                    if (b == m_CurrentLookBlock)
                    {
                        b.SetShaderAlphaMinAndMax(cache_color_landcape_max, cache_color_landcape_max);
                    }
                    else
                    {
                        b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level2, WorldManager.Instance.color_landcape_level2);
                    }
                    b.ResetShaderShinningStartTime();
                }
            }

            yield return new WaitForSeconds(WorldManager.Instance.color_landcape_spread_speed);

            foreach (Block b in m_AllSpreadBlocks)
            {
                if (b == m_CurrentLookBlock)
                {
                    b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, cache_color_landcape_max);
                }
                else
                {
                    b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, WorldManager.Instance.color_landcape_level2);
                }
                // Starting the shimmer timer at half time makes this pulse begin partway through
                // its cycle.
                b.SetShaderShinningStartTimeToHalf();
            }

            yield return new WaitForSeconds(WorldManager.Instance.color_landcape_blendTime);

            foreach (Block b in m_AllSpreadBlocks)
            {
                b.SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, WorldManager.Instance.color_landcape_level1);
                b.ResetShaderShinningStartTime();
            }

            yield return new WaitForSeconds(WorldManager.Instance.color_landcape_spread_speed);
        }
    }

    /// <summary>
    /// Undoes Start and any active preview. It does not remove this component or its game object.
    /// </summary>
    public void DestroyManual()
    {
        ResetAll();
        
        // This runs after ResetAll, so the original level3 is back in place before the HUD and key
        // blocks are restored.
        WorldManager.Instance.color_landcape_level3 = cache_color_landcape_max;
        
        DisasterManager.Instance.HighlightKeyBlock(false);
        Panel_InGameHUD panelHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
        panelHUD.OnDisasterPrecastClose();

        foreach (Region r in WorldManager.Instance.GetRegionDictionary().Values)
        {
            if (null != r.moneyPackVFX)
            {
                r.moneyPackVFX.EnableMeshRenderer();
            }
            if (null != r.moneyPackRing)
            {
                r.moneyPackRing.EnableMeshRenderer();
            }
        }
    }
}

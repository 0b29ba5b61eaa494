using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.Skill.DisasterFactory;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Runs the disasters of a scenario: makes each through the factory of its type, ticks the
    /// live ones once per period, removes them at the end of their life, and answers the disaster
    /// figures of the tables (lifetime, damage, spread) for the current phase. It also holds the
    /// storm tracks over the sea, the disaster tokens and the war (human conflict) rules.
    /// </summary>
    public class DisasterManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// What the precast preview shows on a block for a disaster type.
        /// </summary>
        public class DisasterVFXBg
        {
            public Sprite hintIcon;
        }

        private static DisasterManager _instance;

        public static DisasterManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Seconds a block's disaster highlight takes to fade in or out.
        /// </summary>
        public float highlightFadeSpeed = 0.5f;
        /// <summary>
        /// Dark-force points that inciting a war costs.
        /// </summary>
        public int warTriggerCost = 100;
        /// <summary>
        /// A city can be driven to war once its health is at or below this share of its starting
        /// health.
        /// </summary>
        public float warHealthRate = 0.5f;
        public int WildFireTotalCount;
        public int ManualTriggerRiotCount;
        public List<DisasterBase> activeDisasterList = new List<DisasterBase>();
        public Dictionary<EDisasterType, DisasterVFXBg> DisasterVFXBgPrefabDictionary = new Dictionary<EDisasterType, DisasterVFXBg>();
        public DisasterPointManager disasterPointManager;
        /// <summary>
        /// The period until which the HUD's disaster button is off after a cast.
        /// </summary>
        public float castCooldownEndTime;

        private Transform _disasterRoot;
        private Dictionary<EDisasterType, AbstractDisasterFactory> _factoryDictionary;
        /// <summary>
        /// Sea block id to the tracks a storm raised there can follow.
        /// </summary>
        private Dictionary<int, DisasterTrackInfo> _trackDictionary;
        private int _lastUniqueId;

        /// <summary>
        /// Parent of the disasters on the globe. It hangs under the object pool, which outlives
        /// the scene, so pooled disasters are not destroyed with it.
        /// </summary>
        public Transform DisasterRoot
        {
            get { return _disasterRoot; }
        }

        private void Awake()
        {
            if (_instance)
            {
                Destroy(this);
            }
            else
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Leaving the scene puts the live disasters out of sight, free for the pool to hand out
        /// again.
        /// </summary>
        private void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }
            foreach (DisasterBase disaster in activeDisasterList)
            {
                if (disaster != null)
                {
                    disaster.gameObject.SetActive(false);
                }
            }
            _instance = null;
        }

        /// <summary>
        /// Needs the world built (blocks and StartPoint_ markers), the pool and the event hub.
        /// </summary>
        public void Initialize()
        {
            Transform pool = SimpleObjectPool.Instance.transform;
            _disasterRoot = pool.Find("DisasterRoot");
            if (_disasterRoot == null)
            {
                _disasterRoot = new GameObject("DisasterRoot").transform;
                _disasterRoot.SetParent(pool);
            }

            _factoryDictionary = new Dictionary<EDisasterType, AbstractDisasterFactory>()
            {
                { EDisasterType.HURRICANE, new DisasterFactoryHurricane() },
                { EDisasterType.DEBRISFLOW, new DisasterFactoryDebrisFlow() },
                { EDisasterType.FAMINE, new DisasterFactoryFamine() },
                { EDisasterType.DROUGHT, new DisasterFactoryDrought() },
                { EDisasterType.EXTREMEHOT, new DisasterFactoryExtremeHot() },
                { EDisasterType.HOTAIR, new DisasterFactoryHotAir() },
                { EDisasterType.FLOOD, new DisasterFactoryFlood() },
                { EDisasterType.PESTILENCE, new DisasterFactoryPestilence() },
                { EDisasterType.RIOT, new DisasterFactoryRiot() },
                { EDisasterType.SANDSTORM, new DisasterFactorySandstorm() },
                { EDisasterType.SEALEVELRISING, new DisasterFactoryIcemelt() },
                { EDisasterType.TSUNAMI, new DisasterFactoryTsunami() },
                { EDisasterType.WAR, new DisasterFactoryWar() },
                { EDisasterType.WILDFIRE, new DisasterFactoryWildFire() },
            };

            DisasterVFXBgPrefabDictionary.Clear();
            foreach (EDisasterType type in _factoryDictionary.Keys)
            {
                DisasterVFXBg bg = new DisasterVFXBg();
                bg.hintIcon = Resources.Load<Sprite>("UI_Image/DisasterHint/Icon_DisasterHint_" + (int)type);
                DisasterVFXBgPrefabDictionary.Add(type, bg);
            }

            disasterPointManager = new DisasterPointManager(GameDBViewer.Instance.Debug_Disaster_Cost);
            activeDisasterList.Clear();
            WildFireTotalCount = 0;
            ManualTriggerRiotCount = 0;
            _InitDisasterTracks();
        }

        #region Disasters
        /// <summary>
        /// Makes a disaster of the type at the position, on the block, and starts it. A
        /// uniqueId of -1 gets a new id; the scale multiplier also sets its size.
        /// </summary>
        public DisasterBase CreateDisaster(EDisasterType disasterType, Vector3 position, int spreadRange, float spreadReduce, int disasterSequenceId,
            int disasterUniqueId, int blockId, float scaleIncreaseOnSpread, float damageIncreaseOnSpread)
        {
            Vector3 direction = (position - GameConstConfig.earthcenter).normalized;
            DisasterBase disaster = _factoryDictionary[disasterType].OnCreateDisaster((int)WorldManager.Instance.CurrentGamePhase, position, direction);
            disaster.spreadRange = spreadRange;
            disaster.spreadReduce = spreadReduce;
            disaster.SequenceId = disasterSequenceId;
            disaster.UniqueId = disasterUniqueId != -1 ? disasterUniqueId : GenerateDisasterUniqueId(disaster.GetInstanceID());
            disaster.ScaleIncreaseOnSpread = scaleIncreaseOnSpread;
            disaster.DamageIncreaseOnSpread = damageIncreaseOnSpread;
            disaster.affectBlock = WorldManager.Instance.GetBlockDictionary()[blockId];
            disaster.InfluencedSourceId = disaster.affectBlock.GetCityIdOnBlock();
            disaster.transform.localScale = Vector3.one * scaleIncreaseOnSpread;

            activeDisasterList.Add(disaster);
            disaster.OnStart();
            return disaster;
        }

        /// <summary>
        /// Stops a live disaster, announces its end and gives its object back to the pool.
        /// </summary>
        public void DestroyDisaster(DisasterBase disaster)
        {
            if (!activeDisasterList.Remove(disaster))
            {
                return;
            }
            AbstractDisasterFactory factory = _factoryDictionary[disaster.type];
            factory.OnDestroyDisaster(disaster);
            factory.createdDisasterDic.Remove(disaster.GetInstanceID());
            EventManager.Instance.DispatchEvent(new DisasterEndEventArgs(disaster));
            SimpleObjectPool.Instance.RecycleObject(disaster.gameObject);
        }

        /// <summary>
        /// One period of every live disaster, in the order they appeared; one that ends during the
        /// pass is not ticked again.
        /// </summary>
        public void OnUpdate()
        {
            foreach (DisasterBase disaster in new List<DisasterBase>(activeDisasterList))
            {
                if (activeDisasterList.Contains(disaster))
                {
                    disaster.OnUpdate();
                }
            }
        }

        /// <summary>
        /// Ids come from a running count, so they differ even for one pooled object reused.
        /// </summary>
        public int GenerateDisasterUniqueId(int instanceId)
        {
            return ++_lastUniqueId;
        }

        /// <summary>
        /// The hit effect of a disaster type (Resources VFX/DisasterHit_TYPE), or null when it has
        /// none.
        /// </summary>
        public GameObject CreateDisasterHitVfx(EDisasterType disasterType)
        {
            GameObject prefab = Resources.Load<GameObject>("VFX/DisasterHit_" + disasterType);
            return prefab == null ? null : Instantiate(prefab, _disasterRoot);
        }

        public Dictionary<int, DisasterTrackInfo> GetDisasterTrackDictionary()
        {
            return _trackDictionary;
        }
        #endregion

        #region Table figures
        /// <summary>
        /// The table row of the type for the stage, or its last row when the stage has none.
        /// </summary>
        private DisasterTableStatic _GetDisasterRow(EDisasterType type, int stage)
        {
            List<DisasterTableStatic> rows = Singleton<StaticDataManager>.Instance.Filter<DisasterTableStatic>(obj => obj.DisasterId == (int)type);
            DisasterTableStatic row = rows.Find(obj => obj.DisasterStage == stage);
            return row ?? rows[rows.Count - 1];
        }

        private DisasterTableStatic _GetDisasterRow(EDisasterType type)
        {
            return _GetDisasterRow(type, (int)WorldManager.Instance.CurrentGamePhase);
        }

        /// <summary>
        /// Periods a disaster of the type lives when made at the stage.
        /// </summary>
        public int GetDisasterLifeTime(EDisasterType type, int stage)
        {
            return _GetDisasterRow(type, stage).LifeTime;
        }

        /// <summary>
        /// City health a disaster of the type takes per period in the current phase, the same on
        /// every block, raised by the equipped powers' damage bonus.
        /// </summary>
        public int GetDisasterDamage(EDisasterType type, Block block)
        {
            float bonus = IsEquipAffectionValid() ? SkillMapManager.Instance.GetEquipAffection(type, EAffection.DAMAGE) : 0f;
            return Mathf.RoundToInt(_GetDisasterRow(type).Damage * (1f + bonus));
        }

        public int GetDisasterSpreadRange(EDisasterType type)
        {
            return _GetDisasterRow(type).SpreadRange;
        }

        public float GetDisasterSpreadReduce(EDisasterType disasterType)
        {
            return _GetDisasterRow(disasterType).SpreadReduce;
        }

        public float GetDisasterSpreadThreshold(EDisasterType type)
        {
            return _GetDisasterRow(type).SpreadThreshold;
        }

        /// <summary>
        /// A landscape name as the sequence tables' property names have it, e.g. "CITY" gives
        /// "City".
        /// </summary>
        public string TranslateStrToCamel(string name)
        {
            string[] words = name.ToLower().Split('_');
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length > 0)
                {
                    words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
                }
            }
            return string.Concat(words);
        }
        #endregion

        #region Blocks
        /// <summary>
        /// A block can take a disaster when it has a landscape, lies in a playable region (the
        /// unlocked ones, when a list is given) and its region is not destroyed.
        /// </summary>
        public bool ShouldBlockHighlightForDisaster(int blockId)
        {
            Block block;
            if (!WorldManager.Instance.GetBlockDictionary().TryGetValue(blockId, out block) || block.GetBlockLandscapeType() == ELandscapeType.NONE)
            {
                return false;
            }
            List<int> unlockRegions = WorldManager.Instance.unlockRegions;
            if (unlockRegions != null && unlockRegions.Count > 0 && !unlockRegions.Contains(block.regionId))
            {
                return false;
            }
            return block.belongRegion == null || !block.belongRegion.GetRegionDestroyed();
        }

        /// <summary>
        /// Lights the key blocks that can take a disaster, or puts every block's light out.
        /// </summary>
        public void HighlightKeyBlock(bool isHighlight)
        {
            foreach (Block block in WorldManager.Instance.GetBlockDictionary().Values)
            {
                block.OnHighlight(isHighlight && block.BlockTable.IsKeyblock > 0 && ShouldBlockHighlightForDisaster(block.blockId));
            }
        }

        /// <summary>
        /// Tracks from every StartPoint_ block to each key block of its region along neighbour
        /// links; every sea block shares them, with the periods to its nearest start block.
        /// </summary>
        private void _InitDisasterTracks()
        {
            Dictionary<int, Block> blocks = WorldManager.Instance.GetBlockDictionary();
            Dictionary<int, List<List<int>>> tracks = new Dictionary<int, List<List<int>>>();
            foreach (int startId in WorldManager.Instance.GetDisasterStartPointDic().Keys)
            {
                if (!blocks.ContainsKey(startId))
                {
                    continue;
                }
                List<List<int>> paths = new List<List<int>>();
                foreach (Block target in blocks.Values)
                {
                    List<int> path = target.regionId == blocks[startId].regionId && target.BlockTable.IsKeyblock > 0 ? _FindPath(startId, target.blockId) : null;
                    if (path != null)
                    {
                        paths.Add(path);
                    }
                }
                if (paths.Count > 0)
                {
                    tracks.Add(startId, paths);
                }
            }

            _trackDictionary = new Dictionary<int, DisasterTrackInfo>();
            foreach (Block block in blocks.Values)
            {
                if (block.BlockTable.Sea <= 0f)
                {
                    continue;
                }
                DisasterTrackInfo info = new DisasterTrackInfo();
                info.trackBlockIds = tracks;
                info.TravelTime = int.MaxValue;
                foreach (int startId in tracks.Keys)
                {
                    List<int> path = _FindPath(block.blockId, startId);
                    if (path != null)
                    {
                        info.TravelTime = Mathf.Min(info.TravelTime, path.Count - 1);
                    }
                }
                info.TravelTime = info.TravelTime == int.MaxValue ? 0 : info.TravelTime;
                _trackDictionary.Add(block.blockId, info);
            }
        }

        /// <summary>
        /// Shortest chain of neighbouring blocks from one block to another, both included; null
        /// when they are not connected.
        /// </summary>
        private List<int> _FindPath(int fromId, int toId)
        {
            Dictionary<int, Block> blocks = WorldManager.Instance.GetBlockDictionary();
            Dictionary<int, int> previous = new Dictionary<int, int>() { { fromId, fromId } };
            Queue<int> queue = new Queue<int>();
            queue.Enqueue(fromId);
            while (queue.Count > 0)
            {
                int id = queue.Dequeue();
                if (id == toId)
                {
                    List<int> path = new List<int>() { id };
                    while (id != fromId)
                    {
                        id = previous[id];
                        path.Insert(0, id);
                    }
                    return path;
                }
                foreach (int next in blocks[id].GetNeighbourBlockIdList())
                {
                    if (blocks.ContainsKey(next) && !previous.ContainsKey(next))
                    {
                        previous.Add(next, id);
                        queue.Enqueue(next);
                    }
                }
            }
            return null;
        }
        #endregion

        #region Disaster button and human conflict
        /// <summary>
        /// The HUD's disaster button, when the HUD is up.
        /// </summary>
        private UIDisasterCreator _GetDisasterCreator()
        {
            Panel_InGameHUD hud = UIManager.Instance == null ? null : UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            return hud == null ? null : hud.uiDisaterCreator;
        }

        /// <summary>
        /// A disaster is chosen on the HUD and waits to be cast.
        /// </summary>
        public bool IsUIDisasterButtonActive()
        {
            UIDisasterCreator creator = _GetDisasterCreator();
            return creator != null && creator.activeType != EDisasterType.NONE;
        }

        /// <summary>
        /// Drops the HUD's disaster choice, closing the precast preview.
        /// </summary>
        public void ShutDownUIDisasterButton()
        {
            UIDisasterCreator creator = _GetDisasterCreator();
            if (creator != null)
            {
                creator.activeType = EDisasterType.NONE;
            }
        }

        /// <summary>
        /// Equipped skill-map powers count everywhere but in the tutorial.
        /// </summary>
        public bool IsEquipAffectionValid()
        {
            return ScenarioManager.Instance.CurrentScenarioType != EScenarioType.TUTORIAL;
        }

        /// <summary>
        /// A standing city can be driven to war once war is unlocked and its health has fallen to
        /// warHealthRate of its start, a share the equipped powers may raise.
        /// </summary>
        public bool CheckVulnerableHPForWar(int sourceId)
        {
            SourceNode source = WorldManager.Instance.GetSourceNode(sourceId);
            return source != null && !source.GetIsDestroyed() && SkillMapManager.Instance.IsWarUnlocked()
                && source.CityHealthPoint <= source.CityInitHealthPoint * warHealthRate * SkillMapManager.Instance.GetWarTriggerModify();
        }

        /// <summary>
        /// A learnt ability with Unlock_Auto_War makes vulnerable cities riot by themselves.
        /// </summary>
        public bool IsAutoTriggerWar()
        {
            foreach (int id in AbilityManager.Instance.LearntAbilities)
            {
                if (Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(id).UnlockAutoWar > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetWarTriggerCost()
        {
            return SkillMapManager.Instance.IsWarCostRemoved() ? 0 : warTriggerCost;
        }
        #endregion

        #region Save and load
        private enum SaveLoadItem
        {
            TOKENS,
            LASTUNIQUEID,
            DISASTERS,
            COOLDOWNEND
        }

        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// The disaster tokens, the id count, each live disaster and the cast's cooldown.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.TOKENS)] = disasterPointManager.DisasterPoints;
            data[T(SaveLoadItem.COOLDOWNEND)] = castCooldownEndTime;
            data[T(SaveLoadItem.LASTUNIQUEID)] = _lastUniqueId;
            data[T(SaveLoadItem.DISASTERS)] = activeDisasterList.ConvertAll(disaster => disaster.Serialize(context));
            return data;
        }

        /// <summary>
        /// Gives the tokens back and makes each saved disaster again through the factory of its
        /// type, where it stood, without starting its chain over.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            disasterPointManager.Increase(Convert.ToInt32(data[T(SaveLoadItem.TOKENS)]));
            _lastUniqueId = Convert.ToInt32(data[T(SaveLoadItem.LASTUNIQUEID)]);
            castCooldownEndTime = Convert.ToSingle(data[T(SaveLoadItem.COOLDOWNEND)]);
            foreach (object item in data[T(SaveLoadItem.DISASTERS)] as List<object> ?? new List<object>())
            {
                CWDictionary<string, object> saved = new CWDictionary<string, object>(item as Dictionary<string, object>);
                DisasterBase disaster = _factoryDictionary[(EDisasterType)Convert.ToInt32(saved["type"])].OnCreateDisaster(Convert.ToInt32(saved["createStage"]), Vector3.zero, Vector3.up);
                disaster.Deserialize(context, saved);
                activeDisasterList.Add(disaster);
            }
        }
        #endregion
    }
}

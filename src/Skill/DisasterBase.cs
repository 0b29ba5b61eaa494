using System;
using System.Collections.Generic;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill
{
    /// <summary>
    /// A disaster on the globe, spawned from the pool by its factory and run by DisasterManager:
    /// OnStart when it appears, OnUpdate once per period until its lifetime runs out, OnStop when
    /// it is removed. While alive it starts the disaster chain on every block it reaches and
    /// damages the cities there; its size follows the camera zoom.
    /// </summary>
    public class DisasterBase : MonoBehaviour
    {
        #region Identity and chain
        public EDisasterType type;
        /// <summary>
        /// Id of this outbreak; spread copies keep the id of the disaster they came from.
        /// </summary>
        public int UniqueId = -1;
        /// <summary>
        /// Chain this disaster belongs to; -1 until DisasterSequenceManager gives it one.
        /// </summary>
        public int SequenceId = -1;
        public int createStage;
        /// <summary>
        /// The city on the block it appeared on (0 for none), where city disasters spread from.
        /// </summary>
        public int InfluencedSourceId;
        public Block affectBlock;
        /// <summary>
        /// The follow-on disaster it set off in its own block.
        /// </summary>
        public EDisasterType TriggerInBlockDisasterType;
        #endregion

        #region Spread
        public int spreadRange;
        public float spreadReduce = 1f;
        public int SpreadDelay;
        /// <summary>
        /// Multipliers of size and damage, 1 for a new outbreak, growing or shrinking at each hop.
        /// </summary>
        public float ScaleIncreaseOnSpread = 1f;
        public float DamageIncreaseOnSpread = 1f;
        #endregion

        #region Lifetime and effects
        public int InitialLifeTime;
        /// <summary>
        /// Periods left to live.
        /// </summary>
        public int lifeTime
        {
            get { return _lifeTime; }
            set { _lifeTime = value; }
        }
        protected int _lifeTime;
        /// <summary>
        /// Periods before the end during which the visual fades out.
        /// </summary>
        [SerializeField]
        protected int _fadeGameTime = 1;
        protected VFXFade fadeComponent;
        /// <summary>
        /// Blocks whose centre lies this close are affected too; 0 keeps it to its own block.
        /// </summary>
        public float affectRadius;
        /// <summary>
        /// Research awareness each hit on a city raises in its region.
        /// </summary>
        [SerializeField]
        protected int awarenessIncrease = 1;
        /// <summary>
        /// Size relative to its spawn size when the camera is zoomed fully out.
        /// </summary>
        [SerializeField]
        protected float zoomOutScale = 2f;
        /// <summary>
        /// Extra effects shown only at high graphics quality.
        /// </summary>
        [SerializeField]
        protected GameObject[] additionalEffects = new GameObject[0];

        private const float ZOOM_SPEED = 2f;
        private DisasterController _controller;
        #endregion

        #region Affected
        protected List<int> _affectedBlockIds = new List<int>();
        /// <summary>
        /// Region id to the cities this disaster reaches in the current period.
        /// </summary>
        protected Dictionary<int, List<SourceNode>> _affectedSourceMap = new Dictionary<int, List<SourceNode>>();
        #endregion

        #region Life cycle
        /// <summary>
        /// Clears what a pooled object kept from its previous use. The factory has already set the
        /// lifetime and spread delay.
        /// </summary>
        public virtual void OnConstruct(EDisasterType type)
        {
            this.type = type;
            UniqueId = -1;
            SequenceId = -1;
            InfluencedSourceId = 0;
            TriggerInBlockDisasterType = EDisasterType.NONE;
            spreadRange = 0;
            spreadReduce = 1f;
            ScaleIncreaseOnSpread = 1f;
            DamageIncreaseOnSpread = 1f;
            _affectedBlockIds.Clear();
            _affectedSourceMap.Clear();
            _controller = null;
            fadeComponent = GetComponent<VFXFade>();
        }

        /// <summary>
        /// Marks its block and fades its highlight in, announces itself and starts the chain on
        /// the blocks it covers.
        /// </summary>
        public virtual void OnStart()
        {
            affectBlock.InsertActiveDisasterInList(UniqueId);
            _HighlightBlock();
            EventManager.Instance.DispatchEvent(new DisasterBeginEventArgs(this));
            CheckAffectedBlock(affectBlock);
            ScanAffected(affectRadius);
        }

        /// <summary>
        /// One period: move along its track, hit what lies under it, add its carbon, then age;
        /// the fade starts in the last periods and the disaster is removed at zero.
        /// </summary>
        public virtual void OnUpdate()
        {
            if (_controller != null)
            {
                _controller.Step(this);
            }
            ScanAffected(affectRadius);
            CalculateDamage();
            CheckTemperatureVFX();

            _lifeTime--;
            if (_lifeTime <= _fadeGameTime && fadeComponent != null)
            {
                fadeComponent.StartFadeOut();
            }
            if (_lifeTime <= 0)
            {
                DisasterManager.Instance.DestroyDisaster(this);
            }
        }

        /// <summary>
        /// Fades the highlight of its block in.
        /// </summary>
        private void _HighlightBlock()
        {
            HighlightFadeOnBlock fade = affectBlock.GetComponent<HighlightFadeOnBlock>();
            if (fade == null)
            {
                fade = affectBlock.gameObject.AddComponent<HighlightFadeOnBlock>();
            }
            fade.StartFadeIn(affectBlock, WorldManager.Instance.colorDevil);
        }

        /// <summary>
        /// Frees its block and the cities it was listed on; the block's highlight fades out and
        /// goes once no disaster is left on it. affectBlock stays set for subclasses that act on
        /// it after this.
        /// </summary>
        public virtual void OnStop()
        {
            affectBlock.RemoveActiveDisasterInList(UniqueId);
            HighlightFadeOnBlock fade = affectBlock.GetComponent<HighlightFadeOnBlock>();
            if (fade != null && affectBlock.GetActiveDisasterListOnBlock().Count == 0)
            {
                fade.onHighlightFadeEnd = delegate { Destroy(fade); };
                fade.StartFadeOut();
            }
            for (int i = 0; i < _affectedBlockIds.Count; i++)
            {
                SourceNode source = _GetCity(_affectedBlockIds[i]);
                if (source != null)
                {
                    source.CityDisasterList.Remove(UniqueId);
                }
            }
        }

        /// <summary>
        /// Ends the disaster early: it fades, and its next lifetime count removes it.
        /// </summary>
        public void FadeDisaster()
        {
            _lifeTime = Mathf.Min(_lifeTime, 1);
            if (fadeComponent != null)
            {
                fadeComponent.StartFadeOut();
            }
        }
        #endregion

        #region Scanning and damage
        /// <summary>
        /// Collects its own block and the blocks within radius, starting the chain on new ones,
        /// and the cities standing on them.
        /// </summary>
        protected virtual void ScanAffected(float radius)
        {
            _affectedSourceMap.Clear();
            foreach (Block block in WorldManager.Instance.GetBlockDictionary().Values)
            {
                if (block != affectBlock && Vector3.Distance(block.transform.position, transform.position) > radius)
                {
                    continue;
                }
                CheckAffectedBlock(block);
                SourceNode source = _GetCity(block.blockId);
                if (source != null && !source.GetIsDestroyed())
                {
                    if (!_affectedSourceMap.ContainsKey(block.regionId))
                    {
                        _affectedSourceMap.Add(block.regionId, new List<SourceNode>());
                    }
                    _affectedSourceMap[block.regionId].Add(source);
                }
            }
        }

        /// <summary>
        /// The first time the disaster reaches a block it starts the chain there and lists itself
        /// on the block's city.
        /// </summary>
        public virtual void CheckAffectedBlock(Block block)
        {
            if (_affectedBlockIds.Contains(block.blockId))
            {
                return;
            }
            _affectedBlockIds.Add(block.blockId);
            SourceNode source = _GetCity(block.blockId);
            if (source != null && !source.GetIsDestroyed() && !source.CityDisasterList.Contains(UniqueId))
            {
                source.CityDisasterList.Add(UniqueId);
            }
            DisasterSequenceManager.Instance.TriggerDisasterSequence(block, this, block.transform.position);
        }

        /// <summary>
        /// Each affected city loses the period's damage of this type, scaled by the spread
        /// multiplier.
        /// </summary>
        public void CalculateDamage()
        {
            foreach (List<SourceNode> sources in _affectedSourceMap.Values)
            {
                for (int i = 0; i < sources.Count; i++)
                {
                    Block block = WorldManager.Instance.GetBlockDictionary()[sources[i].BelongBlock];
                    float damage = DisasterManager.Instance.GetDisasterDamage(type, block) * DamageIncreaseOnSpread;
                    if (damage > 0f)
                    {
                        sources[i].ApplyDisasterDamage(damage, type, UniqueId, awarenessIncrease);
                    }
                }
            }
        }

        /// <summary>
        /// Sends this period's share of the disaster's carbon (Increase_Carbon of its type and
        /// stage, spread over its whole life) to the world, which the thermometer shows.
        /// </summary>
        public void CheckTemperatureVFX()
        {
            List<DisasterTableStatic> rows = Singleton<StaticDataManager>.Instance.Filter<DisasterTableStatic>(
                obj => obj.DisasterId == (int)type && obj.DisasterStage == createStage);
            if (rows.Count > 0 && rows[0].IncreaseCarbon > 0f)
            {
                WorldManager.Instance.UpdatePollutionTotalAmount(rows[0].IncreaseCarbon / Mathf.Max(1, InitialLifeTime));
            }
        }

        private SourceNode _GetCity(int blockId)
        {
            BlockListStatic row = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(blockId);
            return row != null && row.CityId > 0 ? WorldManager.Instance.GetSourceNode(row.CityId) : null;
        }
        #endregion

        #region View
        /// <summary>
        /// Larger than the size the camera zoom asks for: shrink toward it.
        /// </summary>
        protected bool _isZoomIn
        {
            get { return transform.localScale.x > _GetZoomScale() + 0.001f; }
        }

        /// <summary>
        /// Smaller than the size the camera zoom asks for: grow toward it.
        /// </summary>
        protected bool _isZoomOut
        {
            get { return transform.localScale.x < _GetZoomScale() - 0.001f; }
        }

        protected void OnZoomIn()
        {
            float scale = Mathf.Max(_GetZoomScale(), transform.localScale.x - ZOOM_SPEED * Time.deltaTime);
            transform.localScale = Vector3.one * scale;
        }

        protected void OnZoomOut()
        {
            float scale = Mathf.Min(_GetZoomScale(), transform.localScale.x + ZOOM_SPEED * Time.deltaTime);
            transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// The spread size at the closest zoom, up to zoomOutScale times that at the farthest.
        /// </summary>
        private float _GetZoomScale()
        {
            CameraControl cameraControl = CameraControl.Instance;
            if (cameraControl == null || cameraControl.targetCamera == null)
            {
                return ScaleIncreaseOnSpread;
            }
            float rate = Mathf.Clamp01((cameraControl.targetCamera.fieldOfView - cameraControl.MinSize) / (cameraControl.MaxSize - cameraControl.MinSize));
            return ScaleIncreaseOnSpread * Mathf.Lerp(1f, zoomOutScale, rate);
        }

        public void SwitchAdditionalEffect(bool isOn)
        {
            for (int i = 0; i < additionalEffects.Length; i++)
            {
                additionalEffects[i].SetActive(isOn);
            }
        }
        #endregion

        #region Save and load
        /// <summary>
        /// What a continued game needs to make it again: type, stage, chain, spread, lifetime,
        /// place, the blocks it has reached and the track ahead.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["type"] = (int)type;
            data["createStage"] = createStage;
            data["uniqueId"] = UniqueId;
            data["sequenceId"] = SequenceId;
            data["influencedSourceId"] = InfluencedSourceId;
            data["block"] = affectBlock.blockId;
            data["triggerInBlock"] = (int)TriggerInBlockDisasterType;
            data["spreadRange"] = spreadRange;
            data["spreadReduce"] = spreadReduce;
            data["spreadDelay"] = SpreadDelay;
            data["scale"] = ScaleIncreaseOnSpread;
            data["damage"] = DamageIncreaseOnSpread;
            data["initialLifeTime"] = InitialLifeTime;
            data["lifeTime"] = _lifeTime;
            data["affectedBlocks"] = new List<int>(_affectedBlockIds);
            data["position"] = SequenceData.VectorToList(transform.position);
            data["rotation"] = new List<float> { transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w };
            data["track"] = _controller == null ? new List<object>() : _controller.GetPath().ConvertAll(SequenceData.VectorToList);
            return data;
        }

        /// <summary>
        /// Takes back what Serialize saved on a disaster its factory made again: it is listed on
        /// its block and the cities it reached, and the blocks it reached do not start their chain
        /// again.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            UniqueId = Convert.ToInt32(data["uniqueId"]);
            SequenceId = Convert.ToInt32(data["sequenceId"]);
            InfluencedSourceId = Convert.ToInt32(data["influencedSourceId"]);
            affectBlock = WorldManager.Instance.GetBlockDictionary()[Convert.ToInt32(data["block"])];
            TriggerInBlockDisasterType = (EDisasterType)Convert.ToInt32(data["triggerInBlock"]);
            spreadRange = Convert.ToInt32(data["spreadRange"]);
            spreadReduce = Convert.ToSingle(data["spreadReduce"]);
            SpreadDelay = Convert.ToInt32(data["spreadDelay"]);
            ScaleIncreaseOnSpread = Convert.ToSingle(data["scale"]);
            DamageIncreaseOnSpread = Convert.ToSingle(data["damage"]);
            InitialLifeTime = Convert.ToInt32(data["initialLifeTime"]);
            _lifeTime = Convert.ToInt32(data["lifeTime"]);
            List<object> rotation = data["rotation"] as List<object>;
            transform.position = SequenceData.ListToVector(data["position"]);
            transform.rotation = new Quaternion(Convert.ToSingle(rotation[0]), Convert.ToSingle(rotation[1]), Convert.ToSingle(rotation[2]), Convert.ToSingle(rotation[3]));
            transform.localScale = Vector3.one * ScaleIncreaseOnSpread;

            affectBlock.InsertActiveDisasterInList(UniqueId);
            _HighlightBlock();
            foreach (object id in data["affectedBlocks"] as List<object>)
            {
                _affectedBlockIds.Add(Convert.ToInt32(id));
                SourceNode source = _GetCity(Convert.ToInt32(id));
                if (source != null && !source.GetIsDestroyed() && !source.CityDisasterList.Contains(UniqueId))
                {
                    source.CityDisasterList.Add(UniqueId);
                }
            }
            List<Vector3> track = (data["track"] as List<object>).ConvertAll(SequenceData.ListToVector);
            if (track.Count > 0)
            {
                GetDisasterController().Move(this, transform.position, track);
            }
        }
        #endregion

        /// <summary>
        /// Moves the disaster along a track, one point per period; made on first use.
        /// </summary>
        public DisasterController GetDisasterController()
        {
            if (_controller == null)
            {
                _controller = new DisasterController();
            }
            return _controller;
        }
    }
}

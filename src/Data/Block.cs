/*
 * A map block component ties a block id to its static table row, its region, a neighbour list read
 * from a per-region matrix table, a Landscape component and, for ice blocks, an IceMelting
 * component. Initialize must run first: it loads the table row, builds the neighbours, adds the
 * components and caches the mesh renderer that the highlight methods use. Disaster code feeds two
 * records, the list of active disaster ids and a per-type set of past disaster ids, and Reset
 * clears both. Highlighting swaps each material's shader to a "_Shinning" variant and drives its
 * blend properties. Serialize and Deserialize save the disaster list with the landscape and ice
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Manager;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Utilities;
using Assets.Script.Skill;

namespace Assets.Script.Data
{
    public class Block : MonoBehaviour
    {
        /// <summary>
        /// Save and load
        /// </summary>
        private enum SaveLoadItem
        {
            ACTIVEDISASTERIDLIST,
            LANDSCAPE,
            ICEMELT
        }
        /// <summary>
        /// ToString("D") gives the member's decimal value, so the keys are "0", "1" and "2";
        /// reordering or inserting members changes the keys and breaks older saves.
        /// </summary>
        private string T(SaveLoadItem item) { return item.ToString("D"); }
        /// <summary>
        /// Stores the active disaster list object itself and the landscape's own dictionary, and
        /// adds an ice entry only when the block has an IceMelting component.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict[T(SaveLoadItem.ACTIVEDISASTERIDLIST)] = _activeDisasterIdList;
            dict[T(SaveLoadItem.LANDSCAPE)] = _landscape.Serialize(context);
            if (_iceMeltingComponent != null) {
                dict[T(SaveLoadItem.ICEMELT)] = _iceMeltingComponent.Serialize(context);
            }
            return dict;
        }

        /// <summary>
        /// Restores state on top of a fresh Reset: the disaster list is rebuilt as ints, while
        /// landscape and ice data go to components fetched from the GameObject, each only if that
        /// component exists. The past disaster record is not saved, so it stays empty after
        /// loading.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            Reset();
            
            var active_disaster_id_list = data[T(SaveLoadItem.ACTIVEDISASTERIDLIST)] as List<object>;
            _activeDisasterIdList = new List<int>();
            // A missing or non-list entry gives a null list and leaves the disaster list empty;
            // Convert.ToInt32 accepts whatever boxed numeric type the loaded data holds.
            for (int i = 0; active_disaster_id_list != null && i < active_disaster_id_list.Count; i++)
            {
                _activeDisasterIdList.Add(Convert.ToInt32(active_disaster_id_list[i]));
            }

            _landscape = gameObject.GetComponent<Landscape>();
            if (_landscape != null)
            {
                CWDictionary<string, object> landscapeData = new CWDictionary<string, object>(data[T(SaveLoadItem.LANDSCAPE)] as Dictionary<string, object>);
                _landscape.Deserialize(context, landscapeData);
            }

            _iceMeltingComponent = gameObject.GetComponent<IceMelting>();
            if (_iceMeltingComponent != null) {
                CWDictionary<string, object> iceMeltData = new CWDictionary<string, object>(data[T(SaveLoadItem.ICEMELT)] as Dictionary<string, object>);
                _iceMeltingComponent.Deserialize(context, iceMeltData);
            }
        }
        /// <summary>
        /// end
        /// </summary>
        protected int _blockId;                                 //each landscape block ,we called it vertex too, has a unique id to identity it's function
        /// <summary>
        /// Selects which BlockMatrixStatic table InitNeighbourBlocks reads and which Region is
        /// looked up as the owner.
        /// </summary>
        protected int _regionId;
        protected List<int> _activeDisasterIdList;              //if some disasters are altering this block, add their id in the list
        protected List<int> _neighbourBlockIdList;              //according to id, we can know which landscape block are neighbour adjacent to it.
        protected Landscape _landscape;
        protected Region _belongRegion;
        protected Dictionary<EDisasterType, HashSet<int>> _pastDisasterDictionary;         //we record if one disaster strike this block before.
        public GameObject LandscapeIconObj { get { return _landscapeIconObj; }}

        public IceMelting IceMeltingComponent { get { return _iceMeltingComponent; } }
        public bool IsIceBlock { get { return m_isIceBlock; } }
        /// <summary>
        /// Set only by _InitIceMeltComponent when the table's Ice value is positive; ice blocks
        /// ignore highlighting while manual ice melt is disallowed and skip the region and city
        /// checks in IsLandscapeChanged.
        /// </summary>
        protected bool m_isIceBlock = false;

        //UI component
        protected GameObject _landscapeIconObj;
        protected IceMelting _iceMeltingComponent;
        protected GameObject _blockOutlineObj;

        /// <summary>
        /// EVENT
        /// </summary>
        public void OnClick() { }
        public void OnPointerDown() { }
        public void OnPointerUp() { }

        /// <summary>
        /// Returns false when the block id has no BlockListStatic row, after removing the id from
        /// the world's block dictionary and destroying only this component. The order matters: ids
        /// are set before InitNeighbourBlocks reads them, Landscape exists before the icon reads
        /// its type, and Reset runs last because it resets the landscape and ice components.
        /// </summary>
        public bool Initialize(int blockId, int regionId)
        {
            BlockTable = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(blockId);
            if (BlockTable == null)
            {
                WorldManager.Instance.RemoveBlockFromDictionary(blockId);
                Destroy(this);
                return false;
            }

            _blockId = blockId;
            _regionId = regionId;
            InitNeighbourBlocks();
            // TryGetValue leaves _belongRegion null when the region id is unknown, and
            // IsLandscapeChanged checks for that.
            WorldManager.Instance.GetRegionDictionary().TryGetValue(_regionId, out _belongRegion);

            _landscape = gameObject.AddComponent<Landscape>();
            _landscape.Initialize();
            _InitLandscapeIconObj();
            _InitIceMeltComponent();
            _InitLandMaterialInfo();
            // Cached here for the highlight and shader methods, so those need Initialize to have
            // run.
            _meshRenderer = gameObject.GetComponent<MeshRenderer>();
            Reset();
            return true;
        }
        public BlockListStatic BlockTable { get; private set; }
        public int blockId { get { return _blockId; } }
        public int regionId { get { return _regionId; } }
        public Region belongRegion { get { return _belongRegion; } }
        public GameObject BlockOutlineObj { get { return _blockOutlineObj; } set { _blockOutlineObj = value; } }
        private List<int> _materialIDSuffixList;
        public List<int> MaterialIDSuffixList { get { return _materialIDSuffixList; } }

        /// <summary>
        /// Clears both disaster records and the highlight flag without touching materials or the
        /// outline, then resets the landscape and any ice component; _landscape must already be
        /// set.
        /// </summary>
        public void Reset()
        {
            _activeDisasterIdList = new List<int>();
            _pastDisasterDictionary = new Dictionary<EDisasterType, HashSet<int>>();

            isHighlighted = false;
            _landscape.Reset();
            if (_iceMeltingComponent != null)
            {
                _iceMeltingComponent.Reset();
            }
        }

        public bool IsBlockCoastal()
        {
            BlockListStatic blockTable = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(blockId);
            return blockTable.Coastal;
        }
        /// <summary>
        /// True only if this exact disaster instance (type plus unique id) was recorded on the
        /// block before; an unknown type returns false without throwing.
        /// </summary>
        public bool IsDisasterOnceInBlock(EDisasterType disasterType, int uniqueId)
        {
            if (_pastDisasterDictionary.ContainsKey(disasterType) && _pastDisasterDictionary[disasterType].Contains(uniqueId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a change to SEA has an effect: if the block holds a city (CityId above 0), the
        /// city's initial health point value is passed as damage, tagged as sea level rising.
        /// </summary>
        public void OnLandscapeChange(ELandscapeChangeType changeType)
        {
            if (changeType == ELandscapeChangeType.SEA)
            {
                int cityID = GetCityIdOnBlock();
                if (cityID > 0){
                    SourceNode source = WorldManager.Instance.GetSourceNode(cityID);
                    source.ApplyDisasterDamage(source.CityInitHealthPoint, EDisasterType.SEALEVELRISING, -1, 0);
                }
            }
        }

        public void SetLandscapeMaterial(ELandscapeChangeType changeType)
        {
            GetLandscape().ChangeLandscapeByType(changeType);
        }

        /// <summary>
        /// Past disaster dictonary opearations
        /// </summary>
        public void InsertInPastDisaterDictionary(EDisasterType disasterType, int uniqueId)
        {
            // Creates the set on the first use of a type; inserting the same id twice leaves a
            // single entry.
            if (!_pastDisasterDictionary.ContainsKey(disasterType))
            {
                _pastDisasterDictionary.Add(disasterType, new HashSet<int>() { uniqueId });
            }
            else if (!_pastDisasterDictionary[disasterType].Contains(uniqueId))
            {
                _pastDisasterDictionary[disasterType].Add(uniqueId);
            }
        }
        /// <summary>
        /// Removes the id and drops the type key once its set is empty, so any key present always
        /// has at least one id; removing an absent pair does nothing.
        /// </summary>
        public void RemoveInPastDisasterDictonary(EDisasterType disasterType, int uniqueId)
        {
            if (_pastDisasterDictionary.ContainsKey(disasterType) && _pastDisasterDictionary[disasterType].Contains(uniqueId))
            {
                _pastDisasterDictionary[disasterType].Remove(uniqueId);
                if (_pastDisasterDictionary[disasterType].Count == 0)
                {
                    _pastDisasterDictionary.Remove(disasterType);
                }
            }
        }

        /// <summary>
        /// Builds the neighbour list from the region's matrix table row for this block: each
        /// property whose name starts with 'B' is a flag, and a value above 0 makes the digits
        /// after the 'B' a neighbour id. For example, B17 = 1 adds 17 and B18 = 0 adds nothing.
        /// Region ids outside 1 to 6, or a block missing from the table, leave the list empty.
        /// </summary>
        public void InitNeighbourBlocks()
        {
            _neighbourBlockIdList = new List<int>();
            FEBaseStaticModel matrixStaticData = null;
            System.Reflection.PropertyInfo[] pInfoList = null;

            switch (regionId)
            {
                case 1:        //Tropics
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_1>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_1).GetProperties();
                    break;
                case 2:        //Polar
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_2>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_2).GetProperties();
                    break;
                case 3:        //Continental
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_3>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_3).GetProperties();
                    break;
                case 4:        //Desert
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_4>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_4).GetProperties();
                    break;
                case 5:        //Savannah
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_5>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_5).GetProperties();
                    break;
                case 6:        //Alpine
                    matrixStaticData = Singleton<StaticDataManager>.Instance.Get<BlockMatrixStatic_6>(blockId);
                    pInfoList = typeof(BlockMatrixStatic_6).GetProperties();
                    break;
                default:
                    break;
            }

            if (pInfoList != null && matrixStaticData != null)
            {
                for (int i = 0; i < pInfoList.Length; i++)
                {
                    if (pInfoList[i].Name.Length > 0)
                    {
                        if (pInfoList[i].Name[0].Equals('B'))
                        {
                            // The unboxing cast requires each B property to be declared as byte,
                            // or it throws InvalidCastException; a name whose remainder is not an
                            // integer makes Convert.ToInt32 throw.
                            if ((byte)(pInfoList[i].GetValue(matrixStaticData, null)) > 0)
                            {
                                string temp = pInfoList[i].Name.Substring(1);
                                int neighbourBlockId = Convert.ToInt32(temp);
                                _neighbourBlockIdList.Add(neighbourBlockId);
                            }
                        }
                    }
                }
            }
        }
            
        /// <summary>
        /// Returns the stored list itself, so changes made by callers alter the block's neighbours.
        /// </summary>
        public List<int> GetNeighbourBlockIdList()
        {
            return _neighbourBlockIdList;
        }
            
        /// <summary>
        /// A CityId of 0 or less means no city, which is how IsThereCityOnBlock and
        /// OnLandscapeChange treat it.
        /// </summary>
        public int GetCityIdOnBlock()
        {
            BlockListStatic blocklistBase = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(blockId);
            return blocklistBase.CityId;
        }

        public bool IsThereCityOnBlock()
        {
            if (BlockTable.CityId > 0)
            {
                return true;
            }
            return false;
        }

        public Landscape GetLandscape()
        {
            return _landscape;
        }

        public int GetFamineSourceId()
        {
            BlockListStatic blockTable = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(blockId);
            return blockTable.FamineSource;
        }

        /// <summary>
        /// disaster affection list
        /// </summary>
        public List<int> GetActiveDisasterListOnBlock()
        {
            return _activeDisasterIdList;
        }

        /// <summary>
        /// A duplicate id is logged as a warning but still added, so the list can hold the same
        /// disaster twice.
        /// </summary>
        public void InsertActiveDisasterInList(int disasterUniqueId)
        {
            if (_activeDisasterIdList.Contains(disasterUniqueId))
            {
                Debug.LogWarningFormat("Same disaster {0} on block {1}", disasterUniqueId, blockId);
            }
            _activeDisasterIdList.Add(disasterUniqueId);
        }

        /// <summary>
        /// Logs and returns when the id is absent; List.Remove deletes only the first match, so one
        /// call takes out one occurrence.
        /// </summary>
        public void RemoveActiveDisasterInList(int disasterUniqueId)
        {
            if (!_activeDisasterIdList.Contains(disasterUniqueId))
            {
                Debug.LogWarningFormat("No disaster {0} on block {1}", disasterUniqueId, blockId);
                return;
            }
            _activeDisasterIdList.Remove(disasterUniqueId);
        }

        /// <summary>
        /// shining
        /// </summary>
        protected bool isHighlighted;
        public bool IsHighlighted { get{ return isHighlighted; }}

        /// <summary>
        /// The first entry of the landscape's type list counts as the block's type; an empty list
        /// gives NONE.
        /// </summary>
        public ELandscapeType GetBlockLandscapeType() {
            if (_landscape.GetLandscapeTypeList().Count == 0) return ELandscapeType.NONE;
            return _landscape.GetLandscapeTypeList()[0];
        }

        /// <summary>
        /// Does nothing when the requested state equals the current one, and ice blocks ignore the
        /// call while manual ice melt is disallowed, leaving isHighlighted unchanged. Turning on
        /// switches every material to the shader named with a "_Shinning" suffix ("X" becomes
        /// "X_Shinning"), and turning off looks up the name with that suffix removed.
        /// </summary>
        public void OnHighlight(bool isHighlight)
        {
            if (isHighlighted == isHighlight)
            {
                return;
            }

            if (!DisasterSequenceManager.Instance.IsAllowManualIceMelt && m_isIceBlock)
            {
                return;
            }
            // we should use instance to operate material, not sharedMaterial
            Material[] blockMaterial = _meshRenderer.materials;
            // Only the first material's shader name is read, and the derived name is applied to
            // every material.
            string materialName = blockMaterial[0].shader.name;

            #region building highlight blendColor
            if (isHighlight)
            {
                // Cyan stays for any type not listed below, such as NONE.
                Color highlightColor = Color.cyan;
                switch (GetBlockLandscapeType())
                {
                    case ELandscapeType.CITY:  highlightColor = WorldManager.Instance.color_city; break;
                    case ELandscapeType.MOUNTAIN:  highlightColor = WorldManager.Instance.color_mountain; break;
                    case ELandscapeType.RIVER:  highlightColor = WorldManager.Instance.color_river; break;
                    case ELandscapeType.FOREST: highlightColor = WorldManager.Instance.color_forest; break;
                    case ELandscapeType.CROPS:  highlightColor = WorldManager.Instance.color_crops; break;
                    case ELandscapeType.BARREN: highlightColor = WorldManager.Instance.color_barren; break;
                    case ELandscapeType.DESERT: highlightColor = WorldManager.Instance.color_desert; break;
                    case ELandscapeType.SEA:  highlightColor = WorldManager.Instance.color_sea; break;
                    case ELandscapeType.ICE:  highlightColor = WorldManager.Instance.color_ice; break;
                };

                if (!materialName.Contains("_Shinning"))
                {
                    materialName += "_Shinning";
                }
                for (int i = 0; i < blockMaterial.Length; i++)
                {
                    blockMaterial[i].shader = Shader.Find(materialName);
                    // The colour's alpha is replaced by level3, which is also the top of the alpha
                    // range set after the loop.
                    highlightColor.a = WorldManager.Instance.color_landcape_level3;
                    blockMaterial[i].SetColor("blendColor", highlightColor);
                    blockMaterial[i].SetInt("isShinning", 1);

                    blockMaterial[i].SetFloat("blendTime", WorldManager.Instance.color_landcape_blendTime);
                }
                // Level1 to level3 becomes the blend alpha range, and the start time resets to now
                // so the pulse begins from its start.
                SetShaderAlphaMinAndMax(WorldManager.Instance.color_landcape_level1, WorldManager.Instance.color_landcape_level3);
                ResetShaderShinningStartTime();

                UpdateBlockOutline(true);
                isHighlighted = true;
            }
            else
            {
                for (int i = 0; i < blockMaterial.Length; i++)
                {
                    blockMaterial[i].shader = Shader.Find(materialName.Replace("_Shinning", string.Empty));
                    blockMaterial[i].SetInt("isShinning", 0);
                }

                // While disasters are still active the outline stays visible; if the fade
                // component is fading, the materials get isHighlight set to 1 instead.
                if (GetActiveDisasterListOnBlock().Count == 0)
                {
                    UpdateBlockOutline(false);
                }
                else
                {
                    HighlightFadeOnBlock highlightFadeOnBlockComponent = GetComponent<HighlightFadeOnBlock>();
                    if (highlightFadeOnBlockComponent != null && highlightFadeOnBlockComponent.IsInFading)
                    {
                        for (int i = 0; i < blockMaterial.Length; i++)
                        {
                            blockMaterial[i].SetInt("isHighlight", 1);
                        }
                    }
                }
                isHighlighted = false;
            }
            #endregion
        }

        /// <summary>
        /// Writes the same blend alpha range to every material. The null check covers the materials
        /// array, not _meshRenderer, so this and the two start-time methods need the renderer that
        /// Initialize caches.
        /// </summary>
        public void SetShaderAlphaMinAndMax(float fMin, float fMax)
        {
            Material[] blockMaterial = _meshRenderer.materials;
            if (blockMaterial == null)
            {
                return;
            }

            for (int i = 0; i < blockMaterial.Length; i++)
            {
                blockMaterial[i].SetFloat("blendColorAlphaMin", fMin);
                blockMaterial[i].SetFloat("blendColorAlphaMax", fMax);
            }
        }

        /// <summary>
        /// Sets startTime to the seconds since the level loaded, which is the reference point of
        /// the shine animation.
        /// </summary>
        public void ResetShaderShinningStartTime()
        {
            Material[] blockMaterial = _meshRenderer.materials;
            if (blockMaterial == null)
            {
                return;
            }

            for (int i = 0; i < blockMaterial.Length; i++)
            {
                blockMaterial[i].SetFloat("startTime", Time.timeSinceLevelLoad);
            }
        }

        /// <summary>
        /// Puts startTime one blendTime after the current level time; for example, at 10 s with a
        /// blendTime of 2 it becomes 12.
        /// </summary>
        public void SetShaderShinningStartTimeToHalf()
        {
            Material[] blockMaterial = _meshRenderer.materials;
            if (blockMaterial == null)
            {
                return;
            }

            for (int i = 0; i < blockMaterial.Length; i++)
            {
                blockMaterial[i].SetFloat("startTime", (Time.timeSinceLevelLoad) + WorldManager.Instance.color_landcape_blendTime);
            }
        }

        /// <summary>
        /// Blocks that have no assigned outline object ignore the call.
        /// </summary>
        public void UpdateBlockOutline(bool isHighlight)
        {
            if (_blockOutlineObj != null)
            {
                _blockOutlineObj.SetActive(isHighlight);
            }
        }

        /// <summary>
        /// Combines with OR the landscape's own change flag and, for non-ice blocks with a known
        /// region, whether the region is destroyed or the city on the block is destroyed (when a
        /// source node matches its CityId). Ice blocks report only their landscape.
        /// </summary>
        public bool IsLandscapeChanged()
        {
            bool isLandscapeChanged = false;
            isLandscapeChanged |= _landscape.IsLandscapeChanged();

            if (belongRegion != null && !m_isIceBlock)
            {
                isLandscapeChanged |= belongRegion.GetRegionDestroyed();
                SourceNode sourceNode = WorldManager.Instance.GetSourceNode(GetCityIdOnBlock());
                if (sourceNode != null)
                {
                    isLandscapeChanged |= sourceNode.GetIsDestroyed();
                }
            }

            return isLandscapeChanged;
        }

        public void DisplayIconIndicator(bool isHighlight)
        {
            _landscapeIconObj.SetActive(isHighlight);
        }


        protected void _InitLandscapeIconObj()
        {
            // Runs after Landscape.Initialize because the indicator is set up with the block's
            // current landscape type; the icon is parented to the block so that it follows it.
            _landscapeIconObj = Instantiate(WorldManager.Instance.landscapeIconPrefab) as GameObject;
            BlockIndicator indicator = _landscapeIconObj.GetComponent<BlockIndicator>();
            indicator.Initialize(GetBlockLandscapeType());
            indicator.SetBelongBlock(gameObject);
            _landscapeIconObj.transform.SetParent(this.transform);
        }
        /// <summary>
        /// Only blocks whose table Ice value is above 0 get an IceMelting component; the others
        /// keep _iceMeltingComponent null, which Serialize, Deserialize and Reset check for.
        /// </summary>
        protected void _InitIceMeltComponent()
        {
            BlockListStatic blockTable = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(_blockId);
            if (blockTable.Ice > 0)
            {
                m_isIceBlock = true;
                _iceMeltingComponent = gameObject.AddComponent<IceMelting>();
                _iceMeltingComponent.Initialize();
            }
        }

        private MeshRenderer _meshRenderer;
        public MeshRenderer meshRenderer{
            get { return _meshRenderer; }
        }

        /// <summary>
        /// Takes the last underscore-separated part of each material name and parses its first two
        /// characters, so a part starting "06" adds 6. Parts whose first two characters don't parse
        /// as an int are skipped, so list positions need not match material slots, and a last part
        /// shorter than two characters makes Substring throw.
        /// </summary>
        protected void _InitLandMaterialInfo()
        {
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            _materialIDSuffixList = new List<int>();
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                string matName = renderer.materials[i].name;
                //B1_S1_06_TilePol
                string[] splitString = matName.Split('_');
                int index = 0;
                bool success = int.TryParse(splitString[splitString.Length - 1].Substring(0, 2), out index);
                if (success)
                {
                    _materialIDSuffixList.Add(index);
                }
            }
        }
    }
}

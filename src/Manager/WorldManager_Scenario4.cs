/*
 * Runs the followers of the character Leo. Each follower type keeps a per-city countdown in
 * PM_LeoFollower_List. PM_LeoFollower_RecordList keeps recruited cities out of later candidate
 * searches, and PM_LeoSpecialFollower_List steers special followers to regions without one.
 * PM_ActionRandomness picks Leo's next action by weighted roll, the PM_New* and
 * PM_Get*FollowerCityId methods pick a target city, and PM_RecruitFollower stores the follower
 * with its starting countdown. OnUpdatePerPeriod counts the timers down each period, and the
 * PM_Execute* methods restart awareness, CCS and special timers that reached 0; the special ones
 * also open a world reaction for the region. Follower state is saved and restored alongside the
 * base world state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Manager
{
	public class WorldManager_Scenario4 : WorldManager
	{
		public int SpecialGovernmentActionId;
		public int SpecialRegionRequirementId;

		public float awarenessModifier;
		public float awarenessModifier_Bad;
		public float ccsModifier;
		public float ccsModifier_Bad;
		public float carbonModifier;
		public float carbonModifier_Bad;
		private int bribeTimes;
		
		public int BribeTimes 
		{
			get{ return bribeTimes;}
			set{ bribeTimes = value;}
		}
		
		/// <summary>
		/// Maps each follower type to its followers, keyed by city id, with a countdown value per
		/// city. Initialize creates one inner dictionary per type, so the other methods index any
		/// type without a key check.
		/// </summary>
		public Dictionary<Leo_Follower_Type,Dictionary<int,float>> PM_LeoFollower_List = new Dictionary<Leo_Follower_Type, Dictionary<int, float>>();

		/// <summary>
		/// Every city recruited as a follower of any type. The PM_New* candidate searches skip
		/// cities listed here, so they never offer a city that is already recruited.
		/// </summary>
		public List<int>PM_LeoFollower_RecordList = new List<int>();

		/// <summary>
		/// Maps a region id (the city id divided by 100, rounded down) to the type of special
		/// follower recruited there. Regions present here are skipped when looking for a new
		/// special follower.
		/// </summary>
		public Dictionary<int,Leo_Follower_Type> PM_LeoSpecialFollower_List = new Dictionary<int,Leo_Follower_Type>();

		public int brideAddOnMoney = 4;

		public override void Initialize()
		{
			PM_LeoFollower_RecordList.Clear();
			PM_LeoSpecialFollower_List.Clear();
			PM_LeoFollower_List.Clear();
			// Nine types, 0 to 8, are created. RemoveCityFollower walks the same range, so both
			// assume the follower type values are the integers 0 through 8.
			for(int i = 0;i < 9;i++)
			{
				PM_LeoFollower_List[(Leo_Follower_Type)(i)] = new Dictionary<int, float>();
			}
			bribeTimes = 0;
			base.Initialize();
		}
		
		public override void OnUpdatePerPeriod()
		{
			base.OnUpdatePerPeriod();

			// While a sequence is running, every countdown is frozen, although the base period
			// update above has already run.
			if(WorldManager.Instance.IsSequenceStart)
			{
				return;
			}
			
			// The keys are copied to a list first so the loop can write new values through the
			// indexer without modifying the dictionary it enumerates.
			var keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER].Keys);
			foreach (int cityId in keys)
			{
				// Counters already at 0 are left alone; they wait for PM_ExecuteSpecialFollower to
				// fire and restart them.
				if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][cityId]>0)
				{
					bool isNeedStopCountdown = false;
					int regionId = WorldManager.Instance.GetSourceBelongRegionId(cityId);
					// The countdown pauses while any active GOVERNMENT_ACTION reaction targets the
					// city's region; one match is enough.
					for(int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
					{
						var type = WorldManager.Instance.activeReactionList[i].type;
						switch (type)
						{
						
						case WorldReactionType.GOVERNMENT_ACTION:
							if (WorldManager.Instance.activeReactionList[i].affectRegionId == regionId)
							{
								isNeedStopCountdown = true;
							}
							break;
						}
					}
					
					if (!isNeedStopCountdown)
					{
						// Leo staying in the city doubles the speed. A counter at 3 goes 3, then
						// 1, then -1, which is clamped to 0: two periods instead of three.
						if(CharacterManager.Instance.Leo.StaySourceId == cityId)
						{
							PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][cityId] -= 2;
						}
						else{
							PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][cityId] -= 1;
						}
						// Clamping leaves the value at exactly 0, which is what the == 0 tests in
						// the Execute methods look for.
						if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][cityId] < 0)
						{
							PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][cityId] = 0;
						}
					}
				}
			}
			
			// Corrupted special followers pause on an active REGION_REQUIREMENT in their region
			// instead. Their region is read from the source node rather than through
			// GetSourceBelongRegionId.
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][cityId]>0)
				{
					bool isNeedStopCountdown = false;
					int regionId = WorldManager.Instance.GetSourceNode(cityId).GetBelongRegionId();
					for(int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
					{
						var type = WorldManager.Instance.activeReactionList[i].type;
						switch (type)
						{
						case WorldReactionType.REGION_REQUIREMENT:
							if (WorldManager.Instance.activeReactionList[i].affectRegionId == regionId)
							{
								isNeedStopCountdown = true;
							}
							break;
						}
					}
					
					if (!isNeedStopCountdown)
					{
						// For corrupted followers, Leo's presence works the other way: the counter
						// ticks only while Leo is elsewhere, so staying in the city holds it
						// still.
						if(CharacterManager.Instance.Leo.StaySourceId != cityId)
						{
							PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][cityId] -= 1;
						}
						if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][cityId] < 0)
						{
							PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][cityId] = 0;
						}
					}
				}
			}
			
			// Awareness, CCS and carbon followers tick like special ones but have no reaction
			// check that can pause them. Each non-corrupted loop subtracts 2 with Leo present and
			// 1 otherwise; each corrupted loop subtracts 1 only with Leo away.
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId == cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][cityId] -= 2;
					}
					else{
						PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][cityId] = 0;
					}
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId != cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][cityId] = 0;
					}
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId == cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][cityId] -= 2;
					}
					else{
						PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][cityId] = 0;
					}
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId != cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][cityId] = 0;
					}
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId == cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][cityId] -= 2;
					}
					else{
						PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][cityId] = 0;
					}
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED].Keys);
			foreach (int cityId in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED][cityId]>0)
				{
					if(CharacterManager.Instance.Leo.StaySourceId != cityId)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED][cityId] -= 1;
					}
					if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED][cityId] < 0)
					{
						PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED][cityId] = 0;
					}
				}
			}
		}	
		
		
		/// <summary>
		/// 用於決定下次輪到Leo時要執行哪個行動
		/// </summary>
		/// <param name="awarenessWeight">下次執行行動為散播謠言時要給的權重</param>
		/// <param name="carbonWeight">下次執行行動為新增碳劑追蹤時要給的權重</param>
		/// <param name="specialWeight">下次執行行動為特殊追蹤時要給的權重</param>
		/// <param name="CCSWeight">下次執行行動為新增CCS追蹤時要給的權重</param>
		/// <param name="helpWeight">下次執行行動為救援時要給的權重</param>
		/// <param name="blockWeight">下次執行行動為干擾時要給的權重</param>
		/// <returns>行動編號(1碳劑、2謠言、3CCS、4特殊、5救援、6干擾)，0代表無行動</returns>
		public int PM_ActionRandomness(int awarenessWeight, int carbonWeight, int specialWeight, int CCSWeight, int helpWeight, int blockWeight)
		{
			//判斷是否有已追蹤的追隨者，非CORRUPTED:救援/CORRUPTED:干擾
			if(!PM_IsAbleHelpFollower())
			{
				// Help needs at least one non-corrupted follower to target and block needs a
				// corrupted one; without them, that action can't be rolled.
				helpWeight = 0;
			}
			if(!PM_IsAbleBlockFollower())
			{
				blockWeight = 0;
			}
			//判斷是否有特殊追蹤物件
			bool findAvaliableSource = false;
			// Special tracking needs a living region that has no special follower yet; one such
			// region is enough.
			foreach(Region region in m_regionDictionary.Values)
			{
				if(region.RegionHealthPoint <= 0)
				{
					continue;
				}
				
				if(PM_LeoSpecialFollower_List.ContainsKey(region.regionId))
				{
					continue;
				}
				findAvaliableSource = true;
				break;
			}
			
			if(!findAvaliableSource)
			{
				specialWeight = 0;
			}
			
			bool findCCSaviableSource = false;
			foreach(Region region in m_regionDictionary.Values)
			{
				// A region counts for CCS once its research awareness reaches half of
				// MaxAwareness. PM_NewCCSFollower itself requires the full MaxAwareness before
				// offering a city.
				if(region.RegionHealthPoint <= 0 || region.GetRegionResearchAwarenessPoints() < region.MaxAwareness*0.5f)
				{
					continue;
				}
				findCCSaviableSource = true;
				break;
			}
			
			if(!findCCSaviableSource)
			{
				CCSWeight = 0;
			}

			//判斷是否還有沒被追蹤且未被摧毀的源頭
			if(!PM_IsAbleCreateFollower())
			{
				// If every living city is already recruited, none of the four recruiting actions
				// can find a target, so only help and block stay possible.
				awarenessWeight = 0;
				carbonWeight = 0;
				specialWeight = 0;
				CCSWeight = 0;
			}

			//Special Follower少於2個時，特殊追蹤權重加倍
			if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER].Count + PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED].Count < 2)
			{
				// The doubling comes after the zeroing above, so a zeroed weight stays zero.
				specialWeight *= 2;
			}
			
			// In phase 1 only the recruiting actions can be rolled.
			if(PM_LeoCurrentPhase == 1)
			{
				helpWeight = 0;
				blockWeight = 0;
			}

			int actionReturner = 0;
			List<int> actionTable = new List<int>();
			int weightSum = awarenessWeight+carbonWeight+specialWeight+CCSWeight+helpWeight+blockWeight;
			// Random.Range with int arguments excludes the upper bound, so temp lies in
			// 0..weightSum-1. When every weight is 0 it returns 0, the loop below matches no
			// entry, and the result is action 0.
			int temp = Random.Range(0, weightSum);
			// The table order fixes the returned numbers: carbon 1, awareness 2, CCS 3, special 4,
			// help 5, block 6. This matches the summary above, not the parameter order.
			actionTable.Add(carbonWeight);
			actionTable.Add(awarenessWeight);
			actionTable.Add(CCSWeight);
			actionTable.Add(specialWeight);
			actionTable.Add(helpWeight);
			actionTable.Add(blockWeight);
			
			int checker = 0;
			// This is a cumulative walk. With carbon 2, awareness 3, CCS 0, special 1 and the rest
			// 0, the running totals are 2, 5, then 6. A temp of 4 is below 5 and returns 2; a temp
			// of 5 returns 4.
			for (int i=0;i<actionTable.Count; i++) 
			{
				if(actionTable[i] == 0)
				{
					continue;
				}
				checker += actionTable[i];
				if (temp < checker) {
					actionReturner = i + 1;
					break;
				}
			}
			
			return actionReturner;
		}
		
		/// <summary>
		/// 判斷還能不能新增其他Follower，排除已被設為Follower的以及已經被摧毀的源頭
		/// </summary>
		/// <returns><c>true</c>, if able create follower was ised, <c>false</c> otherwise.</returns>
		public bool PM_IsAbleCreateFollower()
		{
			bool findAvaliableSource = false;
			// Every city in every region is scanned without stopping early; a single living,
			// unrecorded city makes the result true.
			foreach(Region region in m_regionDictionary.Values)
			{
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					if(!PM_LeoFollower_RecordList.Contains(node.m_sourceId) && node.CityHealthPoint > 0)
					{
						findAvaliableSource = true;
					}
				}
			}
			
			return findAvaliableSource;
		}

		/// <summary>
		/// 判斷是否有已追蹤的Follower
		/// </summary>
		/// <returns><c>true</c>, if able help follower was ised, <c>false</c> otherwise.</returns>
		public bool PM_IsAbleHelpFollower()
		{
			bool isAble = false;
			
			if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER].Count > 0
			   )
			{
				isAble = true;
			}
			return isAble;
		}

		/// <summary>
		/// 判斷是否有干擾Follower
		/// </summary>
		/// <returns><c>true</c>, if able block follower was ised, <c>false</c> otherwise.</returns>
		public bool PM_IsAbleBlockFollower()
		{
			bool isAble = false;
			
			if(PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED].Count > 0
			   || PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED].Count > 0
			 )
			{
				isAble = true;
			}
			return isAble;
		}
		
		/// <summary>
		/// 回傳一個被Leo新增碳劑的城市編號，會優先從health大於0且碳劑大於0且沒被設為Follower的城市中隨機回傳
		/// 若沒有這樣的城市，會從health大於0且沒被設為Follower的城市中隨機回傳
		/// 若都沒辦法就回傳0=>代表受影響的城市不存在
		/// </summary>
		/// <returns>The new carbon follower.</returns>
		public int PM_NewCarbonFollower()
		{
			int newFollowerCity = 0;
			List<int>avaFollower = new List<int>();
			foreach(Region region in m_regionDictionary.Values)
			{
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					// The first pass prefers living, unrecorded cities that already have pollution
					// points.
					if(!PM_LeoFollower_RecordList.Contains(node.m_sourceId) && node.CityHealthPoint > 0 && node.PollutionPoints > 0)
					{
						avaFollower.Add(node.m_sourceId);
					}
				}
			}
			
			// The fallback drops the pollution condition but keeps the living and unrecorded
			// rules.
			if(avaFollower.Count == 0)
			{
				foreach(Region region in m_regionDictionary.Values)
				{
					foreach(SourceNode node in region.sourceNodeDictionary.Values)
					{
						if(!PM_LeoFollower_RecordList.Contains(node.m_sourceId) && node.CityHealthPoint > 0)
						{
							avaFollower.Add(node.m_sourceId);
						}
					}
				}
			}
			
			if(avaFollower.Count > 0)
			{
				// The pick is uniform; 0 is returned when no city passes either pass.
				newFollowerCity = avaFollower[ Random.Range (0, avaFollower.Count) ];
			}
			
			return newFollowerCity;
		}

		/// <summary>
		/// 回傳一個被Leo新增Awareness的城市編號，會優先從cityHealth高於全世界health>0城市平均值且沒被設為Follower的城市中隨機回傳
		/// 若沒那個數值以上的回傳 會從Health>0裡面回傳一個
		/// </summary>
		/// <returns>The new awareness follower.</returns>
		public int PM_NewAwarenessFollower()
		{
			int newFollowerCity = 0;
			List<int>avaFollower = new List<int>();
			long maxCityHealthPoint = -1;
			long healthPointCount = 0;
			long healthPointNodeCount = 0;
			foreach(Region region in m_regionDictionary.Values)
			{
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					if(node.CityHealthPoint > 0)
					{
						healthPointCount += node.CityHealthPoint;
						healthPointNodeCount ++;
					}
				}
			}
			// This is the average over living cities only, using integer division. Healths 10, 20
			// and 0 give 30 / 2 = 15, so only the city at 20 passes the next filter.
			// maxCityHealthPoint holds this average.
			maxCityHealthPoint = healthPointCount / healthPointNodeCount;
			foreach(Region region in m_regionDictionary.Values)
			{
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					// The test is strictly above the average, so a city exactly at it is only
					// reachable through the fallback pass.
					if(node.CityHealthPoint > maxCityHealthPoint && !PM_LeoFollower_RecordList.Contains(node.m_sourceId))
					{
						avaFollower.Add(node.m_sourceId);
					}
				}
			}	
			
			// When every unrecorded city is at or below the average, any living unrecorded city is
			// accepted.
			if(avaFollower.Count == 0)
			{
				foreach(Region region in m_regionDictionary.Values)
				{
					foreach(SourceNode node in region.sourceNodeDictionary.Values)
					{
						if(node.CityHealthPoint > 0 && !PM_LeoFollower_RecordList.Contains(node.m_sourceId))
						{
							avaFollower.Add(node.m_sourceId);
						}
					}
				}
			}
			
			if(avaFollower.Count > 0)
			{
				newFollowerCity = avaFollower[ Random.Range (0, avaFollower.Count) ];
			}
			
			return newFollowerCity;
		}

		/// <summary>
		/// 回傳一個被Leo新增CCS Follower的城市編號
		/// 會優先從regionHealth大於0且regionAwareness滿值 且 城市Health大於0的城市回傳 ,且沒被設定為Follower者回傳
		/// </summary>
		/// <returns>The new followerC.</returns>
		public int PM_NewCCSFollower()
		{
			int newFollowerCity = 0;
			List<int>avaFollower = new List<int>();
			
			
			foreach(Region region in m_regionDictionary.Values)
			{
				// Candidates come only from living regions whose research awareness has reached
				// the full MaxAwareness. There is no fallback, so 0 comes back otherwise.
				if(region.RegionHealthPoint <= 0 || region.GetRegionResearchAwarenessPoints () < region.MaxAwareness )
				{
					continue;
				}
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					if(node.CityHealthPoint > 0 && !PM_LeoFollower_RecordList.Contains(node.m_sourceId))
					{
						avaFollower.Add(node.m_sourceId);
					}
				}
			}
			
			if(avaFollower.Count > 0)
			{
				newFollowerCity = avaFollower[ Random.Range (0, avaFollower.Count) ];
			}
			
			return newFollowerCity;
		}

		/// <summary>
		/// 回傳一個被Leo新增Special Follower的城市編號
		/// 會優先從regionHealth大於0且regionSpecial尚未被設定者 且 城市Health大於0的城市回傳 ,且沒被設定為Follower者回傳
		/// </summary>
		/// <returns>The new special follower.</returns>
		public int PM_NewSpecialFollower()
		{
			int newFollowerCity = 0;
			List<int>avaFollower = new List<int>();
			
			foreach(Region region in m_regionDictionary.Values)
			{
				// Regions that already hold a special follower of either kind are skipped, so each
				// call targets a region without one.
				if(region.RegionHealthPoint <= 0 || PM_LeoSpecialFollower_List.ContainsKey(region.regionId))
				{
					continue;
				}
				foreach(SourceNode node in region.sourceNodeDictionary.Values)
				{
					if(node.CityHealthPoint > 0 && !PM_LeoFollower_RecordList.Contains(node.m_sourceId))
					{
						avaFollower.Add(node.m_sourceId);
					}
				}
			}
			
			if(avaFollower.Count > 0)
			{
				newFollowerCity = avaFollower[ Random.Range (0, avaFollower.Count) ];
			}
			
			return newFollowerCity;
		}

		/// <summary>
		/// Gets the help follower city identifier.
		/// 所有已經成為HelpFollower的城市隨機抽取一個
		/// </summary>
		/// <returns>The help follower city identifier.</returns>
		public int PM_GetHelpFollowerCityId()
		{
			int targetCityId = 0;
			
			List<int>followerCityId = new List<int>();
			
			// The cities of the four non-corrupted types are pooled into one list and one is drawn
			// uniformly; 0 means there is no follower.
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER])
			{
				followerCityId.Add(node.Key);
			}
			
			if(followerCityId.Count > 0)
			{
				targetCityId = followerCityId[ Random.Range (0, followerCityId.Count) ];
			}
			
			return targetCityId;
		}

		/// <summary>
		/// Gets the block follower city identifier.
		/// 所有已經成為BlockFollower的城市隨機抽取一個
		/// </summary>
		/// <returns>The block follower city identifier.</returns>
		public int PM_GetBlockFollowerCityId()
		{
			int targetCityId = 0;
			
			List<int>followerCityId = new List<int>();
			
			// This is the same draw over the four corrupted types. PM_IsAbleBlockFollower is true
			// exactly when this list is non-empty.
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED])
			{
				followerCityId.Add(node.Key);
			}
			
			foreach(KeyValuePair<int,float> node in PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED])
			{
				followerCityId.Add(node.Key);
			}
			
			if(followerCityId.Count > 0)
			{
				targetCityId = followerCityId[ Random.Range (0, followerCityId.Count) ];
			}
			return targetCityId;
		}
		
		public void PM_ClearFollowerList()
		{
			// Unlike Initialize, this leaves no inner dictionaries behind, so indexing any type
			// afterwards needs Initialize to rebuild them.
			PM_LeoFollower_List.Clear();
			PM_LeoFollower_RecordList.Clear();
			PM_LeoSpecialFollower_List.Clear();
		}
		
		public void PM_RecruitFollower(int recruitCity,Leo_Follower_Type followerType)
		{
			// Only the four corrupted types get a starting countdown here, with no regional
			// slowdown; any other type starts at 0.
			float initialStrength = 0;
			int regionId;
			switch(followerType)
			{
			case Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED:

				initialStrength = GlobalTable.CarbonFollowerStrength;
				break;
			case Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED:
				initialStrength = GlobalTable.AwarenessFollowerStrength;
				break;
			case Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED:
				initialStrength = GlobalTable.CCSFollowerStrength;
				break;
			case Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED:
				initialStrength = GlobalTable.SpecialFollowerStrength;
				break;
			}			
			
			// A follower of this type already in the city keeps its current countdown.
			if(!PM_LeoFollower_List[followerType].ContainsKey(recruitCity))
			{
				PM_LeoFollower_List[followerType].Add(recruitCity,initialStrength);
			}
			
			if(followerType == Leo_Follower_Type.SPECIAL_FOLLOWER || followerType == Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED)
			{
				// The region id is the hundreds of the city id: city 305 gives region 3. A later
				// special follower in the same region overwrites the stored type.
				regionId = Mathf.FloorToInt(recruitCity/100f);
				PM_LeoSpecialFollower_List[regionId] = followerType;
			}
			
			// The record list is kept free of duplicates, so RemoveCityFollower's single Remove
			// clears the city completely.
			if (!PM_LeoFollower_RecordList.Contains (recruitCity)) 
			{
				PM_LeoFollower_RecordList.Add (recruitCity);
			}
		}
		
		public void PM_RecruitFollower(int recruitCity,int followerType)
		{
			float initialStrength = 0;
			// The region id comes from the city id, as in the enum overload: city 412 gives region
			// 4.
			int regionId = Mathf.FloorToInt(recruitCity/100f);
			switch(followerType)
			{
			// Codes 2 to 4 are rewritten to the awareness, CCS and special enum values before use;
			// code 1 is cast to Leo_Follower_Type unchanged. Each code adds the region's slowdown
			// to the base strength: a base of 4 with slowdown 2 starts the countdown at 6. Any
			// other code starts at 0.
			case 1:
				initialStrength = GlobalTable.CarbonFollowerStrength + PM_GetRegionFollowerSlowDown(regionId);
				break;
			case 2:
				initialStrength = GlobalTable.AwarenessFollowerStrength + PM_GetRegionFollowerSlowDown(regionId);
				followerType = (int)Leo_Follower_Type.AWARENESS_FOLLOWER;
				break;
			case 3:
				initialStrength = GlobalTable.CCSFollowerStrength + PM_GetRegionFollowerSlowDown(regionId);
				followerType = (int)Leo_Follower_Type.CCS_FOLLOWER;
				break;
			case 4:
				initialStrength = GlobalTable.SpecialFollowerStrength + PM_GetRegionFollowerSlowDown(regionId);
				followerType = (int)Leo_Follower_Type.SPECIAL_FOLLOWER;
				break;
			}			
			
			if(!PM_LeoFollower_List[(Leo_Follower_Type)followerType].ContainsKey(recruitCity))
			{
				PM_LeoFollower_List[(Leo_Follower_Type)followerType].Add(recruitCity,initialStrength);
			}
			
			if(followerType == (int)Leo_Follower_Type.SPECIAL_FOLLOWER || followerType == (int)Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED)
			{
				regionId = Mathf.FloorToInt(recruitCity/100f);
				PM_LeoSpecialFollower_List[regionId] = (Leo_Follower_Type)followerType;
			}
			
			// After this, the same follower type value is cast to a city event type and logged,
			// and a recruit news item is added.
			if (!PM_LeoFollower_RecordList.Contains (recruitCity)) 
			{
				PM_LeoFollower_RecordList.Add (recruitCity);
			}
			
			//new log city events
			WorldManager.Instance.AddtoCityEvents ((Assets.Script.UI.CityEventType)followerType , recruitCity);
			
			//add to news list
			AddRecruitToTopNews((Leo_Follower_Type)followerType , recruitCity);
		}
		
		public void RemoveCityFollower(int destroyCity)
		{
			// The loop stops at the first type holding the city and removes it from that type and
			// from the matching city event entry.
			for(int i=0;i<9;i++)
			{
				if(PM_LeoFollower_List[(Leo_Follower_Type)i].ContainsKey(destroyCity))
				{
					PM_LeoFollower_List[(Leo_Follower_Type)i].Remove(destroyCity);
					WorldManager.Instance.RemoveFromCityEvents((Assets.Script.UI.CityEventType)i, destroyCity);
					break;
				}
			}
			
			if(PM_LeoSpecialFollower_List.ContainsKey(destroyCity))
			{
				PM_LeoSpecialFollower_List.Remove(destroyCity);
			}
			
			// Removing the record entry makes the city eligible again for the candidate searches,
			// which still require health above 0.
			if(PM_LeoFollower_RecordList.Contains(destroyCity))
			{
				PM_LeoFollower_RecordList.Remove(destroyCity);
			}
		}
		
		private void AddRecruitToTopNews(Leo_Follower_Type type, int cityId)
		{
			
			// The localization key for the city name is built from the city id.
			string CityNameLoc = "LOC_City_" + cityId.ToString ();
			int Region_Id = 0;


			// The region is found by membership rather than by dividing the id. If several regions
			// contain the city the last one wins, and 0 stays when none does.
			foreach(Region region in GetRegionDictionary().Values){
				if(region.sourceNodeDictionary.ContainsKey (cityId)){
					Region_Id = region.regionId;
				}
			}
			
			List<string> loc = new List<string>();
			
			// Only the non-corrupted types add a name key; for any other type the list holds just
			// the city key.
			switch(type)
			{
			case Leo_Follower_Type.CARBON_FOLLOWER:
				loc.Add("LOC_Leo_Follower_Carbon_Name");
				break;
			case Leo_Follower_Type.AWARENESS_FOLLOWER:
				loc.Add("LOC_Leo_Follower_Awareness_Name");
				break;
			case Leo_Follower_Type.CCS_FOLLOWER:
				loc.Add("LOC_Leo_Follower_CCS_Name");
				break;
			case Leo_Follower_Type.SPECIAL_FOLLOWER:
				loc.Add("LOC_Leo_Follower_Special_Name");
				break;
			}
			
			loc.Add(CityNameLoc);
			
			// The news entry is stamped with the current game time.
			AddToTopNewsList(Region_Id,loc,ENewsType.A,ENamePosition.FRONT,ELocType.RECRUIT_FOLLOWER,ENewsArea.BOTH,TimeManager.Instance.GameTime);

		}
		
		public int PM_ActionTimeRandomness(int timeStandard, int timeOffset , int targetCityId)
		{
			int timer = 0;
			// The +1 makes the upper bound inclusive: a standard of 5 with an offset of 2 gives 3
			// to 7.
			timer = Random.Range(timeStandard - timeOffset, timeStandard + timeOffset + 1);
			
			// A value of -1 means there is no target city, which skips the regional slowdown.
			if(targetCityId != -1)
			{
				int belongRegion = WorldManager.Instance.GetSourceBelongRegionId (targetCityId);
				
				if (AbilityManager.Instance.LearntRumorSlowdownLeo.ContainsKey(belongRegion)) {
					LearntAbility learnt = AbilityManager.Instance.LearntRumorSlowdownLeo[belongRegion];
					// A learnt slowdown in the target's region adds its slowdownLeo to the drawn
					// time.
					timer += learnt.slowdownLeo;
				}				
			}
			return timer;
		}

		public void PM_ExecuteAwarenessFollower()
		{
			var keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER].Keys);
			foreach(int node in keys)
			{
				int regionId = Mathf.FloorToInt(node/100f);
				// Only counters at exactly 0 restart, at strength + 1 plus the region's slowdown.
				// With strength 3 and slowdown 1, the counter restarts at 5.
				if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][node] == 0)
				{
					PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][node] =  globalTable.AwarenessFollowerStrength +1 + PM_GetRegionFollowerSlowDown(regionId);
				}		
			}
			
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED].Keys);
			foreach(int node in keys)
			{
				int regionId = Mathf.FloorToInt(node/100f);
				if(PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][node] == 0)
				{
					// Corrupted counters restart at strength + 1 without the regional slowdown.
					PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][node] =  globalTable.AwarenessFollowerStrength +1;
				}		
			}
		}
		
		public void PM_ExecuteCCSFollower()
		{
			var keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER].Keys);
			foreach(int node in keys)
			{
				int regionId = Mathf.FloorToInt(node/100f);

				// This follows the same restart rule as the awareness followers, using the CCS
				// strength.
				if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][node] == 0)
				{
					PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][node] =  globalTable.CCSFollowerStrength +1 + PM_GetRegionFollowerSlowDown(regionId);
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED].Keys);
			foreach(int node in keys)
			{
				int regionId = Mathf.FloorToInt(node/100f);
				if(PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][node] == 0)
				{
					// Corrupted CCS counters restart without the slowdown.
					PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][node] =  globalTable.CCSFollowerStrength +1;
				}
			}
		}

		public int PM_GetRegionFollowerSlowDown(int regionId)
		{
			int follow = 0;
			
			// Returns the learnt ability's slowdownFollower for the region, or 0 when nothing is
			// learnt there.
			if (AbilityManager.Instance.LearntRumorSlowdownLeo.ContainsKey(regionId)) {
				LearntAbility learnt = AbilityManager.Instance.LearntRumorSlowdownLeo[regionId];
				follow += learnt.slowdownFollower;
			}		
			return follow;
		}
		
		public void PM_ExecuteSpecialFollower()
		{
			var keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER].Keys);
			foreach(int node in keys)
			{
				// A counter at 0 means the follower fires now: a reaction is opened and the
				// counter restarts.
				if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][node] == 0)
				{
					int regionId = Mathf.FloorToInt(node/100f);
					int specialReactionTemplate = 0;
					// Regions 1 to 6 map to reaction types 201 to 206. Any other region leaves the
					// type at 0, and the lookup below uses key 0.
					switch(regionId)
					{
					case 1:
						specialReactionTemplate = 201;
						break;	
					case 2:
						specialReactionTemplate = 202;
						break;
					case 3:
						specialReactionTemplate = 203;
						break;
					case 4:
						specialReactionTemplate = 204;
						break;
					case 5:
						specialReactionTemplate = 205;
						break;
					case 6:
						specialReactionTemplate = 206;
						break;
					}
					
					WorldReactionData targetReaction = null;
					List<WorldReactionData> tempSpecialReaction = WorldManager.Instance.reactionDictionaryByType[specialReactionTemplate];
					List<WorldReactionData> finalistReaction = new List<WorldReactionData>();
					
					//try to find existed reaction
					for (int i = 0; i < tempSpecialReaction.Count; i++)
					{
						if(WorldManager.Instance.usedReactionList.Contains(tempSpecialReaction[i].Id))
						{
							continue;
						}
						
						if(WorldManager.Instance.GetRegionDictionary()[tempSpecialReaction[i].affectRegionId].GetRegionDestroyed())
						{
							continue;
						}
						
						// The affected region's awareness as a percentage must reach the
						// reaction's completeAwareness: an awareness of 0.4 against a threshold of
						// 50 gives 40, which is skipped.
						if(WorldManager.Instance.GetRegionDictionary()[tempSpecialReaction[i].affectRegionId].GetAwarenessPercent * 100 < tempSpecialReaction[i].completeAwareness)
						{
							continue;
						}
						
						List<int> checkAddAbilities = tempSpecialReaction[i].modifyAblities;
						bool needAdd = false;
						// A reaction is kept only if at least one of its abilities exists, isn't
						// banned and isn't learnt yet; unknown or banned ids are passed over.
						for(int j = 0; j < checkAddAbilities.Count; j++)
						{
							if(!AbilityManager.Instance.AbilityDictionary.ContainsKey(checkAddAbilities[j]))
							{
								continue;
							}
							LearntAbility ability = AbilityManager.Instance.AbilityDictionary[ checkAddAbilities[j] ];
							if(ability.IsBan)
							{
								continue;
							}
							if(!AbilityManager.Instance.LearntAbilities.Contains(ability.ID))
							{
								needAdd = true;
								break;
							}
						}
						if(!needAdd)
						{
							continue;
						}
						
						finalistReaction.Add(tempSpecialReaction[i]);
					}
					if(finalistReaction.Count > 0)
					{
						// A new WorldReactionData is filled from a uniformly drawn finalist and
						// marked with the firing city.
						targetReaction = new WorldReactionData();
						targetReaction.initializeStaticProperty(finalistReaction[ Random.Range (0, finalistReaction.Count) ]);
						targetReaction.holdCityId = node;
					}
					
					// The fallback copies the first reaction of the region's own type and
					// points it at the follower's own region.
					if(targetReaction == null)
					{
						// Only this path overrides affectRegionId.
						targetReaction = new WorldReactionData();
						targetReaction.initializeStaticProperty(WorldManager.Instance.reactionDictionaryByType[specialReactionTemplate][0]);
						targetReaction.affectRegionId = regionId;
						targetReaction.holdCityId = node;
					}
					
					if(targetReaction != null)
					{
						// governmentActionTimes is raised only from 0 to 1 here, never beyond.
						if (WorldManager.Instance.currentWorldReaction.governmentActionTimes == 0)
						{
							WorldManager.Instance.currentWorldReaction.governmentActionTimes++;
						}
						
						//Remove from usedReactionList if already exist
						if (WorldManager.Instance.usedReactionList.Contains(targetReaction.Id))
						{
							WorldManager.Instance.usedReactionList.Remove(targetReaction.Id);
						}
						// OnUpdatePerPeriod pauses special countdowns while an active
						// GOVERNMENT_ACTION reaction targets their region.
						WorldManager.Instance.activeReactionList.Add(targetReaction);
						
						NewsList.Instance.AddNewsListItem(NewsListType.GA, targetReaction.affectRegionId);
					}
					
					// The counter restarts at strength + 1 plus the slowdown after the reaction is
					// queued, including when no finalist was found.
					PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER][node] =  globalTable.SpecialFollowerStrength +1 + PM_GetRegionFollowerSlowDown(regionId);
				}
			}
			
			keys = new List<int>(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED].Keys);
			foreach(int node in keys)
			{
				if(PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][node] == 0)
				{
					int regionId = Mathf.FloorToInt(node/100f);
					int specialReactionTemplate = 0;
					// Corrupted followers use reaction types 301 to 306 and skip the awareness
					// threshold, but otherwise filter and fall back the same way.
					switch(regionId)
					{
					case 1:
						specialReactionTemplate = 301;
						break;	
					case 2:
						specialReactionTemplate = 302;
						break;
					case 3:
						specialReactionTemplate = 303;
						break;
					case 4:
						specialReactionTemplate = 304;
						break;
					case 5:
						specialReactionTemplate = 305;
						break;
					case 6:
						specialReactionTemplate = 306;
						break;
					}
					
					WorldReactionData targetReaction = null;
					List<WorldReactionData> tempSpecialReaction = WorldManager.Instance.reactionDictionaryByType[specialReactionTemplate];
					List<WorldReactionData> finalistReaction = new List<WorldReactionData>();
					
					//try to find existed reaction
					for (int i = 0; i < tempSpecialReaction.Count; i++)
					{
						if(WorldManager.Instance.usedReactionList.Contains(tempSpecialReaction[i].Id))
						{
							continue;
						}
						
						if(WorldManager.Instance.GetRegionDictionary()[tempSpecialReaction[i].affectRegionId].GetRegionDestroyed())
						{
							continue;
						}
						
						List<int> checkAddAbilities = tempSpecialReaction[i].modifyAblities;
						bool needAdd = false;
						for(int j = 0; j < checkAddAbilities.Count; j++)
						{
							if(!AbilityManager.Instance.AbilityDictionary.ContainsKey(checkAddAbilities[j]))
							{
								continue;
							}
							LearntAbility ability = AbilityManager.Instance.AbilityDictionary[ checkAddAbilities[j] ];
							if(ability.IsBan)
							{
								continue;
							}
							if(!AbilityManager.Instance.LearntAbilities.Contains(ability.ID))
							{
								needAdd = true;
								break;
							}
						}
						if(!needAdd)
						{
							continue;
						}
						
						finalistReaction.Add(tempSpecialReaction[i]);
					}
					if(finalistReaction.Count > 0)
					{
						targetReaction = new WorldReactionData();
						targetReaction.initializeStaticProperty(finalistReaction[ Random.Range (0, finalistReaction.Count) ]);
						targetReaction.holdCityId = node;
					}
					
					if(targetReaction == null)
					{
						targetReaction = new WorldReactionData();
						targetReaction.initializeStaticProperty(WorldManager.Instance.reactionDictionaryByType[specialReactionTemplate][0]);
						targetReaction.affectRegionId = regionId;
						targetReaction.holdCityId = node;
					}
					
					if(targetReaction != null)
					{
						// The chosen reaction's abilities are merged into the current world
						// reaction's required abilities without duplicates.
						for(int i = 0; i < targetReaction.modifyAblities.Count;i++)
						{
							if(!WorldManager.Instance.currentWorldReaction.requireAbilities.Contains(targetReaction.modifyAblities[i]))
							{
								WorldManager.Instance.currentWorldReaction.requireAbilities.Add(targetReaction.modifyAblities[i]);
							}
						}
						
						
						// regionRequirementTimes is raised only from 0 to 1 here.
						if (WorldManager.Instance.currentWorldReaction.regionRequirementTimes == 0)
						{
							WorldManager.Instance.currentWorldReaction.regionRequirementTimes++;
						}
						
						//Remove from usedReactionList if already exist
						if (WorldManager.Instance.usedReactionList.Contains(targetReaction.Id))
						{
							WorldManager.Instance.usedReactionList.Remove(targetReaction.Id);
						}
						WorldManager.Instance.activeReactionList.Add(targetReaction);
						
						// A region requirement news item is posted for the reaction's region.
						NewsList.Instance.AddNewsListItem(NewsListType.RR, targetReaction.affectRegionId);
					}
					
					// The counter restarts at strength + 1 without the regional slowdown.
					PM_LeoFollower_List[Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED][node] =  globalTable.SpecialFollowerStrength +1;
				}
			}
		}
		
		public override Dictionary<string, object> Serialize(SerializationContext context)
		{
			Dictionary<string, object> tempData = new Dictionary<string, object>();
			// The base dictionary is reused, and the follower collections are stored by reference
			// alongside the bribe counter.
			tempData = base.Serialize(context);

			//PM_LeoFollower_RecordList
			tempData[T(SaveLoadItem.LEO_FOLLOWER_RECORDLIST)] = PM_LeoFollower_RecordList;
			
			//PM_LeoSpecialFollower_List
			tempData[T(SaveLoadItem.LEOSPECIALFOLLOWER_LIST)] = PM_LeoSpecialFollower_List;
			
			tempData[T(SaveLoadItem.LEOFOLLOWER_LIST)] = PM_LeoFollower_List;
			
			tempData[T(SaveLoadItem.BRIBETIMES)] = bribeTimes;

			return tempData;
		}
		
		public override void Deserialize(SerializationContext context, CWDictionary<string, object> data)
		{
			base.Deserialize(context, data);

			// Saved values come back as generic objects, so each one is converted. Entries are
			// appended to whatever the record list already holds, and a missing or non-list entry
			// adds nothing.
			List<object> temp = data[T(SaveLoadItem.LEO_FOLLOWER_RECORDLIST)] as List<object>;
			for(int i = 0;temp != null && i < temp.Count ;i++)
			{
				PM_LeoFollower_RecordList.Add(System.Convert.ToInt32(temp[i]));
			}
			Dictionary<string,object> temp1 = data[T(SaveLoadItem.LEOSPECIALFOLLOWER_LIST)] as Dictionary<string,object>;
			if(temp1 != null)	
			{
				foreach(KeyValuePair<string , object> keyValue in temp1)
				{
					// Keys are region ids stored as strings; values are follower types parsed back
					// by Enum.Parse from their string form.
					var follow_type = (Leo_Follower_Type)System.Enum.Parse(typeof(Leo_Follower_Type), System.Convert.ToString(keyValue.Value));
					PM_LeoSpecialFollower_List.Add (System.Convert.ToInt32(keyValue.Key), follow_type);
				}
			}
			
			// The type map is rebuilt only from the saved types, so a type absent from the save
			// gets no inner dictionary.
			PM_LeoFollower_List.Clear();
			Dictionary<string,object> temp2 = data[T(SaveLoadItem.LEOFOLLOWER_LIST)] as Dictionary<string,object>;
			if (temp2 != null)
			{
				foreach(KeyValuePair<string , object> kvpFollower in temp2)
				{
					var follower_type = (Leo_Follower_Type)System.Enum.Parse(typeof(Leo_Follower_Type), kvpFollower.Key);
					var followerDict = kvpFollower.Value as Dictionary<string,object>;
					var tempFollowerDict = new Dictionary<int, float>();
					foreach(KeyValuePair<string , object> kvpFollowerCountDown in followerDict)
					{
						// City ids and countdowns are converted back from their stored key and
						// value forms.
						tempFollowerDict.Add(System.Convert.ToInt32(kvpFollowerCountDown.Key) , System.Convert.ToSingle(kvpFollowerCountDown.Value));						
					}
					PM_LeoFollower_List.Add (follower_type, tempFollowerDict);
				}
			}
			// The bribe counter is restored last; Convert.ToInt32 accepts any numeric form the
			// loader produced.
			bribeTimes = System.Convert.ToInt32(data[T(SaveLoadItem.BRIBETIMES)]);
		}
	}
}

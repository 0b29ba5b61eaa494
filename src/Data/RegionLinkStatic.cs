/*
 * Reads a culture link value for every ordered pair of regions 1 through 6 from static table rows
 * into a 7 by 7 matrix, and records each pair with a positive value in a forward and a reverse
 * link dictionary. Load fills both dictionaries, the getters hand out the live dictionaries
 * themselves, and Unload empties them. Load only appends, so Unload has to run before a repeated
 * Load to keep the lists free of repeated ids.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;

namespace Assets.Script.Data
{
	public static class RegionLinkStatic
	{
		public const int MAX_REGION_ID = 6;
		/// <summary>
		/// Sized MAX_REGION_ID + 1 so region ids index it directly; row and column 0 are never read
		/// from the table and Load sets them to -1.
		/// </summary>
		public static readonly float[,] culture = new float[7, 7];
		public static readonly float[,] economic = new float[7, 7];

		/// <summary>
		/// Key: Src RegionId; Value: Dst RegionId List
		/// </summary>
		private static Dictionary<int, List<int>> _regionCulturalLinkDic = new Dictionary<int, List<int>>();

		/// <summary>
		/// Key: Dst RegionId; Value: Src RegionId List
		/// </summary>
		private static Dictionary<int, List<int>> _regionCulturalRevLinkDic = new Dictionary<int, List<int>>();
		public static Dictionary<int, List<int>> GetRegionCulturalLinkDic()
		{
			return _regionCulturalLinkDic;
		}
		public static Dictionary<int, List<int>> GetRegionCulturalRevLinkDic()
		{
			return _regionCulturalRevLinkDic;
		}

		/// <summary>
		/// Adds one link to both dictionaries and creates a key's list on its first use, so the
		/// reverse map mirrors the forward one.
		/// </summary>
		private static void _SetCulturalRegionLinkDic(int srcRegionId, int dstRegionId)
		{
			if (_regionCulturalLinkDic.ContainsKey(srcRegionId))
			{
				_regionCulturalLinkDic[srcRegionId].Add(dstRegionId);
			}
			else
			{
				_regionCulturalLinkDic.Add(srcRegionId, new List<int>());
				_regionCulturalLinkDic[srcRegionId].Add(dstRegionId);
			}

			if (_regionCulturalRevLinkDic.ContainsKey(dstRegionId))
			{
				_regionCulturalRevLinkDic[dstRegionId].Add(srcRegionId);
			}
			else
			{
				_regionCulturalRevLinkDic.Add(dstRegionId, new List<int>());
				_regionCulturalRevLinkDic[dstRegionId].Add(srcRegionId);
			}
		}

		public static void Load()
		{
			RegionCultureLinkTableStatic nTable = null;
			System.Type nType = typeof(RegionCultureLinkTableStatic);
			for (int i = 0; i < culture.GetLength(0); ++i)
			{
				for (int j = 0; j < culture.GetLength(1); ++j)
				{
					if (i < 1 || i > MAX_REGION_ID || j < 1 || j > MAX_REGION_ID)
					{
						culture[i, j] = -1;
						continue;
					}
					nTable = Singleton<StaticDataManager>.Instance.Get<RegionCultureLinkTableStatic>(i);
					// Column j picks a property by name, e.g. j = 3 reads RegionId003; the cast
					// needs that property to hold a float.
					PropertyInfo tPi = nType.GetProperty(string.Format("RegionId0{0:D2}", j));
					culture[i, j] = (float)tPi.GetValue(nTable, null);
					if (culture[i, j] > 0)
					{
						_SetCulturalRegionLinkDic(i, j);
					}
				}
			}
		}

		public static void Unload()
		{
			_regionCulturalLinkDic.Clear();
			_regionCulturalRevLinkDic.Clear();
		}
	}
}

/*
 * Cluster data variant whose only change is the algorithm: the override installs
 * BlockClusterAlgorithm_Scenario2, which the base constructor creates through its virtual hook.
 */
using UnityEngine;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

using Assets.Script.Manager;

namespace Assets.Script.Data
{
    public class BlockClusterData_Scenario2 : BlockClusterData
    {
        public BlockClusterData_Scenario2(): base() { }
        protected override void _InitClusterAlgorithm()
        {
            clusterAlgorithm = new BlockClusterAlgorithm_Scenario2();
        }
    }
}

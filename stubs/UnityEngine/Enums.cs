// Stand-in for UnityEngine.SystemLanguage and UnityEngine.NetworkReachability (Unity engine).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public enum NetworkReachability
    {
        /// <summary>
        /// Unity also defines ReachableViaCarrierDataNetwork and ReachableViaLocalAreaNetwork.
        /// </summary>
        NotReachable = 0
    }
}

/*
 * Holds thirteen prefab references, one for each effect named by its field, assigned in the
 * Inspector through SerializeField; the class has no methods, so nothing here reads or spawns
 * them.
 */
using UnityEngine;
using Assets.Script.UI;
using Assets.Script.Localization;
using DataTrack;

namespace Assets.Script.TestScripts
{
    public class Test_DebugCanvas : MonoBehaviour
    {
		[SerializeField]
		GameObject _coldPrefab;

		[SerializeField]
		GameObject _debrisFlowPrefab;

		[SerializeField]
		GameObject _droughtPrefab;

		[SerializeField]
		GameObject _faminePrefab;

		[SerializeField]
		GameObject _floodPrefab;

		[SerializeField]
		GameObject _hotPrefab;

		[SerializeField]
		GameObject _pestilencePrefab;

		[SerializeField]
		GameObject _riotPrefab;

		[SerializeField]
		GameObject _sandStormPrefab;

		[SerializeField]
		GameObject _typhoonPrefab;

		[SerializeField]
		GameObject _warPrefab;

		[SerializeField]
		GameObject _wildFirePrefab;

		[SerializeField]
		GameObject _hotAirPrefab;
	}
}

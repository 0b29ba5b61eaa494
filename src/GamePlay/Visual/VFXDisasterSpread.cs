using System;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// Marker of a disaster on its way to another block or city: it travels from the source to
    /// the target while game time runs, arriving as the delayed disaster appears.
    /// </summary>
    public class VFXDisasterSpread : MonoBehaviour
    {
        private enum SaveLoadItem
        {
            STARTPOSITION,
            ENDPOSITION,
            TOTALROUNDS,
            PASSEDROUNDS
        }

        string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        private Vector3 _startPosition;
        private Vector3 _endPosition;
        private int _totalRounds;
        private float _passedRounds;

        /// <summary>
        /// Starts the trip: leftDelayRound periods from start to end, passedRounds of them
        /// already gone.
        /// </summary>
        public void Initialize(Vector3 startPosition, Vector3 endPosition, int leftDelayRound, float passedRounds)
        {
            _startPosition = startPosition;
            _endPosition = endPosition;
            _totalRounds = leftDelayRound;
            _passedRounds = passedRounds;
            _Place();
        }

        private void Update()
        {
            if (TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_ON)
            {
                return;
            }
            _passedRounds += Time.deltaTime / TimeManager.Instance.GetTimeUpdateInterval();
            _Place();
        }

        /// <summary>
        /// On the line from start to end at the share of the trip done (at the end when there is
        /// no delay), facing the globe centre.
        /// </summary>
        private void _Place()
        {
            float rate = _totalRounds > 0 ? Mathf.Clamp01(_passedRounds / _totalRounds) : 1f;
            transform.position = Vector3.Lerp(_startPosition, _endPosition, rate);
            transform.LookAt(GameConstConfig.earthcenter);
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            var rev = new Dictionary<string, object>();
            rev[T(SaveLoadItem.STARTPOSITION)] = SequenceData.VectorToList(_startPosition);
            rev[T(SaveLoadItem.ENDPOSITION)] = SequenceData.VectorToList(_endPosition);
            rev[T(SaveLoadItem.TOTALROUNDS)] = _totalRounds;
            rev[T(SaveLoadItem.PASSEDROUNDS)] = _passedRounds;
            return rev;
        }

        /// <summary>
        /// Reads the trip back without placing anything, as the loaded copy has no object yet.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _startPosition = SequenceData.ListToVector(data[T(SaveLoadItem.STARTPOSITION)]);
            _endPosition = SequenceData.ListToVector(data[T(SaveLoadItem.ENDPOSITION)]);
            _totalRounds = Convert.ToInt32(data[T(SaveLoadItem.TOTALROUNDS)]);
            _passedRounds = Convert.ToSingle(data[T(SaveLoadItem.PASSEDROUNDS)]);
        }
    }
}

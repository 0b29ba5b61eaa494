using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Script.Cameras;
using Assets.Script.Manager;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// A character on the globe (Leo or the player's): the city it stays in and the one before,
    /// where it is heading, the moves it has left and whether it is shown. Clicks on it go to
    /// onPointerClick.
    /// </summary>
    public abstract class BaseCharacter : MonoBehaviour, IPointerClickHandler
    {
        private enum SaveLoadItem
        {
            ACTIVESTATE = 0,
            STAYSOURCEID,
            PRESTAYSOURCEID,
            MOVINGTIMELEFT,
            REBIRTHTIMECOUNT
        }

        /// <summary>
        /// Radius of the sphere around the Earth's centre the character moves on.
        /// </summary>
        public float DistanceFromEarthCenter = 66f;
        /// <summary>
        /// 0 hidden, 1 preparing, 2 acting.
        /// </summary>
        public int ActiveState;
        public int StaySourceId = -1;
        public int PreStaySourceId = -1;
        /// <summary>
        /// Periods left before a hidden character may come back.
        /// </summary>
        public int ReBirthTimeCount;
        /// <summary>
        /// Where it is heading; (-1, -1, -1) when it is not travelling.
        /// </summary>
        public Vector3 TargetPosition = new Vector3(-1, -1, -1);
        public float xOffset;
        public float yOffset;
        /// <summary>
        /// The city it stays in, as last looked up.
        /// </summary>
        public SourceNode cityObj;

        protected float _travelSpeed;
        protected int movingTimeLeft;

        public event Action<PointerEventData> onPointerClick;

        public int MovingTimeLeft
        {
            get { return movingTimeLeft; }
            set { movingTimeLeft = value; }
        }

        public abstract void Initialize();

        public abstract void Reset();

        /// <summary>
        /// Applies the character's offsets to its target.
        /// </summary>
        public abstract void RealizePosition();

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the character if it is on the globe (ActiveState above 0).
        /// </summary>
        public void Show()
        {
            if (ActiveState > 0)
                gameObject.SetActive(true);
        }

        /// <summary>
        /// The character now stays in sourceId; the city it stayed in before is kept.
        /// </summary>
        public virtual void SetPreStayId(int sourceId)
        {
            PreStaySourceId = StaySourceId;
            StaySourceId = sourceId;
            cityObj = WorldManager.Instance.GetSourceNode(sourceId);
        }

        public int GetStayRegionId()
        {
            return WorldManager.Instance.GetSourceBelongRegionId(StaySourceId);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onPointerClick != null)
                onPointerClick(eventData);
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.ACTIVESTATE)] = ActiveState;
            data[T(SaveLoadItem.STAYSOURCEID)] = StaySourceId;
            data[T(SaveLoadItem.PRESTAYSOURCEID)] = PreStaySourceId;
            data[T(SaveLoadItem.MOVINGTIMELEFT)] = movingTimeLeft;
            data[T(SaveLoadItem.REBIRTHTIMECOUNT)] = ReBirthTimeCount;
            return data;
        }

        /// <summary>
        /// Puts the character back in the city it stayed in, shown if it was on the globe.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            ActiveState = Convert.ToInt32(data[T(SaveLoadItem.ACTIVESTATE)]);
            StaySourceId = Convert.ToInt32(data[T(SaveLoadItem.STAYSOURCEID)]);
            PreStaySourceId = Convert.ToInt32(data[T(SaveLoadItem.PRESTAYSOURCEID)]);
            movingTimeLeft = Convert.ToInt32(data[T(SaveLoadItem.MOVINGTIMELEFT)]);
            ReBirthTimeCount = Convert.ToInt32(data[T(SaveLoadItem.REBIRTHTIMECOUNT)]);
            cityObj = WorldManager.Instance.GetSourceNode(StaySourceId);
            TargetPosition = new Vector3(-1, -1, -1);
            if (cityObj != null)
            {
                Vector3 center = CameraControl.Instance.EarthCenterPosition;
                transform.position = center - (center - cityObj.transform.position).normalized * DistanceFromEarthCenter;
            }
            gameObject.SetActive(ActiveState > 0);
        }
        #endregion
    }
}

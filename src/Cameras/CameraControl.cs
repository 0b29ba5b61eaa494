using System;
using System.Collections;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.Cameras
{
    /// <summary>
    /// The camera rig around the globe ("CameraObject"): its container ("CameraContainer") orbits
    /// the Earth's centre with the Earth camera looking at it, and the camera's field of view,
    /// between MinSize and MaxSize, is the zoom. It moves smoothly to look at points of the globe,
    /// shakes, plays the sea-level-rising views, and turns slowly on the title screen and while a
    /// start region is being chosen.
    /// </summary>
    public class CameraControl : MonoBehaviour
    {
        public enum ECameraType
        {
            TargetCamera,
            UICamera,
            EarthUICamera
        }

        private static CameraControl _instance;

        public static CameraControl Instance
        {
            get { return _instance; }
        }

        #region Scene references
        public Transform cameraContainer;
        public Camera targetCamera;
        public Camera uiCamera;
        public Camera earthUICamera;
        public Camera popupCamera;
        #endregion

        #region Settings
        public float MinSize = 25f;
        public float MaxSize = 70f;
        /// <summary>
        /// Distance of the container from the Earth's centre; the container's own distance when it
        /// starts away from the centre.
        /// </summary>
        public float cameraDistance = 200f;
        /// <summary>
        /// Seconds a camera move takes.
        /// </summary>
        public float moveTime = 0.5f;
        public float shakeTime = 0.5f;
        public float shakeStrength = 0.5f;
        /// <summary>
        /// Degrees per second the rig turns while sightseeing.
        /// </summary>
        public float sightseeingSpeed = 5f;
        /// <summary>
        /// Seconds each sea-level-rising view is held, and where each looks from.
        /// </summary>
        public float seaLevelViewTime = 3f;
        public Vector3 seaLevelRisingDirection1 = new Vector3(0f, 1f, -1f);
        public Vector3 seaLevelRisingDirection2 = new Vector3(0f, -1f, -1f);
        #endregion

        /// <summary>
        /// Turning slowly while the player picks a start region.
        /// </summary>
        public bool InSightseeing;
        /// <summary>
        /// False on the title screen, where the rig turns by itself.
        /// </summary>
        public bool IsInGame = true;

        public bool IsInTutorialMoving { get; private set; }
        public bool IsInCameraOperation { get; private set; }
        public bool IsInCameraShake { get; private set; }

        private Coroutine _moveRoutine;
        private Coroutine _shakeRoutine;
        private Vector3 _cameraLocalPosition;

        public Vector3 EarthCenterPosition
        {
            get
            {
                WorldManager world = WorldManager.Instance;
                return world != null && world.m_planetEarth != null ? world.m_planetEarth.position : GameConstConfig.earthcenter;
            }
        }

        public Vector3 vectorEarthToCamera
        {
            get { return cameraContainer.position - EarthCenterPosition; }
        }

        /// <summary>
        /// Registers the rig and finds the cameras the scene did not assign: "CameraContainer"
        /// below this object with "EarthCamera" in it, and the "UICamera", "EarthUICamera" and
        /// "PopupCamera" objects. A container left at the Earth's centre is moved out to
        /// cameraDistance.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            if (cameraContainer == null)
                cameraContainer = transform.Find("CameraContainer") != null ? transform.Find("CameraContainer") : transform;
            if (targetCamera == null)
                targetCamera = cameraContainer.Find("EarthCamera") != null ? cameraContainer.Find("EarthCamera").GetComponent<Camera>() : Camera.main;
            if (uiCamera == null)
                uiCamera = _FindCamera("UICamera");
            if (earthUICamera == null)
                earthUICamera = _FindCamera("EarthUICamera");
            if (popupCamera == null)
                popupCamera = _FindCamera("PopupCamera");
            if (vectorEarthToCamera.magnitude > 0f)
            {
                cameraDistance = vectorEarthToCamera.magnitude;
                return;
            }
            cameraContainer.position = EarthCenterPosition - Vector3.forward * cameraDistance;
            cameraContainer.LookAt(EarthCenterPosition);
        }

        private void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        private static Camera _FindCamera(string objectName)
        {
            GameObject found = GameObject.Find(objectName);
            return found != null ? found.GetComponent<Camera>() : null;
        }

        private void Update()
        {
            if (!IsInCameraOperation && (InSightseeing || !IsInGame))
            {
                Vector3 direction = Quaternion.AngleAxis(sightseeingSpeed * Time.deltaTime, Vector3.up) * vectorEarthToCamera;
                _PlaceCamera(direction.normalized, targetCamera.fieldOfView);
            }
        }

        #region Moves
        /// <summary>
        /// Turns the rig to look at a point of the globe at that zoom; false (and no move) when it
        /// already does.
        /// </summary>
        public bool SetCameraLookEarthPosition(Vector3 position, float fieldOfView)
        {
            Vector3 direction = (position - EarthCenterPosition).normalized;
            fieldOfView = Mathf.Clamp(fieldOfView, MinSize, MaxSize);
            if (Vector3.Angle(vectorEarthToCamera, direction) < 1f && Mathf.Abs(targetCamera.fieldOfView - fieldOfView) < 0.5f)
                return false;
            _StartMove(direction, fieldOfView, null, false);
            return true;
        }

        /// <summary>
        /// Moves to look at a point; IsInTutorialMoving stays true until the move ends (unless
        /// isTutorialMoving is false), then onFinish runs.
        /// </summary>
        public void SetCameraLookAt(Vector3 position, float fieldOfView, Action onFinish = null, bool isTutorialMoving = true)
        {
            _StartMove((position - EarthCenterPosition).normalized, Mathf.Clamp(fieldOfView, MinSize, MaxSize), onFinish, isTutorialMoving);
        }

        /// <summary>
        /// Lets the globe go: zooms out to MaxSize when isZoomOut, smoothly or at once.
        /// </summary>
        public void ReleaseCamera(bool isZoomOut, bool isSmooth)
        {
            InSightseeing = false;
            float fieldOfView = isZoomOut ? MaxSize : targetCamera.fieldOfView;
            if (isSmooth)
            {
                _StartMove(vectorEarthToCamera.normalized, fieldOfView, null, false);
                return;
            }
            if (_moveRoutine != null)
                StopCoroutine(_moveRoutine);
            IsInCameraOperation = false;
            IsInTutorialMoving = false;
            _PlaceCamera(vectorEarthToCamera.normalized, fieldOfView);
        }

        public void StartSeaLevelRisingSequence1()
        {
            StartCoroutine(_SeaLevelRising(seaLevelRisingDirection1));
        }

        public void StartSeaLevelRisingSequence2()
        {
            StartCoroutine(_SeaLevelRising(seaLevelRisingDirection2));
        }

        /// <summary>
        /// Holds the world in sequence mode while the camera shows where the sea rises, then lets
        /// it go.
        /// </summary>
        private IEnumerator _SeaLevelRising(Vector3 direction)
        {
            WorldManager.Instance.IsSequenceStart = true;
            _StartMove(direction.normalized, MinSize, null, true);
            while (IsInCameraOperation)
                yield return null;
            yield return new WaitForSeconds(seaLevelViewTime);
            ReleaseCamera(true, true);
            while (IsInCameraOperation)
                yield return null;
            WorldManager.Instance.IsSequenceStart = false;
        }

        private void _StartMove(Vector3 direction, float fieldOfView, Action onFinish, bool isTutorialMoving)
        {
            InSightseeing = false;
            if (_moveRoutine != null)
                StopCoroutine(_moveRoutine);
            _moveRoutine = StartCoroutine(_MoveTo(direction, fieldOfView, onFinish, isTutorialMoving));
        }

        /// <summary>
        /// Turns the container about the Earth's centre to the new direction while zooming.
        /// </summary>
        private IEnumerator _MoveTo(Vector3 direction, float fieldOfView, Action onFinish, bool isTutorialMoving)
        {
            IsInCameraOperation = true;
            IsInTutorialMoving = isTutorialMoving;
            Vector3 start = vectorEarthToCamera.normalized;
            Vector3 axis = Vector3.Cross(start, direction);
            if (axis.sqrMagnitude < 1e-6f)
                axis = Vector3.Cross(start, Mathf.Abs(start.y) < 0.99f ? Vector3.up : Vector3.right);
            float angle = Vector3.Angle(start, direction);
            float startFieldOfView = targetCamera.fieldOfView;
            for (float t = 0f; t < moveTime; t += Time.deltaTime)
            {
                _PlaceCamera(Quaternion.AngleAxis(angle * t / moveTime, axis) * start, Mathf.Lerp(startFieldOfView, fieldOfView, t / moveTime));
                yield return null;
            }
            _PlaceCamera(direction, fieldOfView);
            IsInCameraOperation = false;
            IsInTutorialMoving = false;
            if (onFinish != null)
                onFinish();
        }

        private void _PlaceCamera(Vector3 direction, float fieldOfView)
        {
            cameraContainer.position = EarthCenterPosition + direction * cameraDistance;
            cameraContainer.LookAt(EarthCenterPosition);
            targetCamera.fieldOfView = fieldOfView;
        }
        #endregion

        #region Shake
        public void ShakeScreen(bool isShake)
        {
            if (_shakeRoutine != null)
            {
                StopCoroutine(_shakeRoutine);
                targetCamera.transform.localPosition = _cameraLocalPosition;
                IsInCameraShake = false;
                _shakeRoutine = null;
            }
            if (isShake)
                _shakeRoutine = StartCoroutine(_Shake());
        }

        private IEnumerator _Shake()
        {
            IsInCameraShake = true;
            _cameraLocalPosition = targetCamera.transform.localPosition;
            for (float t = 0f; t < shakeTime; t += Time.deltaTime)
            {
                Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * shakeStrength;
                targetCamera.transform.localPosition = _cameraLocalPosition + offset;
                yield return null;
            }
            targetCamera.transform.localPosition = _cameraLocalPosition;
            IsInCameraShake = false;
            _shakeRoutine = null;
        }
        #endregion
    }
}

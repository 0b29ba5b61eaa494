/*
 * Moves the player character over a sphere around the camera's earth center toward a target
 * position, flipping its 2D Plane to face the direction of travel. OnUpdate follows the same step
 * as the Leo character: project the target onto the sphere, step at the travel speed, snap when
 * close or past, then face the center at the fixed distance. Reset restores ids, moving time and
 * target and hides the character, and SetPreStayId records each region the player stays in.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Cameras;
using Assets.Script.Utilities;

using UnityEngine.EventSystems;
namespace Assets.Script.Data
{
public class CharacterPlayer : BaseCharacter
{
    public GameObject Plane; //adjust 2d character rotation
    public GameObject Shining;

    public void OnUpdate(float deltaTime)
    {
        float scalePercentage = 1.5f;
        transform.localScale = new Vector3(scalePercentage, scalePercentage, 1);

        if (TargetPosition.z != -1)
        {
            // constraint DistanceFromEarthCenter
            Vector3 vectorFromEarthCenter = CameraControl.Instance.EarthCenterPosition - TargetPosition;
            if (vectorFromEarthCenter.magnitude != DistanceFromEarthCenter)
            {
                TargetPosition = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - TargetPosition).normalized * DistanceFromEarthCenter;
            }
            Vector3 directionToTarget = TargetPosition - transform.localPosition;

            // Travel toward positive x turns the Plane 180 degrees about Y, mirroring the sprite;
            // otherwise it faces the default way.
            if (directionToTarget.x > 0)
            {
                Plane.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                Plane.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            Vector3 travelSpeedVector = directionToTarget.normalized * _travelSpeed;
            transform.Translate(travelSpeedVector * deltaTime, Space.World);

            //check overshot
            Vector3 directionAfterTravel = TargetPosition - transform.position;
            // A sign flip in x means the step went past the target; either that or being within
            // 0.2 units snaps the character there and clears the target to z -1.
            bool xOvershot = (directionAfterTravel.x * directionToTarget.x < 0);

            if (directionAfterTravel.magnitude < 0.2f || xOvershot)
            {
                transform.position = TargetPosition;
                TargetPosition = new Vector3(-1, -1, -1);
            }
            // The Shining object is switched off on both branches.
            Shining.SetActive(false);
        }else{
            Shining.SetActive(false);
        }
        transform.LookAt(CameraControl.Instance.EarthCenterPosition);
        transform.position = CameraControl.Instance.EarthCenterPosition - transform.forward.normalized * DistanceFromEarthCenter;
    }

    public bool IsTraveling
    {
        get
        {
            return TargetPosition.z != -1;
        }
    }

    /// <summary>
    /// The target shifts by xOffset and yOffset in the frame of a temporary object at the target
    /// looking at the earth center; Reset sets xOffset to 5.
    /// </summary>
    public override void RealizePosition()
    {
        if (IsTraveling)
        {
            GameObject test = new GameObject();
            test.transform.position = TargetPosition;
            test.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
            test.transform.Translate(new Vector3(xOffset, yOffset, 0), Space.Self);
            TargetPosition = test.transform.position;
            DestroyImmediate(test);
        }
    }

    public override void Initialize()
    {
        WorldManager.Instance.InitializeObjectPlaySpeed(gameObject);
        Reset();
    }
    public override void Reset()
    {
        PreStaySourceId = -1;
        StaySourceId = -1;
        ActiveState = 0;
        // Unlike Leo, the moving time is refilled on every Reset, from evilMovingLimit.
        movingTimeLeft = CharacterManager.Instance.evilMovingLimit;
        Plane.SetActive(false);
        TargetPosition = new Vector3(-1, -1, -1);
        _travelSpeed = GetTravelSpeed();

        onPointerClick += OnClick;
        xOffset = 5;
        Hide();
    }

    public void OnClick(PointerEventData eventData)
    {

    }

    public float GetTravelSpeed()
    {
        return CharacterManager.Instance.characterMoveSpeed;
    }

    public override void SetPreStayId(int sourceId)
    {
        base.SetPreStayId(sourceId);

        //add travelRegion
        int currentPlayerRegionId = GetStayRegionId();
        if (!CharacterManager.Instance.PlayerTraveledRegion.Contains(currentPlayerRegionId))
        {
            CharacterManager.Instance.PlayerTraveledRegion.Add(currentPlayerRegionId);
        }
    }

    public void UpdateStay()
    {

    }
}
}

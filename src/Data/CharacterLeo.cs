/*
 * Moves a character over a sphere around the camera's earth center toward a target position, where
 * a z of -1 means no target, and resets and hides it with a rebirth countdown. Each OnUpdate
 * projects the target onto the sphere, steps toward it, snaps on arrival, then places the
 * character back on the sphere facing the center. IsLeoTakeEffectOnCity reports whether its stay
 * at a city counts for that city's region.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Cameras;

namespace Assets.Script.Data
{
public class CharacterLeo : BaseCharacter
{
    public LeoState currentState;
    public float Influence;

    public void OnUpdate(float deltaTime)
    {
        float scalePercentage = 1.5f;
        transform.localScale = new Vector3(scalePercentage, scalePercentage, 1);

        // Any target whose z is exactly -1 counts as no target.
        if (TargetPosition.z != -1)
        {
            // constraint DistanceFromEarthCenter
            Vector3 vectorFromEarthCenter = CameraControl.Instance.EarthCenterPosition - TargetPosition;
            // The target is pulled onto the sphere of radius DistanceFromEarthCenter along its
            // line from the center.
            if (vectorFromEarthCenter.magnitude != DistanceFromEarthCenter)
            {
                TargetPosition = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - TargetPosition).normalized * DistanceFromEarthCenter;
            }
            Vector3 directionToTarget = TargetPosition - transform.localPosition;

            Vector3 travelSpeedVector = directionToTarget.normalized * _travelSpeed;
            transform.Translate(travelSpeedVector * deltaTime, Space.World);

            //check overshot
            Vector3 directionAfterTravel = TargetPosition - transform.position;
            bool xOvershot = (directionAfterTravel.x * directionToTarget.x < 0);

            // Arrival means being within 0.2 units or a sign flip in the x offset, which shows the
            // step passed the target; the target is then cleared.
            if (directionAfterTravel.magnitude < 0.2f || xOvershot)
            {
                transform.position = TargetPosition;
                TargetPosition = new Vector3(-1, -1, -1);
            }
        }

        // Runs every frame, moving or not, so the character faces the center and sits exactly
        // DistanceFromEarthCenter from it.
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
    /// Applies xOffset and yOffset in the frame of a temporary object placed at the target and
    /// facing the center, so the offset lies perpendicular to the direction toward the center
    /// rather than along world axes.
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
        // movingTimeLeft is set only here, not in Reset.
        movingTimeLeft = CharacterManager.Instance.LeoMovingLimit;
        WorldManager.Instance.InitializeObjectPlaySpeed(gameObject);
        Reset();
    }
    public override void Reset()
    {
        PreStaySourceId = -1;
        StaySourceId = -1;
        ActiveState = 0;
        TargetPosition = new Vector3(-1, -1, -1);
        _travelSpeed = GetTravelSpeed();
        xOffset = 0;
        yOffset = 0;
        Hide();
    }

    public void OnClick(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public float GetTravelSpeed()
    {
        return CharacterManager.Instance.characterMoveSpeed;
    }

    public override void Hide()
    {
        base.Hide();
        ReBirthTimeCount = WorldManager.Instance.PM_LeoCountdownTime;
    }

    public bool IsLeoTakeEffectOnCity(int cityId)
    {
        bool isLeoTakeEffect = true;
        
        if (StaySourceId != cityId)
            isLeoTakeEffect = false;
        else if (StaySourceId == cityId)
        {
            // Returns true only when the character stays at this city and the city's region has a
            // leoPollutionChangeValue above 0.
            Region leoRegion = WorldManager.Instance.GetSourceNode(cityId).BelongedRegion;
            if (leoRegion.leoPollutionChangeValue <= 0)
            {
                isLeoTakeEffect = false;
            }
        }  
        return isLeoTakeEffect;
    }
}
}

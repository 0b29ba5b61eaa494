/*
 * Declares the payload types for events raised through EventManager; each type derives from
 * EventArgs and carries public fields that its constructor fills, with -1 as the default for
 * several id fields. Handlers read the fields directly; for example,
 * DisasterSequenceManager.OnDisasterEnd reads the ending disaster's SequenceId from
 * DisasterEndEventArgs and answers with DisasterSequenceEndEventArgs holding that sequence's
 * summary data. Constructor parameter order differs between types, so callers must match each
 * signature rather than the field order.
 */
using Assets.Script.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using Assets.Script.Skill;
using Assets.Script.Utilities;
using Talent = Assets.Script.Data.Talent;
using DisasterSequenceGeneralData = Assets.Script.Manager.DisasterSequenceGeneralData;

namespace Assets.Script.Manager
{
    #region EventArgs
    /// <summary>
    /// The parameterless constructor leaves regionId at -1; the other constructor sets the clicked
    /// region directly.
    /// </summary>
    public class ClickOnWorldEventArgs : EventArgs
    {
        public int regionId = -1;
        public ClickOnWorldEventArgs()
        {
            regionId = -1;
        }
        public ClickOnWorldEventArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }

    /// <summary>
    /// The constructor takes current before previous, the reverse of GameStateChangeEventArgs; the
    /// parameterless constructor leaves both at Phase1.
    /// </summary>
    public class GamePhaseChangeEventArgs : EventArgs
    {
        public GamePhase current = GamePhase.Phase1;
        public GamePhase previous = GamePhase.Phase1;
        public GamePhaseChangeEventArgs()
        {

        }

        public GamePhaseChangeEventArgs(GamePhase current, GamePhase previous)
        {
            this.previous = previous;
            this.current = current;
        }
    }

    /// <summary>
    /// Carries the region and block under a click together with Unity's pointer data for that
    /// click.
    /// </summary>
    public class EarthClickEventArgs : EventArgs
    {
        //for "click earth" event
        public Region region;
        public Block block;
        public PointerEventData pointerData;

        public EarthClickEventArgs(Region region, Block block, PointerEventData pointerData)
        {
            this.region = region;
            this.block = block;
            this.pointerData = pointerData;
        }
    }

    /// <summary>
    /// Pointer press on the earth; EarthUpEventArgs below carries the matching release with the
    /// same fields.
    /// </summary>
    public class EarthDownEventArgs : EventArgs
    {
        public Region region;
        public PointerEventData pointerData;
        public EarthDownEventArgs(Region region, PointerEventData pointerData)
        {
            this.region = region;
            this.pointerData = pointerData;
        }
    }

    public class EarthUpEventArgs : EventArgs
    {
        public Region region;
        public PointerEventData pointerData;
        public EarthUpEventArgs(Region region, PointerEventData pointerData)
        {
            this.region = region;
            this.pointerData = pointerData;
        }
    }

    /// <summary>
    /// The constructor order is id, type, then comboSkillId, which differs from the field order.
    /// </summary>
    public class AbilityGenerateEventArgs : EventArgs
    {
        public int id;
        public int comboSkillId;
        public SkillType type;
        public AbilityGenerateEventArgs(int id, SkillType type, int comboSkillId)
        {
            this.id = id;
            this.type = type;
            this.comboSkillId = comboSkillId;
        }
    }

    /// <summary>
    /// Same id and type as the generate event, without a combo skill id.
    /// </summary>
    public class AbilityDegenerateEventArgs : EventArgs
    {
        public int id;
        public SkillType type;
        public AbilityDegenerateEventArgs(int id, SkillType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class OnProfitCoinGenerateEventArgs : EventArgs
    {
        public int regionId = -1;
        public OnProfitCoinGenerateEventArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }

    /// <summary>
    /// Carries no data; the event itself is the signal.
    /// </summary>
    public class OnDisasterButtonFullArgs : EventArgs
    {

    }

    /// <summary>
    /// killRate is a float that is passed through unchanged with the region id.
    /// </summary>
    public class OnRegionKillArgs : EventArgs
    {
        public int regionId;
        public float killRate;
        public OnRegionKillArgs(int regionId, float killRate)
        {
            this.regionId = regionId;
            this.killRate = killRate;
        }
    }

    public class OnRegionAffectedArgs : EventArgs
    {
        public int regionId;
        public OnRegionAffectedArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }

    public class LeoAppearEventArgs : EventArgs
    {
        public int cityId = -1;

        public LeoAppearEventArgs(int cityId)
        {
            this.cityId = cityId;
        }
    }

    public class LeoTravelEventArgs : EventArgs
    {
        public int cityId = -1;

        public LeoTravelEventArgs(int cityId)
        {
            this.cityId = cityId;
        }
    }

    public class DisasterBeginEventArgs : EventArgs
    {
        public DisasterBase disaster;
        public DisasterBeginEventArgs(DisasterBase disaster)
        {
            this.disaster = disaster;
        }
    }

    public class DisasterSelectedEventArgs : EventArgs
    {
        public DisasterBase disaster;
        public DisasterSelectedEventArgs(DisasterBase disaster)
        {
            this.disaster = disaster;
        }
    }

    /// <summary>
    /// The constructor order is disasterType, sourceId, healthPoint, regionId, which differs from
    /// the field order.
    /// </summary>
    public class DisasterDamageEventArgs : EventArgs
    {
        public EDisasterType disasterType;
        public int regionId;
        public int sourceId;
        public int healthPoint;
        public DisasterDamageEventArgs(EDisasterType disasterType, int sourceId, int healthPoint, int regionId)
        {
            this.disasterType = disasterType;
            this.sourceId = sourceId;
            this.healthPoint = healthPoint;
            this.regionId = regionId;
        }
    }

    public class DisasterEndEventArgs : EventArgs
    {
        public DisasterBase disaster;
        public DisasterEndEventArgs(DisasterBase disaster)
        {
            this.disaster = disaster;
        }
    }

    /// <summary>
    /// Dispatched once a sequence has no disaster left counted; the manager removes the summary
    /// from its own dictionary right after dispatch, so a handler must keep the reference it
    /// receives if it needs the data later.
    /// </summary>
    public class DisasterSequenceEndEventArgs : EventArgs
    {
        public DisasterSequenceGeneralData generalData;
        public DisasterSequenceEndEventArgs(DisasterSequenceGeneralData generalData)
        {
            this.generalData = generalData;
        }
    }

    /// <summary>
    /// totalKill is a long, so totals beyond the int range pass through intact.
    /// </summary>
    public class DisasterMakeDamageEventArgs : EventArgs
    {
        public long totalKill;

        public DisasterMakeDamageEventArgs(long totalkill)
        {
            this.totalKill = totalkill;
        }
    }

    public class DarkForcePointIncreasedEventArgs:EventArgs
    {
        public float darkForcePoint;

        public DarkForcePointIncreasedEventArgs(float darkForcePoint)
        {
            this.darkForcePoint = darkForcePoint;
        }
    }

    public class DisasterPointIncreasedEventArgs:EventArgs
    {
        public float disasterPoint;

        public DisasterPointIncreasedEventArgs(float disasterPoint)
        {
            this.disasterPoint = disasterPoint;
        }
    }

    /// <summary>
    /// The arriving amount is an int here, while DisasterPointVFXArriveDestEventArgs carries a
    /// float; both constructors take sourceId first.
    /// </summary>
    public class DarkForcePointVFXArriveDestEventArgs:EventArgs
    {
        public int darkforce;
        public int sourceId = -1;
        public DarkForcePointVFXArriveDestEventArgs(int sourceId, int darkforce)
        {
            this.sourceId = sourceId;
            this.darkforce = darkforce;
        }
    }

    public class DisasterPointVFXArriveDestEventArgs : EventArgs
    {
        public float disasterPoint;
        public int sourceId = -1;
        public DisasterPointVFXArriveDestEventArgs(int sourceId, float disasterPoint)
        {
            this.sourceId = sourceId;
            this.disasterPoint = disasterPoint;
        }
    }

    public class LeoWeakEventArgs : EventArgs
    {
        public int regionId;

        public LeoWeakEventArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }

    public class CarbonBarbleGenerateEventArgs : EventArgs
    {
        public int cityId;
        public CarbonBarbleGenerateEventArgs(int cityId)
        {
            this.cityId = cityId;
        }
    }

    /// <summary>
    /// Takes previous before current, the opposite order of GamePhaseChangeEventArgs.
    /// </summary>
    public class GameStateChangeEventArgs : EventArgs
    {
        public TimeManager.EGameState previous;
        public TimeManager.EGameState current;

        public GameStateChangeEventArgs(TimeManager.EGameState previous, TimeManager.EGameState current)
        {
            this.previous = previous;
            this.current = current;
        }
    }

    /// <summary>
    /// The 1f defaults are always overwritten, because the only constructor sets both fields.
    /// </summary>
    public class GameSpeedChangeEventArgs : EventArgs
    {
        public float previous_timeFactor = 1f;
        public float current_timeFactor = 1f;

        public GameSpeedChangeEventArgs(float previous, float current)
        {
            previous_timeFactor = previous;
            current_timeFactor = current;
        }
    }

    /// <summary>
    /// Carries the clicked UI GameObject; ScreenClickEventArgs below has the same shape for screen
    /// clicks.
    /// </summary>
    public class UIClickEventArgs:EventArgs
    {
        public GameObject onClickGameObj;

        public UIClickEventArgs(GameObject onClickGameObj)
        {
            this.onClickGameObj = onClickGameObj;
        }
    }

    public class ScreenClickEventArgs:EventArgs
    {
        public GameObject onClickGameObj;

        public ScreenClickEventArgs(GameObject onClickGameObj)
        {
            this.onClickGameObj = onClickGameObj;
        }
    }

    /// <summary>
    /// Carries the region id and the harbor id, in that constructor order.
    /// </summary>
    public class IconArivedHarborEventArgs : EventArgs
    {
        public int regionId;
        public int harborId;


        public IconArivedHarborEventArgs(int regionId, int harborId)
        {
            this.regionId = regionId;
            this.harborId = harborId;
        }
    }
    #endregion
}

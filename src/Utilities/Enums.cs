namespace Assets.Script.Utilities
{
    /// <summary>
    /// Kind of pooled object. BladeStorm and Duststorm bracket the disaster prefabs, whose extra
    /// effects follow the quality setting; the disaster entries keep EDisasterType's order.
    /// </summary>
    public enum EPoolObjectType
    {
        BladeStorm,
        DISASTER_HURRICANE,
        DISASTER_DEBRISFLOW,
        DISASTER_FAMINE,
        DISASTER_DROUGHT,
        DISASTER_EXTREMEHOT,
        DISASTER_HOTAIR,
        DISASTER_FLOOD,
        DISASTER_PESTILENCE,
        DISASTER_RIOT,
        DISASTER_SANDSTORM,
        DISASTER_ICEMELT,
        DISASTER_TSUNAMI,
        DISASTER_WAR,
        DISASTER_WILDFIRE,
        Duststorm,
        DISASTER_SPREAD_FLOOD,
        DISASTER_SPREAD_PESTILENCE,
        COIN_COLLECT_NORMAL,
        COIN_COLLECT_RED,
        VFX_CITY_DESTROY,
    }

    /// <summary>
    /// How a local notification repeats.
    /// </summary>
    public enum RepeatUnit
    {
        None,
    }
}

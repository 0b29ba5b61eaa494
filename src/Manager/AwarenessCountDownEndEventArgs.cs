/*
 * Event data carrying a region ID, raised when an awareness countdown ends.
 */
namespace Assets.Script.Manager
{
    using System;

    public class AwarenessCountDownEndEventArgs : EventArgs
    {
        public int regionId;

        public AwarenessCountDownEndEventArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }
}

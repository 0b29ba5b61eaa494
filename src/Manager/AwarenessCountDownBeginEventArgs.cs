/*
 * Event data carrying a region ID, raised when an awareness countdown begins.
 */
namespace Assets.Script.Manager
{
    using System;

    public class AwarenessCountDownBeginEventArgs : EventArgs
    {
        public int regionId;

        public AwarenessCountDownBeginEventArgs(int regionId)
        {
            this.regionId = regionId;
        }
    }
}

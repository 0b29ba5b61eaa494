using System;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// Sent when a scenario 6 resource or its limit changes, with the reason for the change.
    /// </summary>
    public class ResourceChangeArgs : EventArgs
    {
        public EResChangeReason ResChangeReason { get; set; }

        public ResourceChangeArgs(EResChangeReason reason)
        {
            ResChangeReason = reason;
        }
    }
}

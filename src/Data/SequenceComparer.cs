using System.Collections.Generic;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// Orders follow-on disaster candidates heaviest first, so the first after sorting wins; equal
    /// weights keep the lower disaster type first.
    /// </summary>
    public class SequenceComparer : IComparer<SequenceData>
    {
        public int Compare(SequenceData x, SequenceData y)
        {
            int byWeight = y.disasterWeight.CompareTo(x.disasterWeight);
            return byWeight != 0 ? byWeight : ((int)x.disasterType).CompareTo((int)y.disasterType);
        }
    }
}

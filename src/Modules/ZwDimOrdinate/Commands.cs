using System;
using ZcDb;
using ZcEd;

namespace ZwDimOrdinate
{
    public class Commands
    {
        public void EXDIMORDINATE()
        {
            Point2d? feature = Editor.GetPoint("Specify feature location:");
            // An empty line or the end of input cancels, and nothing is added.
            if (feature == null)
                return;

            Point2d? leader = Editor.GetPoint("Specify leader endpoint:");
            if (leader == null)
                return;

            // The leader runs away from the feature along the datum's own axis: further in Y means an X-datum.
            bool usingXAxis = Math.Abs(leader.Value.Y - feature.Value.Y) > Math.Abs(leader.Value.X - feature.Value.X);
            // Feature 1,2 with leader 1,9 gives |dY| 7 > |dX| 0, an X-datum measuring 1. A tie
            // picks the Y-datum.
            Drawing.ModelSpace.Add(new OrdinateDimension(usingXAxis, feature.Value, leader.Value));
        }
    }
}

/*
 * Wraps a list of lists of TimeValue entries, empty after the default constructor.
 */
namespace QuameTix.Protocols.BAC
{
    using System;
    using System.Collections.Generic;

    public class WeeklyScheduler
    {
        public List<List<TimeValue>> weekTimeValues;

        /// <summary>
        /// CopyTo and CopyFrom copy only the outer list reference, so both schedulers share and
        /// edit the same lists and TimeValue objects.
        /// </summary>
        public WeeklyScheduler CopyTo()
        {
            return new WeeklyScheduler { weekTimeValues = this.weekTimeValues };
        }

        public void CopyFrom(WeeklyScheduler baseObject)
        {
            this.weekTimeValues = baseObject.weekTimeValues;
        }

        public WeeklyScheduler(WeeklyScheduler baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public WeeklyScheduler()
        {
            this.weekTimeValues = new List<List<TimeValue>>();
        }
    }
}

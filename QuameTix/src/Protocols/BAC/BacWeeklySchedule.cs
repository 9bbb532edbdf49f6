/*
 * Holds a week's schedule as an outer list of inner lists of time values. The copy constructor
 * rebuilds both list levels and every BacTimeValue, so the copy's lists and entries can be changed
 * without altering the source.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.BAC
{
    public class BacWeeklySchedule
    {
        public List<List<BacTimeValue>> WeekTimeValues { get; set; }
        /// <summary>
        /// Returns a copy of the WeeklySchedule object
        /// </summary>
        /// <param name="baseObject"></param>
        public BacWeeklySchedule(BacWeeklySchedule baseObject)
        {
            WeekTimeValues = new List<List<BacTimeValue>>();
            // Outer list order is kept, so each inner list keeps its position in the copy.
            foreach (List<BacTimeValue> tvList in baseObject.WeekTimeValues)
            {
                List<BacTimeValue> auxList = new List<BacTimeValue>();
                foreach (BacTimeValue time in tvList)
                {
                    auxList.Add(new BacTimeValue(time));
                }
                WeekTimeValues.Add(auxList);
            }
        }
        /// <summary>
        /// Initializes a WeeklySchedule object
        /// </summary>
        public BacWeeklySchedule()
        {
            WeekTimeValues = new List<List<BacTimeValue>>();
        }
    }
}

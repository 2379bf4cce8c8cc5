/*
 * Describes each time-base mode by its enum value, a display name and a flag for external support.
 * GetAllTimeBaseModes builds the three known modes afresh on every call. Lookup by enum scans that
 * list, and the default lookup asks for the time-independent mode.
 */
using System;
using System.Collections.Generic;
using Argon.Enumerations;

namespace Argon.CalculatorDataStructures
{
    public class TimeBaseMode
    {
        public const String TimeIndependentModeName = "Uniform - Time Independent";
        /// <summary>
        /// Used only by GetDefaultTimeBaseMode.
        /// </summary>
        private const TimeBaseModeEnum DefaultTimeBaseModeEnum = TimeBaseModeEnum.TimeIndependent;

        TimeBaseModeEnum myTimeBaseModeEnum;
        String myTimeBaseModeName;
        Boolean mySupportedExternally;

        public TimeBaseModeEnum TimeBaseModeEnum
        {
            get { return myTimeBaseModeEnum; }
            set { myTimeBaseModeEnum = value; }
        }

        public String Name
        {
            get { return myTimeBaseModeName; }
            set { myTimeBaseModeName = value; }
        }

        public Boolean SupportedExternally
        {
            get { return mySupportedExternally; }
            set { mySupportedExternally = value; }
        }

        /// <summary>
        /// Leaves the mode unassigned with a null name, so ToString returns null until a name is
        /// set.
        /// </summary>
        public TimeBaseMode()
        {
            myTimeBaseModeEnum = TimeBaseModeEnum.NotAssigned;
            myTimeBaseModeName = null;
            mySupportedExternally = false;
        }

        public TimeBaseMode(TimeBaseMode copy)
        {
            myTimeBaseModeEnum = copy.myTimeBaseModeEnum;
            myTimeBaseModeName = copy.myTimeBaseModeName;
            mySupportedExternally = copy.mySupportedExternally;
        }

        /// <summary>
        /// Copies into an existing instance, so other references to this object see the new values,
        /// unlike the copy constructor.
        /// </summary>
        public void Update(TimeBaseMode copy)
        {
            myTimeBaseModeEnum = copy.myTimeBaseModeEnum;
            myTimeBaseModeName = copy.myTimeBaseModeName;
            mySupportedExternally = copy.mySupportedExternally;
        }

        /// <summary>
        /// Text shown for the object comes from Name; it is null for a default-constructed
        /// instance.
        /// </summary>
        public override String ToString()
        {
            return myTimeBaseModeName;
        }

        /// <summary>
        /// The order is time-independent, gathering, then generalised. Common and NotAssigned get
        /// no entry, and each call returns new objects, so changes to them do not affect later
        /// calls.
        /// </summary>
        public static List<TimeBaseMode> GetAllTimeBaseModes()
        {
            // Time Independent
            List<TimeBaseMode> timeBaseModes = new List<TimeBaseMode>();

            TimeBaseMode timeBaseMode = new TimeBaseMode();
            timeBaseMode.myTimeBaseModeEnum = TimeBaseModeEnum.TimeIndependent;
            timeBaseMode.myTimeBaseModeName = TimeBaseMode.TimeIndependentModeName;
            timeBaseMode.mySupportedExternally = true;
            timeBaseModes.Add(timeBaseMode);

            // Gathering Time Dependent
            timeBaseMode = new TimeBaseMode();
            timeBaseMode.myTimeBaseModeEnum = TimeBaseModeEnum.GatheringTimeDependent;
            timeBaseMode.myTimeBaseModeName = "Gathering - Time Dependent";
            timeBaseMode.mySupportedExternally = true;
            timeBaseModes.Add(timeBaseMode);

            // Generalised Time Dependent
            timeBaseMode = new TimeBaseMode();
            timeBaseMode.myTimeBaseModeEnum = TimeBaseModeEnum.GeneralisedTimeDependent;
            timeBaseMode.myTimeBaseModeName = "Generalised - Time Dependent";
            // The only mode of the three flagged as not supported externally.
            timeBaseMode.mySupportedExternally = false;
            timeBaseModes.Add(timeBaseMode);

            return timeBaseModes;
        }

        /// <summary>
        /// Returns null for Common or NotAssigned. A match is a fresh instance, so compare modes by
        /// TimeBaseModeEnum rather than by reference.
        /// </summary>
        public static TimeBaseMode GetTimeBaseModeByEnum(TimeBaseModeEnum timeBaseModeEnum)
        {
            TimeBaseMode foundTimeBaseMode = null;
            foreach (TimeBaseMode timeBaseMode in GetAllTimeBaseModes())
            {
                if (timeBaseMode.TimeBaseModeEnum == timeBaseModeEnum)
                {
                    foundTimeBaseMode = timeBaseMode;
                    break;
                }
            }

            return foundTimeBaseMode;
        }

        public static TimeBaseMode GetDefaultTimeBaseMode()
        {
            return GetTimeBaseModeByEnum(DefaultTimeBaseModeEnum);
        }
    }


}

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Windows.Forms.Calendar;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// Represents a supported extenal protocol on an expansion board.
    /// </summary>
    /// <remarks>
    /// Use it with
    /// <see cref="ProtocolSwitch" />,
    /// <see cref="Endianness" />.
    /// </remarks>
    public enum EXTERNAL_PROTOCOLS
    {
        /// <summary>
        /// KNX protocol.
        /// </summary>
        KNX,

        /// <summary>
        /// Modbus Master.
        /// </summary>
        MBM,

        /// <summary>
        /// Fujitsu serial bus JS
        /// </summary>
        FUJITSU,
        /// <summary>
        /// M-Bus.
        /// </summary>
        MBUS,
        /// <summary>
        /// Mitsubishi Electric MNET M-II IoT Port Expansion.
        /// </summary>
        ME,
        /// <summary>
        /// Hitach protocol
        /// </summary>
        SM,
        /// <summary>
        /// DALI protocol
        /// </summary>
        DALI,
        /// <summary>
        /// BACnet protocol
        /// </summary>
        BACNET,

        /// <summary>
        /// Hisense Y22 protocol
        /// </summary>
        HISENSE,
        /// <summary>
        /// Hitach Y22 protocol
        /// </summary>
        HITACHI,
        /// <summary>
        /// PROFINET protocol.
        /// </summary>
        PROFINET,

        /// <summary>
        /// Dummy protocol, used for comm testing.
        /// </summary>
        DUMMY,
        /// <summary>
        /// Not defined, right now used just when transferring a project from a version to another
        /// where the specific protocol doesn't exist.
        /// </summary>
        NOT_DEFINED
    };

    /// <summary>
    /// Represents a supported internal protocol on an expansion board.
    /// </summary>
    /// <remarks>
    /// Use it with
    /// <see cref="ProtocolSwitch" />.
    /// </remarks>
    public enum INTERNAL_PROTOCOLS
    {
        /// <summary>
        /// BACNet protocol.
        /// </summary>
        BACNET,
        /// <summary>
        /// KNX protocol.
        /// </summary>
        KNX,
        /// <summary>
        /// Modbus slave protocol: Modbus TCP/IP and Modbus RTU/RS-485.
        /// </summary>
        MBS,
        /// <summary>
        /// KNX HVAC protocol.
        /// </summary>
        KNX_HVAC,
        /// <summary>
        /// ASCII interface protocol.
        /// </summary>
        ASCII,

        /// <summary>
        /// BACNet Router protocol.
        /// </summary>
        BACNETROUTER,
        /// <summary>
        /// Not defined, right now used just when transferring a project from a version to another
        /// where the specific protocol doesn't exist.
        /// </summary>
        NOT_DEFINED
    };

    /// <summary>
    /// Defines the extra internal protocol used for communication parameters, where the protocol has
    /// different physical connnections and requires different parameters.
    /// </summary>
    public enum EXTRA_PROTOCOL
    {
        /// <summary>
        /// No extra protocol
        /// </summary>
        NONE,
        /// <summary>
        /// Modbus Slave protocol - differences in physical port do not require a different protocol just different communications parameters
        /// </summary>
        MBS,
        /// <summary>
        /// Ascii Interface protocol
        /// </summary>
        ASCII

    };

    /// <summary>
    /// OEM Code to know which company configuration is going to be applied.
    /// </summary>
    public enum OEMCode
    {
        /// <summary>
        /// Members take 0 - 3 in declaration order, and an unset field holds the first one.
        /// Inserting a member renumbers every code after it.
        /// </summary>
        JALVIRIX,
        FUJITSU,
        EVVEDEX,
        DALLETRO
    }

    /// <summary>
    /// Numbering starts at 1, so STRING_14BYTE is 15. No member is 0, which is the value of a field
    /// left unset.
    /// </summary>
    public enum V4EISValue
    {
        SWITCH_1BIT = 1,
        DIMMING_4BIT,
        TIME_4BYTE,
        DATE_4BYTE,
        FLOAT_2BYTE,
        SCALING_8BIT,
        DRIVE_1BIT,
        PRIOR_2BIT,
        FLOATIEEE_4BYTE,
        COUNT_2BYTE,
        COUNT_4BYTE,
        ACCESS_4BYTE,
        ASCIICHAR_1BYTE,
        COUNTER_1BYTE,
        STRING_14BYTE
    };

    public enum SMUnitType
    {
        NOT_DEF, // Needed for .pro compatibility/transfer project functions
        IU,
        HE,
        HT,
        AHU,
        ERV,
        ERV_PLUS,
        EHS,
        CHILLER,
        OU
    };

    /// <summary>
    /// OK is the last member (2), not 0. A default value of this type therefore reads as
    /// ERR_INVALID_BYTES, so success has to be set explicitly.
    /// </summary>
    public enum ProjectRecError
    {
        ERR_INVALID_BYTES,
        ERR_INVALID_ZIP,
        OK
    }

    /// <summary>
    /// Fan speed control parameters.
    /// </summary>
    public struct FanSpeed
    {
        public DPTFanSpeed dpt;
        public bool autoEnabled;
        public bool bitControl;
        public bool bitStatus;
    }

    /// <summary>
    /// Vane position control parameters.
    /// </summary>
    public struct VanePosition
    {
        public DPTVanePosition dpt;
        public bool autoEnabled;
        public bool bitControl;
        public bool bitStatus;
    }

    /// <summary>
    /// Event types enabled for notification.
    /// </summary>
    public enum EventEnableType
    {
        /// <summary>
        /// Combinations are members of their own, not OR-ed flags. OFFNORMAL | FAULT gives 3, which
        /// is NORMAL; the combination is OFFNORMAL_FAULT (4).
        /// </summary>
        NONE = 0,
        OFFNORMAL = 1,
        FAULT = 2,
        NORMAL = 3,
        OFFNORMAL_FAULT = 4,
        OFFNORMAL_NORMAL = 5,
        FAULT_NORMAL = 6,
        ALL = 7
    }

    /// <summary>
    /// Scheduler exception event.
    /// </summary>
    public struct ExceptionEvent
    {
        public string name;
        public int id;
        public ExceptionType type;
        public DateEntry date;
        public DateEntry dateFrom;
        public DateEntry dateTo;
        public int month;
        public int weekMonth;
        public int weekDay;
        public int calendarID;
        /// <summary>
        /// Null on a default ExceptionEvent. It must be created before values are added.
        /// </summary>
        public List<TimeValue> timeValues;
        public int exceptionPriority;
    }

    /// <summary>
    /// Scheduled value with its start time.
    /// </summary>
    public struct ShortTimeValue
    {
        public int type;
        public int startHour;
        public int startMinute;
        public float value;
    }

    /// <summary>
    /// Scheduled value with its start and optional end time.
    /// </summary>
    public struct TimeValue
    {
        public string name;
        public int startHour;
        public int startMinute;
        public int startSecond;
        public bool hasEndTime;
        public int endHour;
        public int endMinute;
        public int endSecond;
        public float value;
        public int weekDay;
        /// <summary>
        /// CalendarItem is a class, so copies of a TimeValue refer to the same calendar item.
        /// Changing that item through one copy changes it for all of them.
        /// </summary>
        public CalendarItem calItem;
    }

    /// <summary>
    /// Time values of each day of the week.
    /// </summary>
    public struct WeeklyScheduler
    {
        /// <summary>
        /// One inner list per day of the week. Each inner list is a separate object that must be
        /// created before use, and an empty inner list holds no values for that day.
        /// </summary>
        public List<List<TimeValue>> weekTimeValues;
    }
}

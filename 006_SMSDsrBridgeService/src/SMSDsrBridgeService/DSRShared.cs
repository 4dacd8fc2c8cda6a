using System.ServiceModel;
using System.Xml.Serialization;

using DSRBridge;
using SmsRegistry;

namespace DSRBridge
{
    /// <summary>
    /// Entities that can be global in SMS but are not global in DSR.
    /// Door mode, User-group (Authorization), Users, and Schedules.
    /// </summary>
    enum DSREntity
    {
        /// <summary>
        /// Members are numbered by declaration order, so inserting or reordering one shifts the
        /// value of every later member.
        /// </summary>
        DoorMode,
        Authorization,
        User,
        ScheduleDayPeriodLink,
        Schedule,
        DayPeriod,
        DayExceptionLink,
        DayExceptionGroup,
        DayException
    }

    enum DoorAction
    {
        PulseOpen
    }
}

/*
 * Converts wall-clock times between UTC and a time zone found by its system id. Each method
 * returns the input unchanged when the zone id is null or empty. Otherwise it rebuilds the value
 * to whole seconds with a fixed Kind before converting.
 */
using System;

namespace eForms.Common
{
    /// <summary>
    /// Provides functions for handling time zones.
    /// </summary>
    public class UserTimeZone
    {
        /// <summary>
        /// Converts local time to UTC time.
        /// </summary>
        /// <param name="dateTime">DateTime.</param>
        /// <param name="employeeTimezone">Employee Timezone.</param>
        /// <returns>Returns UTC time.</returns>
        public static DateTime GetUtcTime(DateTime dateTime, string employeeTimezone)
        {
            var new_dateTime = dateTime;

            try
            {
                if (!string.IsNullOrEmpty(employeeTimezone))
                {
                    // Rebuilding with Kind Unspecified lets ConvertTimeToUtc read the value as
                    // local to the given zone; a Local or Utc Kind that does not match the zone
                    // would make it throw. Milliseconds are dropped: 14:30:15.750 in a zone at
                    // +02:00 at that moment gives 12:30:15. A time skipped by a daylight-saving
                    // change throws ArgumentException.
                    new_dateTime = TimeZoneInfo.ConvertTimeToUtc(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Unspecified),
                                      TimeZoneInfo.FindSystemTimeZoneById(employeeTimezone));
                }
            }
            catch (TimeZoneNotFoundException tzEx)
            {
                // An unknown zone id raises TimeZoneNotFoundException from FindSystemTimeZoneById,
                // and it is passed to the caller.
                throw tzEx;
            }
            catch (Exception)
            {
                throw;
            }
            return new_dateTime;
        }
        public static DateTime GetLocalDateTime(DateTime dateTime, string employeeTimeZone)
        {
            var new_dateTime = dateTime;

            try
            {
                if (!string.IsNullOrEmpty(employeeTimeZone))
                {
                    // Forcing Kind Utc makes the fields be read as UTC whatever Kind the caller
                    // passed. For example, 12:30:15.750 with a +02:00 offset gives 14:30:15. The
                    // result is the same as GetLocalTime.
                    new_dateTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc),
                         TimeZoneInfo.FindSystemTimeZoneById(employeeTimeZone));

                }
            }
            catch (TimeZoneNotFoundException tzEx)
            {
                throw tzEx;
            }
            catch (Exception)
            {
                throw;
            }
            return new_dateTime;
        }
        /// <summary>
        /// Converts UTC time to local time.
        /// </summary>
        /// <param name="dateTime">DateTime.</param>
        /// <param name="employeeTimezone">Employee Timezone.</param>
        /// <returns>Returns local time.</returns>
        public static DateTime GetLocalTime(DateTime dateTime, string employeeTimezone)
        {
            var new_dateTime = dateTime;

            try
            {
                // This is the same test as string.IsNullOrEmpty, written out.
                if (employeeTimezone != null && employeeTimezone != string.Empty)
                {
                    new_dateTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc),
                         TimeZoneInfo.FindSystemTimeZoneById(employeeTimezone));

                }
            }
            catch (TimeZoneNotFoundException tzEx)
            {
                throw tzEx;
            }
            catch (Exception)
            {
                throw;
            }
            return new_dateTime;
        }
    }
}

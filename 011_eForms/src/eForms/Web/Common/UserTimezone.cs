/*
 * Converts DateTime values between UTC and a named system time zone and formats the results. A
 * null or empty zone id means no conversion: the converters return their input or UTC time
 * unchanged, and the formatters return an empty string. Zone ids are resolved with
 * TimeZoneInfo.FindSystemTimeZoneById, so an unknown id throws TimeZoneNotFoundException to the
 * caller.
 */
using System;

namespace eForms.Web.Common
{
    public class UserTimezone
    {
        #region Public Methods
        /// <summary>
        /// Treats dateTime as wall-clock time in the given zone and returns the matching UTC time.
        /// Rebuilding drops milliseconds and sets Kind to Unspecified, because ConvertTimeToUtc
        /// throws for a Local or Utc kind that does not match the source zone. Example:
        /// 10:30:45.900 in a UTC+2 zone becomes 08:30:45 UTC.
        /// </summary>
        public static DateTime GetUtcTime(DateTime dateTime, string employeeTimezone)
        {
            var userTime = dateTime;
            try
            {
                if (employeeTimezone != null && employeeTimezone != string.Empty)
                {
                    var dateTimeLocal = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Unspecified);
                    userTime = TimeZoneInfo.ConvertTimeToUtc(dateTimeLocal, TimeZoneInfo.FindSystemTimeZoneById(employeeTimezone));
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return userTime;
        }

        /// <summary>
        /// Treats dateTime as UTC whatever its Kind and returns it in the given zone with
        /// milliseconds dropped. Example: 08:30:45 UTC in a UTC+2 zone becomes 10:30:45.
        /// </summary>
        public static DateTime GetLocalDateTime(DateTime dateTime, string employeeTimeZone)
        {
            var userTime = dateTime;
            try
            {
                if (!string.IsNullOrEmpty(employeeTimeZone))
                {
                    var dateTimeLocal = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc);
                    userTime = TimeZoneInfo.ConvertTimeFromUtc(dateTimeLocal, TimeZoneInfo.FindSystemTimeZoneById(employeeTimeZone));
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return userTime;
        }

        /// <summary>
        /// Performs the same conversion as GetLocalDateTime, step for step.
        /// </summary>
        public static DateTime GetLocalTime(DateTime dateTime, string employeeTimezone)
        {
            var userTime = dateTime;
            try
            {
                if (employeeTimezone != null && employeeTimezone != string.Empty)
                {
                    var dateTimeLocal = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc);
                    userTime = TimeZoneInfo.ConvertTimeFromUtc(dateTimeLocal, TimeZoneInfo.FindSystemTimeZoneById(employeeTimezone));
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return userTime;
        }

        /// <summary>
        /// Converts the current UTC time, truncated to whole seconds, into the zone; with no zone
        /// it returns DateTime.UtcNow including its fractional seconds.
        /// </summary>
        public static DateTime GetCurrentLocalTime(string employeeTimezone)
        {
            DateTime currentUtc = DateTime.UtcNow;
            DateTime userTime = currentUtc;
            try
            {
                if (employeeTimezone != null && employeeTimezone != string.Empty)
                {
                    var dateTimeLocal = new DateTime(currentUtc.Year, currentUtc.Month, currentUtc.Day, currentUtc.Hour, currentUtc.Minute, currentUtc.Second, DateTimeKind.Utc);
                    userTime = TimeZoneInfo.ConvertTimeFromUtc(dateTimeLocal, TimeZoneInfo.FindSystemTimeZoneById(employeeTimezone));
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return userTime;
        }

        /// <summary>
        /// Formatting follows conversion, so the date shown is the zone's calendar date, which can
        /// differ from the UTC date near midnight. Example: 23:00 UTC in a UTC+2 zone formats as
        /// the next day.
        /// </summary>
        public static string GetLocalDateWithFormat(DateTime dateTime, string employeeTimeZone, string dateFormat)
        {
            string localDateTime = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(employeeTimeZone))
                {
                    localDateTime = GetLocalDateTime(dateTime, employeeTimeZone).ToString(dateFormat);
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return localDateTime;
        }

        /// <summary>
        /// The two patterns are joined with one space, e.g. "dd/MM/yyyy" and "HH:mm" give
        /// "dd/MM/yyyy HH:mm". The current culture supplies names and separators.
        /// </summary>
        public static string GetLocalDateTimeWithFormat(DateTime dateTime, string employeeTimeZone, string dateFormat, string timeFormat)
        {
            string localDateTime = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(employeeTimeZone))
                {
                    localDateTime = GetLocalDateTime(dateTime, employeeTimeZone).ToString(dateFormat + " " + timeFormat);
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return localDateTime;
        }

        /// <summary>
        /// Only the time pattern is applied, so the output shows just the parts that pattern names.
        /// </summary>
        public static string GetLocalTimeWithFormat(DateTime dateTime, string employeeTimeZone, string timeFormat)
        {
            string localDateTime = string.Empty;
            try
            {
                if (employeeTimeZone != null && employeeTimeZone != string.Empty)
                {
                    localDateTime = GetLocalDateTime(dateTime, employeeTimeZone).ToString(timeFormat);
                }
            }
            catch (TimeZoneNotFoundException tzex)
            {
                throw tzex;
            }
            catch (Exception)
            {
                throw;
            }
            return localDateTime;
        }
        #endregion
    }
}

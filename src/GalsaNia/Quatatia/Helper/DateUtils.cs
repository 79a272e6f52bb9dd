/*
 * Formats dates and durations for display. The date methods take format strings from
 * Services.Loca, so their output depends on localization data. The duration methods round
 * fractional seconds up to whole seconds, split them with modulo arithmetic and pad the parts
 * through TwoDigits.
 */
namespace GalsaNia.Quatatia.Helper
{
    using System;
    using System.Globalization;

    public static class DateUtils
    {
        public static string DateString(DateTime date)
        {
            return FormatDate(date, Services.Loca.Get("date_format_string_full_date_unity"));
        }

        public static string DateOnlyString(DateTime date)
        {
            return FormatDate(date, Services.Loca.Get("date_format_string_day_only"));
        }

        public static string MessageDateString(DateTime date)
        {
            return FormatDate(date, Services.Loca.Get("date_format_string_message_date_unity"));
        }

        public static string FormatDateOnlyString(string dateString)
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it can't
            // read.
            return DateOnlyString(DateTime.Parse(dateString));
        }

        private static string FormatDate(DateTime date, string format)
        {
            return date.ToString(format);
        }

        public static string timeString(float seconds)
        {
            // Only zero returns early here.
            if (Math.Abs(seconds) <= 0)
            {
                return "00:00:00";
            }

            // Fractions round up: 59.2 becomes 60, giving 00:01:00.
            if (seconds - Math.Floor(seconds) > 0d)
            {
                seconds = (float)Math.Floor(seconds) + 1;
            }

            // Example: 3725 s gives 5 seconds, 62 total minutes, 2 minutes and 1 hour, so
            // 01:02:05. Hours aren't capped, so 100 hours print as 100.
            var secondsPart = seconds % 60;
            var totalMinutes = (seconds - secondsPart) / 60;
            var minutesPart = totalMinutes % 60;
            var hours = (totalMinutes - minutesPart) / 60;

            return TwoDigits(hours) + ":" + TwoDigits(minutesPart) + ":" + TwoDigits(secondsPart);
        }

        public static string TimeStringWithoutHours(float seconds)
        {
            // Unlike timeString, negative values also return here.
            if (seconds <= 0)
            {
                return "00:00";
            }

            if (seconds - Math.Floor(seconds) > 0d)
            {
                seconds = (float)Math.Floor(seconds) + 1;
            }

            var secondsPart = seconds % 60;
            var totalMinutes = (seconds - secondsPart) / 60;
            // Minutes are taken modulo 60 and hours are dropped, so 3725 s gives 02:05.
            var minutesPart = totalMinutes % 60;

            return TwoDigits(minutesPart) + ":" + TwoDigits(secondsPart);
        }

        public static string TimeStringWithoutSeconds(float seconds)
        {
            if (Math.Abs(seconds) <= 0)
            {
                return "00:00:00";
            }

            // Seconds are rounded up and then left out of the result, so 3725 s gives 01:02.
            if (seconds - Math.Floor(seconds) > 0d)
            {
                seconds = (float)Math.Floor(seconds) + 1;
            }

            var secondsPart = seconds % 60;
            var totalMinutes = (seconds - secondsPart) / 60;
            var minutesPart = totalMinutes % 60;
            var hours = (totalMinutes - minutesPart) / 60;

            return TwoDigits(hours) + ":" + TwoDigits(minutesPart);
        }

        public static string FormatDeltaDaysString(float deltatime)
        {
            // Negative values clamp to zero. TimeSpan splits the rest into days, hours and
            // minutes, and leftover seconds are dropped, so 90061 s puts 1, 1 and 1 into the
            // localized template.
            deltatime = deltatime > 0 ? deltatime : 0;
            
            var timeSpan = TimeSpan.FromSeconds(deltatime);
            var toReturn = Services.Loca.Get("date_format_string_days_hours_and_minutes");
            toReturn = toReturn.Replace("%%days%%", timeSpan.Days.ToString());
            toReturn = toReturn.Replace("%%hours%%", timeSpan.Hours.ToString());
            toReturn = toReturn.Replace("%%minutes%%", timeSpan.Minutes.ToString());
            return toReturn;
        }

        /// <summary>
        /// Values below 10 get a leading zero, so 5 gives 05. Callers pass whole numbers, so no
        /// decimal part appears.
        /// </summary>
        private static string TwoDigits(float number)
        {
            return number < 10
                       ? "0" + number
                       : number.ToString(CultureInfo.InvariantCulture);
        }

        public static string timeSpanString(float seconds, bool forceSec = false)
        {
            if (Math.Abs(seconds) <= 0)
            {
                // Zero prints with a space, unlike the unspaced forms below.
                return "0 s";
            }

            // Fractions round up, so 45.3 gives 46s.
            seconds = (float)Math.Ceiling(Convert.ToDouble(seconds));

            var secs = seconds % 60;
            var mins = (seconds - secs) / 60;
            var minutes = mins % 60;
            var hours = (mins - minutes) / 60;

            // less than a hour
            if (hours <= 0)
            {
                // Under a minute prints seconds only; otherwise minutes and padded seconds are
                // printed, so 125 gives 2m 05s.
                if (mins <= 0)
                {
                    return string.Format("{0}s", (int)secs);
                }

                return string.Format("{0}m {1}s", (int)minutes, TwoDigits((int)secs));
            }

            // less than a day
            if (hours < 24)
            {
                // force seconds
                if (forceSec)
                {
                    return string.Format("{0}h {1}m {2}s", (int)hours, TwoDigits((int)minutes), TwoDigits((int)secs));
                }

                // 3600 gives 1h and 3660 gives 1h 01m. With forceSec the seconds are kept, so 3665
                // gives 1h 01m 05s.
                if (minutes <= 0)
                {
                    return string.Format("{0}h", (int)hours);
                }

                return string.Format("{0}h {1}m", (int)hours, TwoDigits((int)minutes));
            }

            // more than a day
            var hoursOfDay = hours % 24;
            // From 24 hours on, days and hours are unpadded: 90061 gives 1d 1h, or 1d 1h 1m 1s
            // with forceSec.
            var days = (hours - hoursOfDay) / 24;

            // force seconds
            if (forceSec)
            {
                return string.Format("{0}d {1}h {2}m {3}s", (int)days, (int)hoursOfDay, (int)minutes, (int)secs);
            }

            return string.Format("{0}d {1}h", (int)days, (int)hoursOfDay);
        }
    }
}

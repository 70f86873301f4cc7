/*
 * Formatting helpers for list items: seconds to hh:mm:ss, bytes to megabytes, and the pixel width
 * of text. The string overloads parse to int first and return null when parsing fails, including
 * values beyond the Int32 range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace gui.Util
{
    class Converter
    {
        public static string convertDuration(string duration)
        {
            int durationInt = 0;
            if (Int32.TryParse(duration, out durationInt))
            {
                return convertDuration(durationInt);
            }
            return null;            
        }

        public static string convertDuration(int duration)
        {
            // Zero or negative durations, including a parsed "0", are shown as "not def".
            if (duration <= 0) return "not def";

            TimeSpan timeSpan = TimeSpan.FromSeconds(duration);
            // Each part is left-padded to two digits, e.g. 65 seconds gives "00:01:05".
            return String.Format("{0}:{1}:{2}", (((int)timeSpan.TotalHours).ToString().Length == 1) ? "0" + ((int)timeSpan.TotalHours).ToString() : ((int)timeSpan.TotalHours).ToString(),
                (timeSpan.Minutes.ToString().Length == 1) ? "0" + timeSpan.Minutes.ToString() : timeSpan.Minutes.ToString(),
                (timeSpan.Seconds.ToString().Length == 1 ? "0" + timeSpan.Seconds.ToString() : timeSpan.Seconds.ToString()));
        }

        public static string convertToMBytes(string sizeInBytes)
        {
            int sizeInBytesInt = 0;
            if (Int32.TryParse(sizeInBytes, out sizeInBytesInt))
            {
                return convertToMBytes(sizeInBytesInt);
            }
            return null;
        }

        public static string convertToMBytes(int sizeInBytes)
        {
            // Divides by 1048576 bytes per megabyte and rounds to two decimals in the current
            // culture, e.g. 1572864 gives "1.5", or "1,5" where the decimal separator is a comma.
            return String.Format("{0}", Math.Round(((double)sizeInBytes / 1048576), 2));
        }

        public static int getStringLength(string str, Font font)
        {
            return TextRenderer.MeasureText(str, font).Width;
        }
    }
}

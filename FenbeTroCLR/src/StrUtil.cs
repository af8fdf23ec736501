/*
 * Formats byte counts and durations as short English text. Sizes are scaled by shifting right 10,
 * 20 or 30 bits, so units are powers of 1024 and fractions are truncated. etaToText splits seconds
 * into hours, minutes and seconds and returns an empty string past one day. timeToText puts whole
 * days in front of the etaToText result.
 */
using System;

namespace FenbeTro.CLR {

    public class StrUtil {

        public enum ByteSize { Byte, KByte, MByte, GByte };

        /// <summary>
        /// Size in seconds an eta can be.
        /// </summary>
        static ulong MaxSec = 86400;

        public static string sizeToText(
            ulong bytes,
            ByteSize size) {

            // Enforce a minimum value
            // to avoid div by zero exceptions.
            if (bytes == 0){
                // A zero count in a larger unit becomes 1, which still shifts down to 0, so 0 with
                // KByte gives "0 KB".
                if (size != ByteSize.Byte)
                    bytes = 1;
            }

            switch (size) {

            case ByteSize.Byte:
                return (bytes) + " B";

            case ByteSize.KByte: {
                    UInt64 k = bytes >> 10;
                    return k.ToString() + " KB";
                }

            case ByteSize.MByte: {
                    UInt64 m = bytes >> 20;
                    return m.ToString() + " MB";
                }

            case ByteSize.GByte: {
                    UInt64 g = bytes >> 30;
                    return g.ToString() + " GB";
                }
            }
            // Reached only for a ByteSize value outside the four named members.
            return "";
        }

        /// <summary>
        /// The unit is picked automatically with strict comparisons: 1024 bytes gives "1024 B",
        /// 1536 gives "1 KB" and exactly 1073741824 gives "1024 MB".
        /// </summary>
        public static string sizeToText(UInt64 bytes) {

            // Gigabytes
            if (bytes > 1073741824) {

                UInt64 g = bytes >> 30;
                return g.ToString() + " GB";
            }
            // MByte
            else if (bytes > 1048576) {

                UInt64 m = bytes >> 20;
                return m.ToString() + " MB";
            }
            // KB
            else if (bytes > 1024) {

                UInt64 k = bytes >> 10;
                return k.ToString() + " KB";
            }

            // Bytes
            return bytes.ToString() + " B";
        }

        public static string etaToText(UInt64 etaSec) {

            // Enough?
            if (etaSec > MaxSec)
                return "";

            // Eta is more than 1 hour ?
            UInt64 eta = etaSec;
            UInt64 hours = 0;
            UInt64 minutes = 0;
            // Example: 3725 s gives 1 hour with 125 s left, then 2 minutes and 5 seconds, so the
            // result is "1 hours and 2 minutes and 5 seconds". Because the tests are strict,
            // exactly 3600 reads "60 minutes and 0 seconds" and exactly 60 reads "60 seconds".
            if (etaSec > 3600) {

                hours = etaSec / 3600;
                eta = etaSec - hours * 3600;
            }

            // Eta is more than 1 minute ?
            if (eta > 60) {
                minutes = eta / 60;
                eta = eta - minutes * 60;
            }

            //
            // Convert to string
            //

            string str = "";

            // Hours
            if (hours > 0)
                str = hours.ToString() + " hours and ";

            // With no hours and no minutes the prefix stays empty, so only the seconds are shown,
            // e.g. 45 gives "45 seconds".
            if (minutes > 0)
                str += minutes.ToString() + " minutes and ";
            else if (hours > 0)
                str += "0 minutes and ";
            else
                str = "";

            str += eta.ToString() + " seconds";
            return str;
        }

        /// <summary>
        /// The span in etaToText's words, with the days in front when there are any.
        /// </summary>
        public static string timeToText(TimeSpan span) {

            // Only the seconds past the whole days are passed on, with fractions truncated by the
            // cast. For example, 1 day and 2 hours leaves 7200, so the value never exceeds
            // etaToText's one-day limit.
            string rest = etaToText((UInt64)(span.TotalSeconds - span.Days * 86400));
            if (span.Days > 0)
                return span.Days.ToString() + " days and " + rest;
            return rest;
        }
    }
}

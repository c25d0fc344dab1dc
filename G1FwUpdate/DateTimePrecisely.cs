/*
 * Gives the current time as a wall-clock snapshot from first use of the type plus the
 * Environment.TickCount milliseconds elapsed since then.
 */
using System;

namespace G1FwUpdate
{
    class DateTimePrecisely
    {
        private static DateTime _start = DateTime.Now;
        private static int _startTick = Environment.TickCount;

        public static DateTime Now
        {
            get { return _start.AddMilliseconds(Environment.TickCount - _startTick); }
        }


    }
}

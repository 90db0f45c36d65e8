using System;

namespace Cheetah_VPN_Windows.Util
{
    class DateTimeClass
    {
        /// <summary>
        /// Unix time in seconds, the same instant in every time zone.
        /// </summary>
        public static int BeijingTimeStampNow()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}

// Stand-in for the host application's common library: only the member this project calls.
using System;

namespace FASTER.Application.Common
{
    public static class Function
    {
        public static DateTime ToLocalTime(DateTime utc, TimeZoneInfo zone) => TimeZoneInfo.ConvertTimeFromUtc(utc, zone);
    }
}

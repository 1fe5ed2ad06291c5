/*
 * Carries an import's settings: the integration ID and the user's time zone.
 */
using System;

namespace SAP.Inventory.Application
{
    public class ImportConfiguration
    {
        public int IntegrationID { get; set; }
        public TimeZoneInfo FasterUserTimeZoneInfo { get; set; }
    }
}

/*
 * Provides shared helpers for the import: a blank check that builds its error text, and a writer
 * for integration log rows.
 */
namespace SAP.Inventory.Application
{
    public static class Function
    {
        /// <summary>True when fieldValue is not blank; else error names the record's key and the field.</summary>
        public static bool ValidateRequiredField(string keyName, string keyValue, string fieldName, string fieldValue, ref string error)
        {
            if (!string.IsNullOrWhiteSpace(fieldValue))
            {
                return true;
            }
            // On failure the error is overwritten, e.g. "PX_TRANSFER_PK:[TR-0001] PX_TRANS_NAME is
            // required."; on success the caller's error stays untouched.
            error = string.Format(IntegrationStringResources.RequiredFieldMissingMessage, keyName, keyValue, fieldName);
            return false;
        }

        public static void WriteIntegrationLog(int integrationId, IntegrationLogLevel level, IntegrationLogMessageType messageType, string message, string importType)
        {
            // Each call opens its own connection, so the log row is written apart from any
            // transaction of the caller.
            using var connection = Database.Open();
            Database.Command(connection, "INSERT INTO IntegrationLog (IntegrationID, Level, MessageType, Message, ImportType) VALUES (@0, @1, @2, @3, @4)",
                integrationId, level.ToString(), messageType.ToString(), message, importType).ExecuteNonQuery();
        }
    }
}

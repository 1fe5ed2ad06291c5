/*
 * Log levels, message types and import types; log rows store these names as text.
 */
namespace SAP.Inventory.Application
{
    public enum IntegrationLogLevel { Full }

    public enum IntegrationLogMessageType { Error, Warning }

    public enum STLInventoryImportType { InventoryIntegration }
}

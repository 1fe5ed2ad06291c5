/*
 * Tests the part-transfer import end to end against a SQLite file seeded from sample.sql, using a
 * payload read from transfer.json. Each test checks the returned message, the integration log, the
 * Stock totals and the PartTransfer rows. The failure theory changes one field of the first
 * record, then expects the message as the only logged error and no stock moved.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using SAP.Inventory;
using SAP.Inventory.Application;
using Xunit;

// Each test runs on a database file of its own with the example's sample data and payload.
public class PartTransferImportTests
{
    /// <summary>
    /// Integration ID 7 is the value the log queries filter on.
    /// </summary>
    private readonly PartTransferImport _import = new PartTransferImport(new ImportConfiguration { IntegrationID = 7, FasterUserTimeZoneInfo = TimeZoneInfo.Utc });

    public PartTransferImportTests()
    {
        // xUnit builds a new instance for each test, so each test gets a fresh temp file; the
        // static connection string makes every later Open use it.
        Database.ConnectionString = $"Data Source={Path.GetTempFileName()}";
        Scalar(File.ReadAllText("sample.sql"));
    }

    private static object Scalar(string sql)
    {
        using var connection = Database.Open();
        return Database.Command(connection, sql).ExecuteScalar();
    }

    /// <summary>
    /// Lists stock as "code=quantity" pairs sorted by storeroom, e.g. "S01=10" before any transfer.
    /// </summary>
    private static string Stock() => (string)Scalar("SELECT group_concat(StoreroomCode || '=' || Quantity) FROM (SELECT * FROM Stock ORDER BY StoreroomCode)");

    private static string Payload(string field = null, object value = null)
    {
        var records = JArray.Parse(File.ReadAllText("transfer.json"));
        if (field != null)
        {
            // A null value is written as JSON null rather than removing the field.
            records[0][field] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }
        return records.ToString();
    }

    [Fact]
    public void ValidRecordMovesTheStockAndSavesTheTransfer()
    {
        Assert.Equal("", _import.PartTransfer(Payload(), out var primaryKey));
        Assert.Equal("TR-0001", primaryKey);
        Assert.Equal("S01=8,S02=2", Stock());
        Assert.Equal(1L, Scalar("SELECT count(*) FROM PartTransfer WHERE SapHanaPk = 'TR-0001' AND TransferQty = 2 AND FromBinlocation = '01-A-01'"));
    }

    [Theory]
    [InlineData("PX_TRANS_NAME", " ", "PX_TRANSFER_PK:[TR-0001] PX_TRANS_NAME is required.")]
    [InlineData("PX_TRANSFERQTY", 0, "PX_TRANSFER_PK:[TR-0001] The transfer quantity must be greater than zero.")]
    [InlineData("PX_MOVEMENTTYPE", "312", "PX_TRANSFER_PK:[TR-0001] The movement type must be 311.")]
    [InlineData("PX_PARTSTROOMOUT", "09-A-01", "PX_TRANSFER_PK:[TR-0001] No storeroom is set up for bin 09-A-01 in plant 1000.")]
    [InlineData("PX_PARTSTRROOMIN", "09-B-07", "PX_TRANSFER_PK:[TR-0001] No storeroom is set up for bin 09-B-07 in plant 1000.")]
    [InlineData("PX_PARTNUMBEROUT", null, "TransferOutPartNumber is required.")]
    [InlineData("PX_PARTNUMBEROUT", "P-999", "Invalid Data PX_TRANSFER_PK:[TR-0001] :Part P-999 is not stocked in storeroom S01.")]
    [InlineData("PX_TRANSFERQTY", 11, "PX_TRANSFER_PK:[TR-0001] The transfer quantity 11 of part P-100 is more than the 10 on hand.")]
    public void FailedRecordReturnsAndLogsItsMessageAndMovesNoStock(string field, object value, string message)
    {
        // The returned message carries the "InventoryIntegration-" prefix, while the log row
        // stores the bare message.
        Assert.Equal("InventoryIntegration-" + message, _import.PartTransfer(Payload(field, value), out _));
        Assert.Equal(message, Scalar("SELECT group_concat(Message) FROM IntegrationLog WHERE MessageType = 'Error' AND IntegrationID = 7"));
        Assert.Equal("S01=10", Stock());
        Assert.Equal(0L, Scalar("SELECT count(*) FROM PartTransfer"));
    }

    [Fact]
    public void PayloadThatIsNotAnArrayReturnsTheParserMessage()
    {
        // Trimming the brackets and line breaks leaves a bare JSON object, which cannot be read as
        // a list, so no record key is read and "0" comes back.
        var message = _import.PartTransfer(Payload().Trim('[', ']', '\r', '\n'), out var primaryKey);
        Assert.Equal("0", primaryKey);
        Assert.StartsWith("InventoryIntegration-Cannot deserialize the current JSON object", message);
        Assert.Contains("''System.Collections.Generic.List", message);
        Assert.Equal(IntegrationStringResources.ReferW604ReportMessage, Scalar("SELECT Message FROM IntegrationLog WHERE MessageType = 'Warning'"));
        Assert.Equal(1L, Scalar("SELECT count(*) FROM IntegrationLog WHERE MessageType = 'Error' AND Message LIKE 'Newtonsoft.Json.JsonSerializationException%'"));
    }

    [Fact]
    public void ReusedImporterStartsEachCallAfresh()
    {
        // A failed call, a good one, then an empty array: only the good one moves stock, so state
        // from one call does not carry into the next.
        Assert.NotEqual("", _import.PartTransfer(Payload("PX_TRANSFERQTY", 0), out _));
        Assert.Equal("", _import.PartTransfer(Payload(), out _));
        Assert.NotEqual("", _import.PartTransfer("[]", out _));
        Assert.Equal("S01=8,S02=2", Stock());
        Assert.Equal(1L, Scalar("SELECT count(*) FROM PartTransfer"));
    }
}

// Imports part-transfer payload files into a SQLite database file:
// dotnet run --project example -- <database file> <payload file>...
using System;
using System.IO;
using SAP.Inventory;
using SAP.Inventory.Application;

Database.ConnectionString = $"Data Source={args[0]}";
using (var connection = Database.Open())
{
    Database.Command(connection, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql"))).ExecuteNonQuery();
}

var import = new PartTransferImport(new ImportConfiguration { IntegrationID = 1, FasterUserTimeZoneInfo = TimeZoneInfo.Local });
foreach (var payloadFile in args[1..])
{
    var message = import.PartTransfer(File.ReadAllText(payloadFile), out var primaryKey);
    Console.WriteLine($"{primaryKey}: {(message.Length == 0 ? "imported" : message)}");
}

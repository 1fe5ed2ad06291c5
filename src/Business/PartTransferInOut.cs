/*
 * Models one stock transfer between storerooms and persists it in SQLite. A caller fills the
 * properties and calls Save, which runs CheckRules and then DataPortal_Insert. The insert reads
 * stock on hand, decrements the source, credits the destination and records the transfer in one
 * transaction committed at the end. A missing source stock row is reported through ErrorMessages,
 * and too large a quantity throws.
 */
using System;
using System.Text;
using Csla;
using Csla.Rules;
using SAP.Inventory.Application;

namespace SAP.Inventory.Business
{
    /// <summary>A transfer of stock out of one storeroom and into another.</summary>
    public class PartTransferInOut : BusinessBase<PartTransferInOut>
    {
        public int IntegrationID { get; set; }
        public string PrimaryKeyColumnName { get; set; }
        public string SapHanaPk { get; set; }
        public string FromStoreroom { get; set; }
        public string FromBinlocation { get; set; }
        public string TransferOutPartNumber { get; set; }
        public string ToStoreroom { get; set; }
        public string ToBinlocation { get; set; }
        public string TransferInPartNumber { get; set; }
        public decimal TransferQty { get; set; }
        public DateTime TransactionDate { get; set; }
        public string AdditionalComment { get; set; }
        /// <summary>
        /// Collects failures reported without an exception; Save then returns normally, so a caller
        /// must check this after saving.
        /// </summary>
        public StringBuilder ErrorMessages { get; } = new StringBuilder();

        public static PartTransferInOut New() => new PartTransferInOut();

        /// <summary>
        /// Only a blank transfer-out part number breaks a rule, and Save then throws before any
        /// database work.
        /// </summary>
        protected override void CheckRules()
        {
            if (string.IsNullOrWhiteSpace(TransferOutPartNumber))
            {
                BrokenRulesCollection.Add(new BrokenRule { Description = "TransferOutPartNumber is required." });
            }
        }

        /// <summary>Moves the stock and saves the transfer in one transaction; nothing is saved when it fails.</summary>
        protected override void DataPortal_Insert()
        {
            using var connection = Database.Open();
            using var transaction = connection.BeginTransaction();
            var onHand = Database.Command(connection, "SELECT Quantity FROM Stock WHERE StoreroomCode = @0 AND PartNumber = @1",
                FromStoreroom, TransferOutPartNumber).ExecuteScalar();
            // With no source stock row the error is recorded and the method returns without
            // committing, so disposing the transaction rolls it back.
            if (onHand == null)
            {
                ErrorMessages.Append($"Part {TransferOutPartNumber} is not stocked in storeroom {FromStoreroom}.");
                return;
            }

            var quantityOnHand = Convert.ToDecimal(onHand);
            // A quantity equal to the stock on hand passes: 11 against 10 throws, while 10 against
            // 10 leaves zero.
            if (TransferQty > quantityOnHand)
            {
                throw new RollbackException($"{PrimaryKeyColumnName}:[{SapHanaPk}] The transfer quantity {TransferQty} of part {TransferOutPartNumber} is more than the {quantityOnHand} on hand.");
            }

            Database.Command(connection, "UPDATE Stock SET Quantity = Quantity - @2 WHERE StoreroomCode = @0 AND PartNumber = @1",
                FromStoreroom, TransferOutPartNumber, TransferQty).ExecuteNonQuery();
            // Upsert: a missing destination row is created with the quantity, and an existing one
            // is increased; e.g. S01=10 with a transfer of 2 gives S01=8, S02=2.
            Database.Command(connection, "INSERT INTO Stock (StoreroomCode, PartNumber, Quantity) VALUES (@0, @1, @2) " +
                "ON CONFLICT (StoreroomCode, PartNumber) DO UPDATE SET Quantity = Quantity + excluded.Quantity",
                ToStoreroom, TransferInPartNumber, TransferQty).ExecuteNonQuery();
            Database.Command(connection, "INSERT INTO PartTransfer (IntegrationID, PrimaryKeyColumnName, SapHanaPk, FromStoreroom, FromBinlocation, " +
                "TransferOutPartNumber, ToStoreroom, ToBinlocation, TransferInPartNumber, TransferQty, TransactionDate, AdditionalComment) " +
                "VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10, @11)",
                IntegrationID, PrimaryKeyColumnName, SapHanaPk, FromStoreroom, FromBinlocation, TransferOutPartNumber,
                ToStoreroom, ToBinlocation, TransferInPartNumber, TransferQty, TransactionDate, AdditionalComment).ExecuteNonQuery();
            // Committing last makes the three writes land together.
            transaction.Commit();
        }
    }
}

/*
 * Holds payload field names and composite-format message templates; each template takes the key
 * field's name as {0} and its value as {1}.
 */
namespace SAP.Inventory.Application
{
    /// <summary>The texts of the integration's messages and the payload's field names.</summary>
    public static class IntegrationStringResources
    {
        /// <summary>
        /// Each field-name constant's value equals its own name, which matches the SapPartTransfer
        /// property of that name.
        /// </summary>
        public const string PX_TRANSFER_PK = "PX_TRANSFER_PK";
        public const string PX_PLANTNUMBER = "PX_PLANTNUMBER";
        public const string PX_MOVEMENTTYPE = "PX_MOVEMENTTYPE";
        public const string PX_PARTSTROOMOUT = "PX_PARTSTROOMOUT";
        public const string PX_PARTSTRROOMIN = "PX_PARTSTRROOMIN";
        public const string PX_PARTNUMBERIN = "PX_PARTNUMBERIN";
        public const string PX_TRANSFERDATE = "PX_TRANSFERDATE";
        public const string PX_TRANSFERTIME = "PX_TRANSFERTIME";
        public const string PX_TRANS_NAME = "PX_TRANS_NAME";

        /// <summary>
        /// {2} is the bin and {3} the plant, e.g. "PX_TRANSFER_PK:[TR-0001] No storeroom is set up
        /// for bin 09-A-01 in plant 1000."
        /// </summary>
        public const string InValidStoreroomInTLUserDefined = "{0}:[{1}] No storeroom is set up for bin {2} in plant {3}.";
        public const string PartTransferQuantityLessThanOrEqualZeroMessage = "{0}:[{1}] The transfer quantity must be greater than zero.";
        public const string PartTransferMovementTypeNotValidMessage = "{0}:[{1}] The movement type must be 311.";
        public const string ReferW604ReportMessage = "The import failed; see the W604 integration report for details.";
        public const string RequiredFieldMissingMessage = "{0}:[{1}] {2} is required.";
    }
}

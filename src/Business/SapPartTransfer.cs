/*
 * Holds one record of the part-transfer payload; the property names match the payload's JSON keys,
 * which the tests set by those names.
 */
namespace SAP.Inventory.Business
{
    /// <summary>One part-transfer record of the upstream ERP's payload.</summary>
    public class SapPartTransfer
    {
        public string PX_TRANSFER_PK { get; set; }
        public string PX_PLANTNUMBER { get; set; }
        public string PX_MOVEMENTTYPE { get; set; }
        public string PX_PARTSTROOMOUT { get; set; }
        public string PX_PARTSTRROOMIN { get; set; }
        public string PX_PARTNUMBEROUT { get; set; }
        public string PX_PARTNUMBERIN { get; set; }
        /// <summary>
        /// The quantity is the only numeric field; the date and time stay as strings.
        /// </summary>
        public decimal PX_TRANSFERQTY { get; set; }
        public string PX_TRANSFERDATE { get; set; }
        public string PX_TRANSFERTIME { get; set; }
        public string PX_TRANS_NAME { get; set; }
    }
}

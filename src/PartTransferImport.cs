/*
 * Imports one part transfer from a JSON array payload into the inventory system. PartTransfer
 * deserializes the payload and keeps the first element in _record. It then checks that element
 * with ValidateRecord and looks up the source and destination storerooms from the plant number and
 * bin values. Finally it calls SavePartTransferInOut, which builds and saves a PartTransferInOut.
 * Failures from every stage end up in _errorMessage, are written to the integration log and are
 * returned. An empty string means success.
 */
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using Newtonsoft.Json;
using SAP.Inventory.Application;
using SAP.Inventory.Business;
using Function = SAP.Inventory.Application.Function;

namespace SAP.Inventory
{
    public class PartTransferImport
    {
        /// <summary>
        /// Holds the object built by the last SavePartTransferInOut call, replaced by what Save
        /// returns. PartTransfer reads its ErrorMessages after a save, and its
        /// BrokenRulesCollection when a validation exception is caught.
        /// </summary>
        private PartTransferInOut _partTransferInOut;
        public ImportConfiguration Configuration { get; set; }

        /// <summary>
        /// The record being imported, replaced on each PartTransfer call.
        /// </summary>
        private SapPartTransfer _record = new SapPartTransfer();
        /// <summary>
        /// Result text shared by every stage of PartTransfer; empty means no failure so far.
        /// </summary>
        private string _errorMessage = string.Empty;

        public PartTransferImport(ImportConfiguration importConfiguration)
        {
            Configuration = importConfiguration;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise the failure text prefixed with the import
        /// type name. The primaryKey out value stays "0" if the payload cannot be deserialized.
        /// </summary>
        public string PartTransfer(string payload, out string primaryKey)
        {
            // Set before the try so the out parameter has a value even when deserialization
            // throws.
            primaryKey = "0";
            // Cleared because the field keeps the previous call's message.
            _errorMessage = string.Empty;
            try
            {
                IList<SapPartTransfer> partTransferList = JsonConvert.DeserializeObject<List<SapPartTransfer>>(payload);
                _record = new SapPartTransfer();
                if (partTransferList.Count > 0)
                {
                    // Only the first element is imported; any further records in the array are
                    // ignored. On an empty array the blank record stays in use.
                    _record = partTransferList[0];
                }

                primaryKey = _record.PX_TRANSFER_PK;

                // On failure ValidateRecord has already written its message into _errorMessage
                // through the ref, so the storeroom lookup is skipped and the message is logged
                // below.
                if (ValidateRecord(ref _errorMessage))
                {

                    // Only the first two characters of each bin value pick the storeroom; the full
                    // value is kept as the bin location in SavePartTransferInOut. A one-character
                    // value is looked up whole.
                    var fromStoreroom = BusinessHelper.StoreroomGet(_record.PX_PLANTNUMBER, _record.PX_PARTSTROOMOUT.Substring(0, Math.Min(2, _record.PX_PARTSTROOMOUT.Length)));
                    var toStoreroom = BusinessHelper.StoreroomGet(_record.PX_PLANTNUMBER, _record.PX_PARTSTRROOMIN.Substring(0, Math.Min(2, _record.PX_PARTSTRROOMIN.Length)));
                    

                    // The source bin is checked first, so when both lookups fail only the source
                    // bin value appears in the message.
                    if (string.IsNullOrWhiteSpace(fromStoreroom.StoreroomCode))
                    {
                        _errorMessage = string.Format(IntegrationStringResources.InValidStoreroomInTLUserDefined,
                            IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, _record.PX_PARTSTROOMOUT, _record.PX_PLANTNUMBER);
                    }
                    else if (string.IsNullOrWhiteSpace(toStoreroom.StoreroomCode))
                    {
                        _errorMessage = string.Format(IntegrationStringResources.InValidStoreroomInTLUserDefined,
                            IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, _record.PX_PARTSTRROOMIN, _record.PX_PLANTNUMBER);
                    }
                    else if (!string.IsNullOrWhiteSpace(toStoreroom.StoreroomCode) && !string.IsNullOrWhiteSpace(fromStoreroom.StoreroomCode))
                    {
                        // Runs only when both storerooms resolved; it passes the looked-up
                        // storeroom codes, not the raw bin values.
                        SavePartTransferInOut(fromStoreroomCode: fromStoreroom.StoreroomCode, toStoreroomCode: toStoreroom.StoreroomCode);
                        // Errors reported by the saved object become an "Invalid Data" message
                        // carrying the transfer key.
                        if (!string.IsNullOrWhiteSpace(_partTransferInOut.ErrorMessages.ToString()))
                        {
                            _errorMessage = $"Invalid Data {IntegrationStringResources.PX_TRANSFER_PK}:[{_record.PX_TRANSFER_PK}] :{_partTransferInOut.ErrorMessages}";
                        }
                    }
                }

                // Covers validation, storeroom and save errors; each exception handler below
                // writes its own log entries instead.
                if (!string.IsNullOrWhiteSpace(_errorMessage))
                {
                    Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, _errorMessage,
                    STLInventoryImportType.InventoryIntegration.ToString());
                }
            }
            catch (JsonSerializationException e)
            {
                // Single quotes are doubled only in the returned text; the log entry below
                // receives the full exception, including its stack trace.
                _errorMessage = e.Message.Replace("'", "''");
                
                Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Warning, IntegrationStringResources.ReferW604ReportMessage,
                STLInventoryImportType.InventoryIntegration.ToString());
                
                Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, e.ToString(), STLInventoryImportType.InventoryIntegration.ToString());
            }
            catch (Csla.Rules.ValidationException)
            {
                // Only the first broken rule's description is reported. With no object or no
                // broken rules, _errorMessage stays as it was and nothing is logged.
                if (_partTransferInOut != null)
                {
                    if (_partTransferInOut.BrokenRulesCollection?.Count > 0)
                    {
                        _errorMessage = _partTransferInOut.BrokenRulesCollection[0].Description;
                        Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, _errorMessage,
                            STLInventoryImportType.InventoryIntegration.ToString());
                    }
                }
            }
            catch (Csla.DataPortalException dpe)
            {
                // The full type names are compared, so only an exception of exactly the
                // RollbackException type matches, not a subclass. In that case its message is
                // returned as is. Otherwise the caller gets the generic reference message and the
                // detail goes only to the log.
                if (dpe.BusinessException != null && typeof(RollbackException).FullName.Equals(dpe.BusinessException.GetType().FullName))
                {
                    _errorMessage = dpe.BusinessExceptionMessage;
                    Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, _errorMessage, STLInventoryImportType.InventoryIntegration.ToString());
                }
                else
                {
                    _errorMessage = IntegrationStringResources.ReferW604ReportMessage;
                    Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Warning, IntegrationStringResources.ReferW604ReportMessage,
                    STLInventoryImportType.InventoryIntegration.ToString());
                    Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, dpe.BusinessExceptionMessage, STLInventoryImportType.InventoryIntegration.ToString());
                }
            }
            catch (Exception e)
            {
                // The caller gets the generic reference message, while the exception text is
                // written only to the log.
                _errorMessage = IntegrationStringResources.ReferW604ReportMessage;
                
                Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Warning, IntegrationStringResources.ReferW604ReportMessage,
                STLInventoryImportType.InventoryIntegration.ToString());
                
                Function.WriteIntegrationLog(Configuration.IntegrationID, IntegrationLogLevel.Full, IntegrationLogMessageType.Error, e.Message,
                STLInventoryImportType.InventoryIntegration.ToString());
            }

            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                // The enum member name becomes the prefix, so a message "X" is returned as
                // "InventoryIntegration-X".
                _errorMessage = $"{STLInventoryImportType.InventoryIntegration}-{_errorMessage}";
            }

            return _errorMessage;
        }

        /// <summary>
        /// Required fields are checked in order with short-circuiting, so only the first missing
        /// field is reported in strError. Quantity is checked next, then movement type.
        /// </summary>
        private bool ValidateRecord(ref string strError)
        {
            //Checking required values
            if (
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_PLANTNUMBER, _record.PX_PLANTNUMBER, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_MOVEMENTTYPE, _record.PX_MOVEMENTTYPE, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_PARTSTROOMOUT, _record.PX_PARTSTROOMOUT, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_PARTSTRROOMIN, _record.PX_PARTSTRROOMIN, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_PARTNUMBERIN, _record.PX_PARTNUMBERIN, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_TRANSFERDATE, _record.PX_TRANSFERDATE, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_TRANSFERTIME, _record.PX_TRANSFERTIME, ref strError) ||
            !Function.ValidateRequiredField(IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK, IntegrationStringResources.PX_TRANS_NAME, _record.PX_TRANS_NAME, ref strError))
            {
                return false;
            }

            //Quantity cannot be zero or less
            if (_record.PX_TRANSFERQTY <= 0)
            {
                // Zero and negative quantities both fail here.
                strError = string.Format(IntegrationStringResources.PartTransferQuantityLessThanOrEqualZeroMessage, IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK);
                return false;
            }

            //Movement Type cannot be anything apart 311.. values
            if (!_record.PX_MOVEMENTTYPE.StartsWith("311"))
            {
                // Accepts any value beginning with "311", e.g. "311" or "3110", and rejects e.g.
                // "312".
                strError = string.Format(IntegrationStringResources.PartTransferMovementTypeNotValidMessage, IntegrationStringResources.PX_TRANSFER_PK, _record.PX_TRANSFER_PK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the record into a new PartTransferInOut. Storerooms come from the lookup, while
        /// the bin locations get the full raw bin values. Must run after _record is set and both
        /// storeroom codes are resolved.
        /// </summary>
        private void SavePartTransferInOut(string fromStoreroomCode, string toStoreroomCode)
        {
            _partTransferInOut = PartTransferInOut.New();
            _partTransferInOut.IntegrationID = Configuration.IntegrationID;
            _partTransferInOut.PrimaryKeyColumnName = IntegrationStringResources.PX_TRANSFER_PK;
            _partTransferInOut.SapHanaPk = _record.PX_TRANSFER_PK;
            _partTransferInOut.ToStoreroom = toStoreroomCode;
            _partTransferInOut.TransferOutPartNumber = _record.PX_PARTNUMBEROUT;
            _partTransferInOut.FromStoreroom = fromStoreroomCode;
            _partTransferInOut.FromBinlocation = _record.PX_PARTSTROOMOUT;
            _partTransferInOut.TransferInPartNumber = _record.PX_PARTNUMBERIN;
            _partTransferInOut.ToBinlocation = _record.PX_PARTSTRROOMIN;
            _partTransferInOut.TransferQty = _record.PX_TRANSFERQTY;
            // The transaction date is the current time converted to the configured user time zone,
            // not the record's transfer date and time fields.
            _partTransferInOut.TransactionDate = FASTER.Application.Common.Function.ToLocalTime(DateTime.UtcNow, Configuration.FasterUserTimeZoneInfo);
            _partTransferInOut.AdditionalComment = _record.PX_TRANS_NAME;
            // Save's return value replaces the field, so later reads of ErrorMessages see the
            // saved object.
            _partTransferInOut = _partTransferInOut.Save();
        }

    }
}

using System;

namespace SAP.Inventory.Business
{
    /// <summary>Thrown by an insert to roll its transaction back; the message is meant for the caller.</summary>
    public class RollbackException : Exception
    {
        public RollbackException(string message) : base(message) { }
    }
}

// Stand-in for CSLA .NET, which the package registry here does not serve: only the members this
// project calls. Save checks the object's rules and then runs its insert.
using System;
using System.Collections.Generic;

namespace Csla
{
    public abstract class BusinessBase<T> where T : BusinessBase<T>
    {
        public Rules.BrokenRulesCollection BrokenRulesCollection { get; } = new Rules.BrokenRulesCollection();

        /// <summary>Adds a broken rule to BrokenRulesCollection for each rule the object breaks.</summary>
        protected abstract void CheckRules();

        protected abstract void DataPortal_Insert();

        public T Save()
        {
            BrokenRulesCollection.Clear();
            CheckRules();
            if (BrokenRulesCollection.Count > 0)
            {
                throw new Rules.ValidationException("Object is not valid and can not be saved");
            }

            try
            {
                DataPortal_Insert();
            }
            catch (Exception e)
            {
                throw new DataPortalException(e);
            }
            return (T)this;
        }
    }

    public class DataPortalException : Exception
    {
        public DataPortalException(Exception businessException) : base("DataPortal.Insert failed (" + businessException.Message + ")", businessException) { }

        public Exception BusinessException => InnerException;
        public string BusinessExceptionMessage => InnerException.Message;
    }
}

namespace Csla.Rules
{
    public class BrokenRule
    {
        public string Description { get; set; }
    }

    public class BrokenRulesCollection : List<BrokenRule> { }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }
}

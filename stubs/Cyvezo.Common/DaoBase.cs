// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;

namespace Cyvezo.Common.DAO
{
    public interface IDaoBase
    {
        /// <summary>
        /// Raised whenever the data changes.
        /// </summary>
        event Action OnUpdated;
    }

    public abstract class DaoBase : IDaoBase
    {
        public event Action OnUpdated = delegate { };

        protected void triggerUpdated()
        {
            OnUpdated();
        }
    }
}

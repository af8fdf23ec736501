using System;

namespace Oblara.CLR
{
    /// <summary>
    /// What the database classes share: load progress and a load-complete event.
    /// </summary>
    public interface GenericDB
    {
        event EventHandler LoadComplete;

        string Status { get; }

        int LoadCompleation { get; }

        /// <summary>
        /// Fills the collection from the database, reporting Status and LoadCompleation.
        /// </summary>
        void load();
    }
}

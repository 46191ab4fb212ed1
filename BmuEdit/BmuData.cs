#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace BmuEdit
{
    /// <summary>
    /// Bmu item source, can be implemented by local files or remote
    /// </summary>
    public interface BmuItemSource
    {
        /// <summary>
        /// Return the item definition file
        /// </summary>
        BmuItemDef ItemDef { get; }

        /// <summary>
        /// Return true if this is local file, false otherwise
        /// </summary>
        bool Local { get; }

        /// <summary>
        /// Return true if the local file has changes unwritten, set to false after a write.
        /// </summary>
        bool Dirty { get; set; }

        /// <summary>
        /// Put a single item into the BMU
        /// </summary>
        /// <param name="item"></param>
        void PutItem(BmuItem item);

        /// <summary>
        /// Put an enumeration of items into the BMU
        /// </summary>
        /// <param name="items"></param>
        /// <param name="callback"></param>
        void PutItems(IEnumerable<BmuItem> items, ProgressReportCallback callback);

        /// <summary>
        /// Get an item by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        BmuItem GetItem(string name);

        /// <summary>
        /// Get a set of named items
        /// </summary>
        /// <param name="names"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        IEnumerable<BmuItem> GetItems(IEnumerable<string> names, ProgressReportCallback callback);

        /// <summary>
        /// Return a list of the available item names
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetItemNames();
       
    }


    // Delegates

    /// <summary>
    /// Generic callback to report back to the interface on progress
    /// </summary>
    /// <param name="SoFar">Progress so far</param>
    /// <param name="Total">Final total</param>
    public delegate void ProgressReportCallback(int SoFar, int Total);

    /// <summary>
    /// Generic callback to report back to the interface on interaction
    /// </summary>
    /// <param name="caption">Caption text</param>
    /// <param name="message">Detailed message</param>
    /// <param name="choices">Choice options</param>
    /// <param name="defaultChoice">Index of default choice</param>
    /// <returns>Item selected, zero based</returns>
    public delegate int InteractionRequestCallback(string caption, string message, string[] choices, int defaultChoice);
}

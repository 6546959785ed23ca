/*
 * Registry of system info entries grouped by category, with a report builder.
 */
using System.Collections.Generic;

namespace SRDebugger.Services
{
    public interface ISystemInformationService
    {
        IEnumerable<string> GetCategories();

        IList<InfoEntry> GetInfo(string category);
        /// <summary>
        /// Omitting the category files the entry under "Default".
        /// </summary>
        void Add(InfoEntry info, string category = "Default");
        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }
}

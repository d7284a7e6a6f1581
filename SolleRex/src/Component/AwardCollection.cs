/*
 * Lets a list of awards be looked up by key, ignoring case under the invariant culture.
 */
using System;
using System.Collections.Generic;

namespace SolleRex.Component
{
    public class AwardCollection : List<Award>
    {
        /// <summary>
        /// Returns the first award whose key matches, or null when none does; with duplicate keys
        /// only the first is reachable.
        /// </summary>
        public Award this[string key]
        {
            get
            {
                return this.Find(
                    delegate(Award award)
                    {
                        return string.Equals(award.Key, key, StringComparison.InvariantCultureIgnoreCase);
                    });
            }
        }
    }
}

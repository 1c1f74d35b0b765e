/*
 * Builds the option lists that DriverAddressingViewModel offers for group size and for the
 * disabled setting, each mapping an int value to its display string.
 */
using System.Collections.Generic;

namespace FeatureDriverAddressing
{
    /// <summary>
    /// Definitions of the default lists available for the <see cref="DriverAddressingViewModel" />
    /// </summary>
    public static class DriverAddressingViewModelDefaults
    {
        /// <summary>
        /// The default group size
        /// </summary>
        public static Dictionary<int, string> GroupSize
        {
            // A new dictionary is built on every access, so a caller can change the returned one
            // without affecting other callers.
            get
            {
                // Holds seven entries, matching the initial capacity. If two lookups returned the
                // same key, Add would throw ArgumentException.
                return new Dictionary<int, string>(7) {
                    { ConstantLookup.cj(0), StringLookup.cg(23969) },
                    { ConstantLookup.cj(12), StringLookup.cg(23971) },
                    { ConstantLookup.cj(4), StringLookup.cg(23973) },
                    { ConstantLookup.cj(13), StringLookup.cg(23975) },
                    { ConstantLookup.cj(14), StringLookup.cg(23993) },
                    { ConstantLookup.cj(15), StringLookup.cg(23995) },
                    { ConstantLookup.cj(5), StringLookup.cg(23997) } };
            }
        }
        
        /// <summary>
        /// The default disabled value
        /// </summary>
        public static Dictionary<int, string> DisabledDefaults
        {
            get
            {
                // The only key comes from cj(2), the same lookup DriverAddressingScript uses as
                // the lower bound for its range checks.
                return new Dictionary<int, string>(1)  { { ConstantLookup.cj(2), StringLookup.cg(23999) } };
            }
        }
    }
}

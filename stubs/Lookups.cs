// Stand-in for the host's StringLookup and ConstantLookup, behind which the plug-in hides its own
// strings and numbers. The hidden values are not recovered: cg gives a placeholder made from n
// alone, and cj gives values chosen so that the plug-in's callers work together.
using System.Collections.Generic;

public static class StringLookup
{
    public static string cg(int n)
    {
        return "#" + n;
    }
}

public static class ConstantLookup
{
    private static readonly Dictionary<int, int> Values = new Dictionary<int, int>
    {
        { 0, 2 },    // GroupSizeStartingValue, the smallest group size
        { 1, 1 },    // GroupAddressStartingValue
        { 2, 0 },    // DisabledValue, the lowest DMX address, group size and group address
        { 3, 512 },  // the highest DMX address
        { 4, 8 },    // group size
        { 5, 128 },  // the highest group size and group address
        { 7, 7 },    // offset of the group address in the base driver's bank
        { 9, 6 },    // offset of the group size in the base driver's bank
        { 10, 16 },  // the highest personality where the device says none
        { 11, 5 },   // the base driver's memory bank
        { 12, 4 },   // group size; offset of the two DMX address bytes in the base driver's bank
        { 13, 16 },  // group size
        { 14, 32 },  // group size
        { 15, 64 },  // group size
    };

    public static int cj(int n)
    {
        return Values[n];
    }
}

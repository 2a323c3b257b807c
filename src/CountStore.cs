/*
 * Holds one shared string-to-int map, null until something assigns it.
 */
using System.Collections.Generic;

internal class CountStore { internal static Dictionary<string, int> Counts; }

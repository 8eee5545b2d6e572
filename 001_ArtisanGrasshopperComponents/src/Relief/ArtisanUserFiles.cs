/*
 * Yields each existing copy of a relative file path found in the subfolders of the Artisan
 * application-data folder. It runs lazily and walks folders in descending ordinal order of their
 * full paths, so a caller that takes the first match gets the highest-sorting folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Locates user files under the per-version Artisan folders in the application data folder, newest version first.</summary>
internal static class ArtisanUserFiles
{
    public static IEnumerable<string> Find(string relativePath)
    {
        string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Artisan");
        // A missing root gives an empty sequence, so GetDirectories is never called on an absent
        // folder.
        if (!Directory.Exists(root))
            yield break;

        var versions = new List<string>(Directory.GetDirectories(root));
        versions.Sort((a, b) => string.CompareOrdinal(b, a));
        foreach (string version in versions)
        {
            string candidate = Path.Combine(version, relativePath);
            if (File.Exists(candidate))
                yield return candidate;
        }
    }
}

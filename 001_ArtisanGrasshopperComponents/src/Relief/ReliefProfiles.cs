using System;
using ShapesKernel.Relief;

namespace ArtisanGrasshopper.Components.Relief;

/// <summary>Finds a height profile by name among the presets and the user's saved profile libraries.</summary>
internal static class ReliefProfiles
{
    public static ReliefProfile? Find(string name)
    {
        // Presets come first, so a saved profile with a preset's name is never returned.
        foreach (ReliefProfile preset in ReliefProfile.Presets())
        {
            if (string.Equals(preset.Name, name, StringComparison.OrdinalIgnoreCase))
                return preset;
        }

        // Libraries are searched newest version folder first; the first match wins.
        foreach (string file in ArtisanUserFiles.Find("ReliefProfiles.json"))
        {
            try
            {
                foreach (ReliefProfile profile in ReliefProfileLibrary.Load(file))
                {
                    if (string.Equals(profile.Name, name, StringComparison.OrdinalIgnoreCase))
                        return profile;
                }
            }
            catch
            {
                // An unreadable library file is skipped.
            }
        }

        return null;
    }
}

using System;
using System.Diagnostics;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.PlugIns;

namespace ArtisanGrasshopper
{
    /// <summary>
    /// Runtime gate for the TorteLor license.
    ///
    /// ArtisanGrasshopper carries no license logic of its own: at runtime it asks the TorteLor
    /// plugin, through reflection, whether the current machine has a valid license.
    ///
    /// The plugin assembly is recognised by its assembly name (see Plugins) and, when not yet
    /// loaded, is loaded once by its PlugIn id.
    /// </summary>
    public static class ArtisanLicense
    {
        /// <summary>
        /// Guards the cache fields and the one-time load flag.
        /// </summary>
        private static readonly object Lock = new object();
        private static bool _lastOk;
        private static DateTime _lastCheckUtc = DateTime.MinValue;
        private static string _lastMessage;
        /// <summary>
        /// Successes are cached longer than failures so a new activation is noticed within seconds.
        /// </summary>
        private static readonly TimeSpan OkTtl = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan FailTtl = TimeSpan.FromSeconds(10);
        private const string DefaultMessage = @"A valid TorteLor license is required. Open Rhino Options > Licensing to check or activate yours.";

        // The assemblies that can host the license gate, with the type holding the public
        // RequireValid() method. Add a row here to accept a new licensing source.
        private static readonly (string Assembly, string Type)[] Plugins =
        {
            ("Artisan",           "ArtisanPlugin.Scripting.LicenseGate"),
            ("TorteLorMac",   "TorteLorMac.Scripting.LicenseGate"),
        };

        // The PlugIn Id TorteLor ships under, used to load it when it is not loaded yet.
        private static readonly Guid ArtisanPlugInId = new Guid("6773a90b-0986-4614-a1fd-ab9ba952c1fb");

        // Load the Artisan assembly if no loaded assembly already exposes its licence gate.
        // Attempted at most once per session.
        private static bool _loadAttempted;
        /// <summary>
        /// Returns true only when a gate-hosting assembly is loaded after this call.
        /// </summary>
        public static bool EnsureArtisanLoaded()
        {
            if (FindArtisanAssembly() != null) return true;

            lock (Lock)
            {
                // Later calls do not try again, even when the earlier load failed.
                if (_loadAttempted) return false;
                _loadAttempted = true;
            }

            // Load by PlugInId, not by file or PlugIn name.
            try { PlugIn.LoadPlugIn(ArtisanPlugInId); } catch { }
            if (FindArtisanAssembly() != null) return true;

            return false;
        }

        private static string GateTypeName(Assembly asm)
        {
            string name;
            // Some assemblies can throw on GetName; these count as non-matching.
            try { name = asm.GetName().Name; } catch { return null; }
            foreach (var p in Plugins)
                if (string.Equals(name, p.Assembly, StringComparison.OrdinalIgnoreCase))
                    return p.Type;
            return null;
        }

        /// <summary>
        /// Find the loaded assembly that can host the license gate.
        /// </summary>
        private static Assembly FindArtisanAssembly()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if (GateTypeName(asm) != null) return asm;
            return null;
        }

        /// <summary>
        /// Runtime gate for ArtisanGrasshopper entry points.
        ///
        /// Returns true when a valid TorteLor license is detected (result cached for a
        /// short TTL); otherwise returns false and attaches a runtime error to the component.
        ///
        /// <code>if (!ArtisanLicense.Require(this)) return;</code>
        /// </summary>
        public static bool Require(GH_Component component)
        {
            // Only on failure is _lastMessage read, which Check set during the same cached probe.
            if (IsValid()) return true;

            component.AddRuntimeMessage(
                GH_RuntimeMessageLevel.Error,
                _lastMessage ?? DefaultMessage
            );
            return false;
        }

        /// <summary>
        /// Probe the TorteLor plugin via a public static method. The result is cached for a
        /// short time so a single solve does not repeat the check per component.
        /// </summary>
        public static bool IsValid()
        {
            lock (Lock)
            {
                // Once the TTL has passed, the probe runs again inside the lock, so concurrent
                // callers wait rather than probing twice.
                var ttl = _lastOk ? OkTtl : FailTtl;
                if (DateTime.UtcNow - _lastCheckUtc < ttl) return _lastOk;

                // Both outcomes are cached, including failures caused by exceptions.
                _lastOk = Check();
                _lastCheckUtc = DateTime.UtcNow;

                // Expose the result to the rest of the suite.
                ShapesKernel.LicenseStatus.Instance.IsValid = _lastOk;

                return _lastOk;
            }
        }

        private static bool Check()
        {
            Assembly found = null;
            try
            {
                EnsureArtisanLoaded();

                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var gate = GateTypeName(asm);
                    if (gate == null) continue;
                    found = asm;
                    var t = asm.GetType(gate);
                    var m = t?.GetMethod("RequireValid", BindingFlags.Public | BindingFlags.Static);
                    // Another matching assembly can still supply the gate.
                    if (m == null) continue;  // this copy predates the gate - keep looking

                    try
                    {
                        // RequireValid signals an invalid licence by throwing; a normal return
                        // means valid.
                        m.Invoke(null, null);
                        _lastMessage = null;
                        return true;
                    }
                    catch (TargetInvocationException tie)
                    {
                        // Reflection wraps the gate's exception, so its inner message is what
                        // users see.
                        _lastMessage = tie.InnerException?.Message ?? DefaultMessage;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                _lastMessage = $"TorteLor license check failed " +
                               $"({ex.GetType().Name}: {ex.Message}). {DefaultMessage}";
                return false;
            }

            // Nothing loaded, or a gate that predates the current contract.
            _lastMessage = found == null
                ? "The TorteLor plugin is not loaded in this Rhino instance and could not be loaded, " +
                  "so ArtisanGrasshopper " + GhaVersion() + " cannot validate a license. " +
                  "Check that TorteLor is installed and loads (Rhino command line, PlugInManager) " +
                  "for the account running Rhino."
                : $"TorteLor {AssemblyVersion(found)} does not expose the license gate " +
                  $"ArtisanGrasshopper {GhaVersion()} needs. Update TorteLor and ArtisanGrasshopper " +
                  "to the same release.";
            return false;
        }

        private static string GhaVersion() => AssemblyVersion(typeof(ArtisanLicense).Assembly);

        private static string AssemblyVersion(Assembly asm)
        {
            // Dynamic or in-memory assemblies can lack a location; "?" keeps the message readable.
            try { return FileVersionInfo.GetVersionInfo(asm.Location).FileVersion ?? "?"; }
            catch { return "?"; }
        }
    }
}

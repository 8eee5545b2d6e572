/*
 * Static helpers for one server job: fetch the input file over http(s), read the JSON options
 * through typed accessors, close holes in a mesh with the ShrinkWrap plug-in, describe the mesh,
 * and PUT the result back. Failures surface as ServerToolException, whose message can be shown to
 * the user and whose flag says whether resending could help; ErrorReport turns the two into the
 * JSON the app reads. Option accessors return the fallback for missing or null keys and refuse
 * values of the wrong type.
 */
using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Rhino.PlugIns;
using ShapesKernel.Enums;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Server;

public static class ServerTool
{
    /// <summary>The largest file size the server may announce for a download.</summary>
    private const long MaxDownloadBytes = 1024L * 1024L * 1024L;
    /// <summary>
    /// Shared by download and upload; each call builds its own HttpClient with this timeout.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(10);

    /// <summary>The id of the plug-in that AutomaticRepairObject relies on.</summary>
    internal static readonly Guid ShrinkWrapPlugIn = new("768DD816-C492-48B4-8C1D-28665571F281");

    // ============================================================
    // Remote IO
    // ============================================================
    /// <summary>The file at <paramref name="url"/>; throws ServerToolException with a
    /// message the caller is allowed to show the user.</summary>
    public static byte[] Download(string url)
    {
        url = Unquote(url);
        if (string.IsNullOrWhiteSpace(url))
            throw new ServerToolException("FILE_URL is empty.", false);
        // Only absolute http or https URLs get through; anything else is refused as not retryable.
        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
            || (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp))
            throw new ServerToolException("FILE_URL is not an http(s) URL.", false);

        try
        {
            using HttpClient http = new() { Timeout = Timeout };
            using HttpResponseMessage response =
                http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new ServerToolException(
                    $"The file could not be downloaded ({(int)response.StatusCode} {response.ReasonPhrase}).",
                    true);

            long? size = response.Content.Headers.ContentLength;
            // ContentLength is null when the server sends no length, and the lifted comparison is
            // then false, so the whole body is read. An announced 2 GiB gives "2048 MB, the limit
            // is 1024 MB".
            if (size > MaxDownloadBytes)
                throw new ServerToolException(
                    $"The file is too large for this tool ({size.Value / (1024 * 1024)} MB, the limit is {MaxDownloadBytes / (1024 * 1024)} MB).",
                    false);

            byte[] bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (bytes.Length == 0)
                throw new ServerToolException("The file is empty.", false);
            return bytes;
        }
        catch (ServerToolException)
        {
            // Rethrown as is, so the generic catch below does not wrap it and lose its message and
            // retry flag.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, such as a network error or a timeout, counts as retryable and
            // reports the innermost exception's message.
            throw new ServerToolException("The file could not be downloaded (" + Root(ex).Message + ").", true);
        }
    }

    /// <summary>PUT the bytes at the URL the server was given.</summary>
    public static void Upload(string url, byte[] bytes)
    {
        // A null or blank URL becomes empty through Unquote, fails TryCreate, and gets this same
        // message.
        if (!Uri.TryCreate(Unquote(url), UriKind.Absolute, out Uri uri)
            || (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp))
            throw new ServerToolException("OUTPUT_URL is not an http(s) URL.", false);

        try
        {
            using HttpClient http = new() { Timeout = Timeout };
            using ByteArrayContent content = new(bytes);
            using HttpResponseMessage response = http.PutAsync(uri, content).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new ServerToolException(
                    $"The result could not be uploaded ({(int)response.StatusCode} {response.ReasonPhrase}).",
                    true);
        }
        catch (ServerToolException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ServerToolException("The result could not be uploaded (" + Root(ex).Message + ").", true);
        }
    }

    /// <summary>OPTIONS is a JSON object; a missing or empty one is the empty object.</summary>
    public static JObject ParseOptions(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return new JObject();
        try
        {
            JToken token = JToken.Parse(json);
            // Only one level of string wrapping is undone, so "\"{\\\"a\\\":1}\"" yields the
            // object {"a":1}.
            if (token.Type == JTokenType.String)   // the object may arrive encoded as a JSON string
            {
                string inner = token.Value<string>();
                if (string.IsNullOrWhiteSpace(inner)) return new JObject();
                token = JToken.Parse(inner);
            }
            // Arrays, numbers and the like parse, but they are still refused here.
            return token as JObject
                ?? throw new ServerToolException("OPTIONS is not a JSON object.", false);
        }
        catch (JsonException)
        {
            // Malformed JSON gets the same user-facing message as a value that is not an object.
            throw new ServerToolException("OPTIONS is not a JSON object.", false);
        }
    }

    /// <summary>A positive number option, or <paramref name="fallback"/> when absent.</summary>
    public static double Number(JObject options, string name, double fallback)
    {
        // The JObject indexer yields null for a missing key, so a missing key and an explicit null
        // both fall back.
        JToken token = options[name];
        if (token is null || token.Type == JTokenType.Null)
            return fallback;
        if (token.Type != JTokenType.Float && token.Type != JTokenType.Integer)
            throw new ServerToolException($"Option \"{name}\" must be a number.", false);
        double value = token.Value<double>();
        // Integers are read as doubles; zero, negatives, NaN and infinities are refused.
        if (double.IsNaN(value) || double.IsInfinity(value) || value <= 0)
            throw new ServerToolException($"Option \"{name}\" must be greater than 0.", false);
        return value;
    }

    public static bool Flag(JObject options, string name, bool fallback)
    {
        JToken token = options[name];
        if (token is null || token.Type == JTokenType.Null)
            return fallback;
        if (token.Type != JTokenType.Boolean)
            throw new ServerToolException($"Option \"{name}\" must be true or false.", false);
        return token.Value<bool>();
    }

    public static string Text(JObject options, string name, string fallback)
    {
        JToken token = options[name];
        if (token is null || token.Type == JTokenType.Null)
            return fallback;
        if (token.Type != JTokenType.String)
            throw new ServerToolException($"Option \"{name}\" must be text.", false);
        string value = token.Value<string>();
        // Blank text counts as absent; other text comes back trimmed.
        return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
    }

    /// <summary>The "metal" option as a Metal value; GOLD_WHITE_18 when absent.
    /// An option that names no alloy is refused.</summary>
    public static Metal Alloy(JObject options)
    {
        string name = Text(options, "metal", "GOLD_WHITE_18");
        // Spaces become underscores and case is ignored, so "gold white 18" matches GOLD_WHITE_18.
        // IsDefined is needed because TryParse also accepts numeric strings such as "99" that name
        // no member.
        if (!Enum.TryParse(name.Trim().Replace(' ', '_'), true, out Metal result) || !Enum.IsDefined(typeof(Metal), result))
            throw new ServerToolException("Option \"metal\" is not a known alloy: " + name + ".", false);
        return result;
    }

    /// <summary>What the app wants to know: the message, and whether sending the
    /// same file again could succeed.</summary>
    public static string ErrorReport(string message, bool retryable)
    {
        JObject report = new JObject { ["error"] = message };
        // The key is left out entirely when the error is not retryable.
        if (retryable) report["retryable"] = true;
        return report.ToString(Formatting.None);
    }

    public static JObject MeshStats(Mesh mesh)
    {
        int nakedEdges = 0, nonManifoldEdges = 0;
        var edges = mesh.TopologyEdges;
        // Edges with one face are open boundaries; edges with more than two faces are
        // non-manifold.
        for (int i = 0; i < edges.Count; i++)
        {
            int faces = edges.GetConnectedFaces(i).Length;
            if (faces == 1) nakedEdges++;
            else if (faces > 2) nonManifoldEdges++;
        }
        bool closed = mesh.IsClosed;
        return new JObject
        {
            ["triangles"] = mesh.Faces.TriangleCount + 2 * mesh.Faces.QuadCount,
            ["closed"] = closed,
            ["shells"] = mesh.DisjointMeshCount,
            ["nakedEdges"] = nakedEdges,
            ["nonManifoldEdges"] = nonManifoldEdges,
            ["volumeMm3"] = closed ? Math.Round(Math.Abs(mesh.Volume()), 3) : null
        };
    }

    /// <summary>
    /// Close the holes. With <paramref name="separateParts"/>, a mesh made of separate
    /// shells is done shell by shell, counting the shells that fail; the parts are
    /// then put back together.
    /// </summary>
    public static Mesh ShrinkWrap(Mesh source, AutomaticRepair settings, bool separateParts,
                                  out int parts, out int failed, out bool plugInLoaded)
    {
        // The load result is only passed to the caller; the repair is attempted either way.
        plugInLoaded = PlugIn.LoadPlugIn(ShrinkWrapPlugIn);
        parts = 1;
        failed = 0;

        Mesh[] pieces = separateParts ? source.SplitDisjointPieces() : null;
        // Without splitting, or with a single shell, the whole mesh is wrapped, parts stays 1 and
        // failed stays 0, so a failure shows only as a null result.
        if (pieces is null || pieces.Length < 2)
            return ShrinkWrapOne(source, settings);

        parts = pieces.Length;
        Mesh whole = new Mesh();
        foreach (Mesh piece in pieces)
        {
            Mesh wrapped = ShrinkWrapOne(piece, settings);
            // Failed shells are left out, and the result holds only the shells that wrapped.
            if (wrapped is null) failed++; else whole.Append(wrapped);
        }
        // If every shell fails (3 parts, 3 failed), there is nothing to return, so the result is
        // null.
        return whole.Faces.Count == 0 ? null : whole;
    }

    private static Mesh ShrinkWrapOne(Mesh mesh, AutomaticRepair settings)
    {
        using AutomaticRepairObject repair = new(new GeometryBase[] { mesh }, settings);
        // Only the repaired mesh output is kept, and the repair object is disposed once Compute
        // returns.
        return repair.Compute(out Mesh wrapped, out _, out _, out _) ? wrapped : null;
    }

    /// <summary>Values may come with double quotes around them; strip those.</summary>
    public static string Unquote(string text)
    {
        return (text ?? string.Empty).Trim().Trim('"').Trim();
    }

    private static Exception Root(Exception ex)
    {
        while (ex.InnerException is not null) ex = ex.InnerException;
        return ex;
    }
}

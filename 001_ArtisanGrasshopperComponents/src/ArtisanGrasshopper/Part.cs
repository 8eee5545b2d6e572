namespace ArtisanGrasshopper
{
  using Grasshopper.Kernel;
  using Rhino.Geometry;
  using ShapesKernel.Gems;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.Serialization;
  using System.Text.RegularExpressions;

  /// <summary>
  /// <para>
  /// A part of a jewel: a named path, given as dotted segments, together with
  /// its metal geometry and its gems.
  /// </para>
  /// <para>
  /// Geometry, path and material travel together in one item. A part keeps both
  /// a list of metal geometry and a list of gems, so whole assemblies can be
  /// carried to the exporters.
  /// </para>
  /// <para>
  /// The path segments cannot contain dots — the dot is the separator.
  /// </para>
  /// </summary>
  public sealed class Part
  {
    /// <summary>
    /// Material used when a metal part has no material: 18k white gold.
    /// </summary>
    public const string DefaultMetal = "GOLD_WHITE_18";

    /// <summary>
    /// Material used when a gem part has no gem material and no material: diamond.
    /// </summary>
    public const string DefaultGem = "DIAMOND";

    /// <summary>
    /// Setting used when a gem part doesn't name one: a prong setting.
    /// </summary>
    public const string DefaultSetting = "PRONGS";

    /// <summary>
    /// Path segments: letters, digits, '_' and '-', joined by '.', no spaces.
    /// </summary>
    private static readonly Regex PathPattern = new Regex(@"^[A-Za-z0-9_\-]+(\.[A-Za-z0-9_\-]+)*$",
      RegexOptions.Compiled);

    /// <summary>The geometry of the part: meshes, breps, surfaces and curves.</summary>
    public List<GeometryBase> Metal { get; } = new List<GeometryBase>();

    /// <summary>The gems of the part.</summary>
    public List<GemObject> Gems { get; } = new List<GemObject>();

    #region constructors

    public Part(string path)
    {
      // The path is normalized but not validated here; only PartsBuilder checks it against
      // PathPattern.
      Path = Normalize(path) ?? throw new ArgumentException("A part needs a path.", nameof(path));
    }

    #endregion constructors

    #region description

    /// <summary>
    /// The entity path, its segments joined by dots. Never null.
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// The label of the part, shown in place of the path when set.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// The material, given apart from the path.
    /// </summary>
    public string Material { get; set; }

    /// <summary>
    /// The setting of a gem part, as an upper-case token, e.g. PRONGS.
    /// </summary>
    public string Setting { get; set; }

    /// <summary>
    /// The scheme declaration of the part, in insertion order.
    /// </summary>
    public Dictionary<string, object> Scheme { get; set; }

    /// <summary>
    /// Whether the part was made by a component that builds parts.
    /// </summary>
    public bool Published { get; set; }
    #endregion

    #region derived description

    /// <summary>
    /// The path as a list of segments.
    /// </summary>
    public string[] Segments => Path.Split('.');

    /// <summary>
    /// The section of the path (its first segment).
    /// </summary>
    public string Section => Segments[0];

    /// <summary>
    /// The id of the part: the second segment of the path, null when there is none.
    /// </summary>
    public string Id => Segments.Length > 1 ? Segments[1] : null;

    /// <summary>
    /// Gem when the part carries gems, metal otherwise.
    /// </summary>
    public PartKind Kind => Gems.Count > 0 ? PartKind.Gem : PartKind.Metal;

    /// <summary>
    /// Whether the part carries no geometry at all.
    /// </summary>
    public bool IsEmpty => Metal.Count == 0 && Gems.Count == 0;

    /// <summary>
    /// Whether the part carries both metal and gems.
    /// </summary>
    public bool IsMixed => Metal.Count > 0 && Gems.Count > 0;

    /// <summary>
    /// The material the renders resolve: for gem parts the gems' material, else
    /// the part's material, else diamond; for any other part the part's material,
    /// else 18k white gold.
    /// </summary>
    public string MaterialOrDefault
    {
      get
      {
        // For gem parts the gem compound wins even over an explicit Material, which only applies
        // when no gem has a compound token.
        return Kind == PartKind.Gem
          ? GemCompoundToken ?? (!String.IsNullOrWhiteSpace(Material) ? Material.Trim() : DefaultGem)
          : !String.IsNullOrWhiteSpace(Material) ? Material.Trim() : DefaultMetal;
      }
    }

    /// <summary>
    /// The material of the first gem: the name its compound declares, else the
    /// compound in upper case; null for parts without gems.
    /// </summary>
    public string GemCompoundToken
    {
      get
      {
        foreach (var gem in Gems)
        {
          // Null gems, or gems with no Gem, are skipped, so the first usable gem decides; if none
          // is usable the result is null, even on a gem part.
          if (gem?.Gem == null)
            continue;
          var compound = gem.Gem.Compound;
          var name = compound.ToString();
          // The EnumMember value is looked up by reflection on the enum field, so renaming a
          // GemCompound member changes the fallback token but not a declared one.
          var member = typeof(GemCompound).GetField(name);
          var attribute = member == null ? null : member.GetCustomAttribute<EnumMemberAttribute>();
          return !String.IsNullOrWhiteSpace(attribute?.Value) ? attribute.Value : name.ToUpperInvariant();
        }
        return null;
      }
    }

    /// <summary>
    /// The setting of a gem part: the declared setting when there is one, otherwise
    /// the default design value.
    /// </summary>
    public string SettingOrDefault =>
      !String.IsNullOrWhiteSpace(Setting) ? Setting.Trim().ToUpperInvariant() : DefaultSetting;

    /// <summary>
    /// The name shown for the part: its label when it has one, the path otherwise.
    /// </summary>
    public string LabelOrPath => !String.IsNullOrWhiteSpace(Label) ? Label.Trim() : Path;

    /// <summary>
    /// The node name of the part: the path with dots turned into dashes,
    /// e.g. LH4.BAND.SEG_01 → LH4-BAND-SEG_01.
    /// </summary>
    public string NodeName => Path.Replace('.', '-');

    /// <summary>
    /// Total carat of the part's gems, rounded to four decimals.
    /// </summary>
    public double TotalCarat => Math.Round(Gems.Sum(g => g?.Gem?.Carat ?? 0.0), 4);

    /// <summary>
    /// The shape of the gems: their shape, "MIXED" when they aren't all
    /// alike, null for parts without gems.
    /// </summary>
    public string GemShape
    {
      get
      {
        // Shapes are compared as their ToString text, so identical shapes count once; for example
        // two rounds and one oval give "MIXED".
        var shapes = Gems.Where(g => g?.Gem != null).Select(g => g.Gem.Shape.ToString()).Distinct().ToList();
        if (shapes.Count == 0)
          return null;
        return shapes.Count == 1 ? shapes[0] : "MIXED";
      }
    }
    #endregion

    #region instance methods

    /// <summary>
    /// Normalizes a path: trims the spaces and the stray dots around it.
    /// Null when there is nothing to name.
    /// </summary>
    public static string Normalize(string path)
    {
      // Inner spaces and doubled dots survive, so "A..B" stays as it is and then fails
      // IsValidPath. A path made only of dots normalizes to "", not to null, and the Part
      // constructor accepts it.
      return String.IsNullOrWhiteSpace(path) ? null : path.Trim().Trim('.');
    }

    /// <summary>
    /// Whether a path is made of valid segments (letters, digits, '_' and '-',
    /// joined by dots, no spaces).
    /// </summary>
    public static bool IsValidPath(string path)
    {
      return !String.IsNullOrEmpty(path) && PathPattern.IsMatch(path);
    }

    /// <summary>
    /// Adds the other part's metal and gems to this one, and takes its label,
    /// material, setting and scheme where this one has none.
    /// </summary>
    public void Absorb(Part other)
    {
      // Absorbing itself would add its own lists to themselves, so that case is skipped.
      if (other == null || other == this)
        return;
      // The lists are shared by reference: the geometry and gem objects are not duplicated.
      Metal.AddRange(other.Metal);
      Gems.AddRange(other.Gems);
      if (String.IsNullOrWhiteSpace(Label))
        Label = other.Label;
      if (String.IsNullOrWhiteSpace(Material))
        Material = other.Material;
      if (String.IsNullOrWhiteSpace(Setting))
        Setting = other.Setting;
      if (Scheme == null)
        Scheme = other.Scheme;
    }

    /// <summary>
    /// Merges parts that share the same full path: they are copied into one part
    /// per path, in order of first appearance.
    /// </summary>
    public static List<Part> MergeByPath(IEnumerable<Part> parts)
    {
      var merged = new List<Part>();
      var byPath = new Dictionary<string, Part>(StringComparer.Ordinal);
      foreach (Part part in parts)
      {
        if (part == null)
          continue;
        // Paths match exactly, case included, so "A.b" and "A.B" stay separate.
        if (byPath.TryGetValue(part.Path, out Part existing))
        {
          existing.Absorb(part);
          continue;
        }
        // Every path gets a fresh copy, so the input parts are never mutated; each copy keeps
        // Published false, whatever the inputs were.
        var copy = new Part(part.Path);
        copy.Absorb(part);
        byPath[part.Path] = copy;
        merged.Add(copy);
      }
      return merged;
    }

    /// <summary>
    /// The dictionary form of the part: the entity path, its building blocks
    /// and its content.
    /// </summary>
    public Dictionary<string, object> Describe()
    {
      var description = new Dictionary<string, object>
      {
        ["part"] = Path,
        ["section"] = Section,
        ["kind"] = Kind == PartKind.Gem ? "gem" : "metal",
        ["label"] = LabelOrPath,
        ["material"] = MaterialOrDefault,
        ["node"] = NodeName
      };
      // The id key is present only when the path has at least two segments.
      if (Id != null)
        description["id"] = Id;
      // Mixed parts report as gem parts, so piece_count is left out even when metal is present.
      if (Kind == PartKind.Gem)
      {
        description["gem_count"] = Gems.Count;
        description["carat"] = TotalCarat;
        description["shape"] = GemShape;
        description["setting"] = SettingOrDefault;
      }
      else
      {
        description["piece_count"] = Metal.Count;
      }
      return description;
    }

    public override string ToString()
    {
      string content = Kind == PartKind.Gem
        ? $"{Gems.Count} gem{(Gems.Count == 1 ? "" : "s")}"
        : $"{Metal.Count} metal piece{(Metal.Count == 1 ? "" : "s")}";
      return $"Part {Path}: {content}, {MaterialOrDefault}";
    }
    #endregion instance methods
  }

  /// <summary>
  /// What a part carries: metal or gems.
  /// </summary>
  public enum PartKind
  {
    /// <summary>A metal part.</summary>
    Metal,
    /// <summary>A gem part.</summary>
    Gem
  }

  /// <summary>
  /// Builds the parts a component outputs under one path prefix: a path that
  /// is not valid falls back to the default path, and metal parts take the
  /// given material.
  /// </summary>
  public sealed class PartsBuilder
  {
    private readonly string _prefix;
    private readonly string _material;

    /// <summary>The component's output.</summary>
    public List<GH_Part> Parts { get; } = new List<GH_Part>();

    public PartsBuilder(
      GH_Component host, string path, string defaultPath, string material)
    {
      string prefix = Part.Normalize(path);
      // A null or blank path falls back to defaultPath without any warning. Only a non-empty path
      // that fails the pattern raises one.
      if (prefix != null && !Part.IsValidPath(prefix))
      {
        host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
          $"Path '{prefix}' is not valid (segments of letters, digits, '_' or '-' joined by dots): " +
          $"the parts use '{defaultPath}'.");
        prefix = null;
      }
      // defaultPath is used as it is, with no normalization or validation.
      _prefix = prefix ?? defaultPath;
      // A null material leaves Part.Material unset, so MaterialOrDefault gives the white-gold
      // default.
      _material = String.IsNullOrWhiteSpace(material) ? null : material.Trim();
    }

    /// <summary>
    /// A metal part: the geometry (when any comes) and, under the prefix, a
    /// dotted sub-section — the part itself when the sub-section is blank.
    /// </summary>
    public PartsBuilder Metal(string subPart, string label, IEnumerable<GeometryBase> geometry,
      Dictionary<string, object> scheme = null)
    {
      Part part = NewPart(subPart, label, scheme);
      if (geometry != null)
        foreach (var geo in geometry)
          if (geo != null)
            part.Metal.Add(geo);
      // The material is set even when it is null, so a metal part never takes a material from
      // elsewhere.
      part.Material = _material;
      Parts.Add(new GH_Part(part));
      return this;
    }

    /// <summary>
    /// A gem part: the gems when any come and, under the prefix, the dotted
    /// sub-section — an empty part when none come.
    /// </summary>
    public PartsBuilder Gems(string subPart, string label, IEnumerable<GemObject> gems,
      string setting, Dictionary<string, object> scheme = null)
    {
      Part part = NewPart(subPart, label, scheme);
      if (gems != null)
        foreach (var gem in gems)
          if (gem != null)
            part.Gems.Add(gem);
      if (!String.IsNullOrWhiteSpace(setting))
        part.Setting = setting.Trim().ToUpperInvariant();
      Parts.Add(new GH_Part(part));
      return this;
    }

    private Part NewPart(string subPart, string label, Dictionary<string, object> scheme)
    {
      // The sub-part is trimmed but never validated, so it can bring in spaces or extra dots that
      // IsValidPath would reject.
      Part part = new Part(string.IsNullOrWhiteSpace(subPart)
        ? _prefix
        : $"{_prefix}." + subPart.Trim())
      {
        Published = true
      };
      if (!String.IsNullOrWhiteSpace(label))
        part.Label = label.Trim();
      if (scheme != null)
      {
        // The scheme is copied before the id is stamped, so the caller's dictionary is never
        // changed.
        var stamped = new Dictionary<string, object>(scheme);
        // Id follows the final path: with "RING" and sub-part "BAND.SEG" the id is "BAND"; a
        // prefix with no sub-part and no dot drops any inherited "id".
        if (part.Id != null)
          stamped["id"] = part.Id;
        else
          stamped.Remove("id");
        part.Scheme = stamped;
      }
      return part;
    }
  }
}

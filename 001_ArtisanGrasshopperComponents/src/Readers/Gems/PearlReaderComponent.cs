/*
 * Provides a reader component for pearl settings as a spec table, with defaults drawn from a new
 * Pearl model. The two booleans switch the wire and the calotte, and each is followed by the
 * numbers that size that part.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gems;

public class PearlReaderComponent : ParamsDictionaryReaderComponent
{
    public PearlReaderComponent() : base("Pearl Reader", "PearlReader", "Reads pearl values from a dictionary or JSON.", "Readers", "Gems") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "pearl_";
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Resources.GEM_PEARL;
    public override Guid ComponentGuid => new("E5A1C7D3-9B2F-4E68-A4C1-6D8F0B3E7A52");

    /// <summary>
    /// Static default model, read once for the spec defaults.
    /// </summary>
    private static readonly Pearl D = new();
    /// <summary>
    /// Per their descriptions, the wire diameter and length describe the wire built when wireEnable
    /// is on, and the calotte angle and thickness describe the calotte built when calotteEnable is
    /// on.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Number("pearlSize", "Size", "Size", "Pearl diameter", D.PearlSize),
        ParamSpec.Boolean("wireEnable", "Wire", "Wire", "Build the wire", D.WireEnable),
        ParamSpec.Number("wireDiameter", "Wire Diameter", "WireD", "Wire diameter", D.WireDiameter),
        ParamSpec.Number("wireLength", "Wire Length", "WireL", "Wire length", D.WireLength),
        ParamSpec.Boolean("calotteEnable", "Calotte", "Calotte", "Build the calotte", D.CalotteEnable),
        ParamSpec.Number("calotteAngle", "Calotte Angle", "CalotteA", "Calotte opening angle", D.CalotteAngle),
        ParamSpec.Number("calotteThickness", "Calotte Thickness", "CalotteT", "Calotte thickness", D.CalotteThickness),
    };
}

/*
 * Grasshopper component that places gems between two guide curves. SolveInstance reads both curves
 * and starts from a new GemOn2Curves parameter set. It overrides only the properties whose keys
 * appear in the optional Params dictionary, whose keys match those written by
 * GemsOn2CurvesParamsComponent. Both curves are then added to the active Rhino document, and
 * GemsOn2CurvesObject computes in recommendation mode from their Guids. Gems, their meshes and the
 * gem count go to the outputs, and a finally block deletes the two temporary document curves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.GemsOn2Curves;

public class GemsOn2CurvesComponent : GH_Component
{
    /// <summary>
    /// Input and output indices must match the registration order in the two Register methods.
    /// </summary>
    private const int InCurve1 = 0;
    private const int InCurve2 = 1;
    private const int InParams = 2;

    private const int OutGems = 0;
    private const int OutGemMeshes = 1;
    private const int OutGemCount = 2;

    public GemsOn2CurvesComponent()
        : base(
            "Gems on 2 Curves",
            "GemsOn2Crv",
            "Places gems between two curves using a spine or tangency algorithm",
            "Diamonds",
            "Gems on Curves"
        ) { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddCurveParameter(
            "Curve 1",
            "Crv1",
            "First guide curve",
            GH_ParamAccess.item
        );
        pManager.AddCurveParameter(
            "Curve 2",
            "Crv2",
            "Second guide curve",
            GH_ParamAccess.item
        );
        pManager.AddGenericParameter(
            "Params",
            "Params",
            "Parameters (a Gems on 2 Curves - Params). Only the values they carry change.",
            GH_ParamAccess.item
        );
        // Only Params is optional; without it the kernel parameters keep the values a new
        // GemOn2Curves starts with.
        pManager[InParams].Optional = true;
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
        ReaderIO.Read(this, reader, base.Read);

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter(
            "Gems",
            "Gems",
            "Gem objects",
            GH_ParamAccess.list
        );
        pManager.AddGeometryParameter(
            "Gem Meshes",
            "Meshes",
            "Gem meshes",
            GH_ParamAccess.list
        );
        pManager.AddIntegerParameter(
            "Gem Count",
            "Count",
            "Number of gems placed",
            GH_ParamAccess.item
        );
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this))
            return;
        Curve curve1 = null,
            curve2 = null;
        // Each curve is checked separately so that the warning names which one is missing.
        if (!DA.GetData(InCurve1, ref curve1) || curve1 == null)
        {
            AddRuntimeMessage(
                GH_RuntimeMessageLevel.Warning,
                "No Curve 1 provided."
            );
            return;
        }
        if (!DA.GetData(InCurve2, ref curve2) || curve2 == null)
        {
            AddRuntimeMessage(
                GH_RuntimeMessageLevel.Warning,
                "No Curve 2 provided."
            );
            return;
        }

        GH_ObjectWrapper paramsWrapper = null;
        DA.GetData(InParams, ref paramsWrapper);
        // The wrapper's Value is used only when it is a Dictionary<string, object>; any other
        // payload, or no input, gives null, and ApplyDict then changes nothing.
        var dict = paramsWrapper?.Value as Dictionary<string, object>;

        var gemParams = new GemOn2Curves();
        ApplyDict(dict, gemParams);

        var doc = Rhino.RhinoDoc.ActiveDoc;
        var bakedCurves = new List<Guid>();
        // GemsOn2CurvesObject takes the document Guids of the two curves, and both are recorded in
        // bakedCurves for deletion in the finally block.
        var c1Id = doc.Objects.AddCurve(curve1);
        var c2Id = doc.Objects.AddCurve(curve2);
        bakedCurves.Add(c1Id);
        bakedCurves.Add(c2Id);

        try
        {
            var computer = new GemsOn2CurvesObject(doc, c1Id, c2Id, gemParams);
            // Short-circuit order matters: GetGemObjects is called only after Compute succeeds,
            // and either failure gives the same warning and skips the outputs.
            if (
                !computer.Compute(ComputationMode.Recommendation)
                || !computer.GetGemObjects(out var gemObjects)
            )
            {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Failed to compute gems on 2 curves."
                );
                return;
            }

            var gems = new List<GH_GemObject>();
            var meshes = new List<Mesh>();
            foreach (var gem in gemObjects)
            {
                if (gem == null)
                    continue;
                gems.Add(new GH_GemObject(gem));
                // Mesh creation is guarded per gem, so a gem whose mesh throws still appears in
                // Gems and only loses its mesh, with one warning per failure. Gems and Gem Meshes
                // can therefore differ in length.
                try
                {
                    var mesh = gem.GetMesh();
                    if (mesh != null)
                        meshes.Add(mesh);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Warning,
                        "Gem mesh failed: " + ex.Message
                    );
                }
            }

            DA.SetDataList(OutGems, gems);
            DA.SetDataList(OutGemMeshes, meshes);
            DA.SetData(OutGemCount, gems.Count);
            Message = $"{gems.Count} gems";
        }
        catch (ArgumentException ex)
        {
            AddRuntimeMessage(
                GH_RuntimeMessageLevel.Error,
                "Invalid parameters: " + ex.Message
            );
        }
        catch (Exception ex)
        {
            AddRuntimeMessage(
                GH_RuntimeMessageLevel.Error,
                "Error: " + ex.Message
            );
        }
        finally
        {
            doc.Objects.Delete(bakedCurves, true);
        }
    }

    /// <summary>
    /// Copies recognised keys onto p and leaves properties without a key untouched. Numbers and
    /// booleans go through Convert, so an integer or a numeric string is accepted for a double,
    /// while a value Convert cannot handle throws. The algorithm text is matched against
    /// GemsBy2CurvesAlgorithm names ignoring case, and a name with no match throws
    /// ArgumentException.
    /// </summary>
    private void ApplyDict(
        Dictionary<string, object> dict,
        GemOn2Curves p
    )
    {
        if (dict == null)
            return;
        if (dict.ContainsKey("gemDistance"))
            p.GemDistance = Convert.ToDouble(dict["gemDistance"]);
        if (dict.ContainsKey("minSize"))
            p.MinSize = Convert.ToDouble(dict["minSize"]);
        if (dict.ContainsKey("moveInZ"))
            p.MoveInZ = Convert.ToDouble(dict["moveInZ"]);
        if (dict.ContainsKey("alignmentVertical"))
            p.AlignmentVertical = Convert.ToString(dict["alignmentVertical"]);
        if (dict.ContainsKey("algorithm"))
            p.Algorithm = (GemsBy2CurvesAlgorithm)Enum.Parse(
                typeof(GemsBy2CurvesAlgorithm),
                Convert.ToString(dict["algorithm"]),
                true
            );
        if (dict.ContainsKey("flip"))
            p.Flip = Convert.ToBoolean(dict["flip"]);
        if (dict.ContainsKey("flip1"))
            p.Flip1 = Convert.ToBoolean(dict["flip1"]);
        if (dict.ContainsKey("flip2"))
            p.Flip2 = Convert.ToBoolean(dict["flip2"]);
        if (dict.ContainsKey("alignOnTop"))
            p.AlignOnTop = Convert.ToBoolean(dict["alignOnTop"]);
        if (dict.ContainsKey("rebuildCurves"))
            p.RebuildCurves = Convert.ToBoolean(dict["rebuildCurves"]);
        // The dictionary key tSeam sets the property named T.
        if (dict.ContainsKey("tSeam"))
            p.T = Convert.ToDouble(dict["tSeam"]);
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Resources.GEMS_BY_2CURVES;

    /// <summary>
    /// This Guid identifies the component type in saved definitions and must stay stable.
    /// </summary>
    public override Guid ComponentGuid =>
        new("F2A3B4C5-D6E7-4F8A-9B0C-1D2E3F4A5B6C");
}

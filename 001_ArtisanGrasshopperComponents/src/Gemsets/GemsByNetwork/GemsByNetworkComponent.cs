/*
 * Grasshopper component that spreads gems over a network of curves, with an optional orientation
 * surface, a size, a spacing and a Z offset. SolveInstance reads the inputs into a ShapesKernel
 * GemsByNetwork parameter set. It adds each curve to the active Rhino document so the kernel can
 * address it by Guid, merges any orientation geometry into one mesh and hands everything to
 * GemsByNetworkObject.Compute. The gems, their meshes, the node points from the returned
 * recommendations and the gem count go to the four outputs. A finally block deletes the temporary
 * document curves, so every exit after baking cleans them up, including early returns and caught
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.GemsByNetwork;

public class GemsByNetworkComponent : GH_Component
{
    /// <summary>
    /// Input indices must follow the order of the Add calls in RegisterInputParams, and the
    /// optional-marking loop there relies on InOrientation through InMoveInZ being consecutive.
    /// </summary>
    private const int InCurves = 0;
    private const int InOrientation = 1;
    private const int InGemSize = 2;
    private const int InGemDistance = 3;
    private const int InMoveInZ = 4;

    /// <summary>
    /// Output indices must match the registration order in RegisterOutputParams.
    /// </summary>
    private const int OutGems = 0;
    private const int OutGemMeshes = 1;
    private const int OutNodePoints = 2;
    private const int OutGemCount = 3;

    public GemsByNetworkComponent()
        : base(
            "Gems by Network",
            "GemsByNet",
            "Places gems across a network of curves with automatic gradient sizing",
            "Diamonds",
            "Gems on Curves"
        ) { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddCurveParameter(
            "Curves",
            "Crvs",
            "Network of curves for gem placement",
            GH_ParamAccess.list
        );
        pManager.AddGeometryParameter(
            "Orientation Geometry",
            "Geo",
            "Mesh, Brep or SubD for gem orientation (optional)",
            GH_ParamAccess.list
        );
        pManager.AddNumberParameter(
            "Gem Size",
            "Size",
            "Base gem size",
            GH_ParamAccess.item,
            1.0
        );
        pManager.AddNumberParameter(
            "Gem Distance",
            "Dist",
            "Minimum distance between gems",
            GH_ParamAccess.item,
            0.1
        );
        pManager.AddNumberParameter(
            "Move In Z",
            "Z",
            "Offset gems along their normal",
            GH_ParamAccess.item,
            0.0
        );

        // Marks inputs 1 to 4 optional, so only Curves is required; an unwired numeric input then
        // yields its registered default (1.0, 0.1 or 0.0).
        for (int index = InOrientation; index <= InMoveInZ; index++)
            pManager[index].Optional = true;
    }

    /// <summary>
    /// Deserialization is routed through ReaderIO.Read, which receives base.Read as a callback.
    /// </summary>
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
        pManager.AddPointParameter(
            "Node Points",
            "Nodes",
            "Network node points used for sizing",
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
        // Stops without setting any output when ArtisanLicense.Require returns false.
        if (!ArtisanLicense.Require(this))
            return;
        var inputCurves = new List<Curve>();
        // A missing or empty curve list warns and stops before anything is added to the document.
        if (!DA.GetDataList(InCurves, inputCurves) || inputCurves.Count == 0)
        {
            AddRuntimeMessage(
                GH_RuntimeMessageLevel.Warning,
                "No curves provided."
            );
            return;
        }

        var orientationGeo = new List<GeometryBase>();
        // Orientation is optional; an unwired input leaves the list empty, so no orientation mesh
        // is built.
        DA.GetDataList(InOrientation, orientationGeo);

        // These initial values mirror the registered defaults, and GetData leaves a local
        // unchanged when it returns false.
        double gemSize = 1.0,
            gemDist = 0.1,
            moveZ = 0.0;
        DA.GetData(InGemSize, ref gemSize);
        DA.GetData(InGemDistance, ref gemDist);
        DA.GetData(InMoveInZ, ref moveZ);

        var parameters = new ShapesKernel.Models.GemsByNetwork
        {
            GemSize = gemSize,
            GemDistance = gemDist,
            GemMoveByZ = moveZ,
        };

        // GemsByNetworkObject is constructed with document object Guids, so the input curves are
        // first added to the active document; bakedCurves records each added Guid for deletion in
        // the finally block.
        var doc = RhinoDoc.ActiveDoc;
        var bakedCurves = new List<Guid>();
        try
        {
            var curveIds = new List<Guid>();
            foreach (var crv in inputCurves)
            {
                // Null entries are skipped, so curveIds can end up shorter than inputCurves, or
                // empty.
                if (crv == null)
                    continue;
                var cid = doc.Objects.AddCurve(crv);
                curveIds.Add(cid);
                bakedCurves.Add(cid);
            }

            // Returning here still runs the finally block, which has nothing to delete because no
            // curve was baked.
            if (curveIds.Count == 0)
            {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Could not bake any curves."
                );
                return;
            }

            Mesh orientationMesh = null;
            if (orientationGeo.Count > 0)
            {
                // Every orientation piece is appended into one mesh, and a Brep can mesh into
                // several parts that are each appended. Extrusions and SubDs go through ToBrep
                // first, and geometry of any other type contributes nothing.
                var combined = new Mesh();
                foreach (var geo in orientationGeo)
                {
                    Mesh[] parts = null;
                    if (geo is Mesh m)
                        parts = new[] { m };
                    else if (geo is Brep b)
                        parts = Mesh.CreateFromBrep(b, MeshingParameters.Default);
                    else if (geo is Extrusion e)
                        parts = Mesh.CreateFromBrep(
                            e.ToBrep(),
                            MeshingParameters.Default
                        );
                    else if (geo is SubD s)
                        parts = Mesh.CreateFromBrep(
                            s.ToBrep(),
                            MeshingParameters.Default
                        );
                    if (parts != null)
                        foreach (var p in parts)
                            combined.Append(p);
                }
                // If the combined mesh fails IsValid, orientationMesh stays null and Compute runs
                // without orientation.
                if (combined.IsValid)
                    orientationMesh = combined;
            }

            var computer = new GemsByNetworkObject(
                doc,
                curveIds.ToArray(),
                parameters
            );
            // An empty recommendations array goes in; the node recommendations come back through
            // the out list, and their points feed the Node Points output.
            bool ok = computer.Compute(
                Array.Empty<GemsByNetworkRecommendation>(),
                out List<GemsByNetworkRecommendation> nodeRecommendations,
                out var gemsArray,
                orientationMesh
            );
            // A false result, a null array and an empty array all produce the same warning.
            if (!ok || gemsArray == null || gemsArray.Length == 0)
            {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Failed to compute gems by network."
                );
                return;
            }

            var gems = new List<GH_GemObject>();
            var meshes = new List<Mesh>();
            var nodePoints = new List<Point3d>();

            foreach (var pg in gemsArray)
            {
                // Entries without a gem object are dropped, but a gem whose Mesh is null is still
                // output. The Gem Meshes list can therefore be shorter than Gems, and indices in
                // the two outputs need not line up.
                if (pg?.GemObj == null)
                    continue;
                gems.Add(new GH_GemObject(pg.GemObj));
                if (pg.Mesh != null)
                    meshes.Add(pg.Mesh);
            }

            // A null recommendation list gives an empty Node Points output rather than an error.
            if (nodeRecommendations != null)
            {
                foreach (var rec in nodeRecommendations)
                    nodePoints.Add(rec.Point);
            }

            DA.SetDataList(OutGems, gems);
            DA.SetDataList(OutGemMeshes, meshes);
            DA.SetDataList(OutNodePoints, nodePoints);
            DA.SetData(OutGemCount, gems.Count);
            Message = $"{gems.Count} gems";
        }
        catch (ArgumentException ex)
        {
            // ArgumentException is caught ahead of the general handler, so invalid parameter
            // values get their own error prefix.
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
            // Removes the baked curves on every path; the second argument asks Rhino to delete
            // quietly.
            doc.Objects.Delete(bakedCurves, true);
        }
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Resources.GEM_BY_NETWORK2;

    /// <summary>
    /// This Guid identifies the component type in saved definitions, so changing it stops existing
    /// files from finding the component.
    /// </summary>
    public override Guid ComponentGuid =>
        new("A3B4C5D6-E7F8-4A9B-0C1D-2E3F4A5B6C7D");
}

/*
 * Builds a set of gems along a single curve, with optional prongs and cutters, and outputs the
 * gems, their meshes, the prong and cutter Breps and a count. The three optional parameter inputs
 * each carry a dictionary of named values, made by the companion Gem, Prong and Cutter params
 * components. The Apply methods copy only the keys present onto a fresh GemByCurve kernel, so
 * missing keys keep the kernel's own values. The curve and any orientation meshes are added to a
 * headless Rhino document so that GemsByCurveObject can work with object ids. The finally block
 * deletes those temporary objects and disposes the document on every path that reaches the try.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.GemsByCurve
{
    public class GemsByCurveComponent : GH_Component
    {
        /// <summary>
        /// Input indices; they must follow the order in which RegisterInputParams adds the
        /// parameters, since Grasshopper addresses inputs by position.
        /// </summary>
        private const int InCurve = 0;
        private const int InOrientation = 1;
        private const int InGems = 2;
        private const int InProngs = 3;
        private const int InCutters = 4;
        
        /// <summary>
        /// Output indices, tied in the same way to the order in RegisterOutputParams.
        /// </summary>
        private const int OutGems = 0;
        private const int OutGemMeshes = 1;
        private const int OutProngs = 2;
        private const int OutCutters = 3;
        private const int OutGemCount = 4;

        public GemsByCurveComponent()
            : base("Gems on Curve", "GemsOnCrv", 
                "Places gems along a curve with optional prongs and cutters", "Diamonds", 
                "Gems on Curves")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv", "Base curve for gem placement", GH_ParamAccess.item);
            pManager.AddGeometryParameter("Orientation Geometry", "Geo", 
                "Geometry for gem orientation: Mesh, Brep or SubD (optional)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", 
                "Gem parameters (a Gems on Curve - Gem Params). Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs", 
                "Prong parameters (a Gems on Curve - Prong Params). Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters", 
                "Cutter parameters (a Gems on Curve - Cutter Params). Only the values they carry change.", GH_ParamAccess.item);
            
            // Marks inputs 1 through 4 as optional, so only the curve at index 0 is required.
            for (int i = InOrientation; i <= InCutters; i++)
                pManager[i].Optional = true;
        }

        /// <summary>
        /// Hands reading to ReaderIO.Read, passing base.Read so the standard component data can
        /// still be read through it.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return ReaderIO.Read(this, reader, base.Read);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Gem Meshes", "Meshes", "Gem meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Prongs", "Prongs", "Prong geometry", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Cutter geometry", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Gem Count", "Count", "Number of gems placed", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Produces no outputs when the license check fails.
            if (!ArtisanLicense.Require(this)) return;

            Curve curve = null;
            List<GeometryBase> geometries = new List<GeometryBase>();
            GH_ObjectWrapper gemsWrapper = null;
            GH_ObjectWrapper prongsWrapper = null;
            GH_ObjectWrapper cuttersWrapper = null;

            // Without a curve nothing else is read and all outputs stay empty.
            if (!DA.GetData(InCurve, ref curve) || curve == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No curve provided.");
                return;
            }

            DA.GetDataList(InOrientation, geometries);
            DA.GetData(InGems, ref gemsWrapper);
            DA.GetData(InProngs, ref prongsWrapper);
            DA.GetData(InCutters, ref cuttersWrapper);

            // A wrapper whose value is not a Dictionary<string, object>, or no wrapper at all,
            // gives null, and the matching Apply method then leaves the kernel unchanged.
            var gemsDict = gemsWrapper?.Value as Dictionary<string, object>;
            var prongsDict = prongsWrapper?.Value as Dictionary<string, object>;
            var cuttersDict = cuttersWrapper?.Value as Dictionary<string, object>;

            // A bad value in a dictionary makes Convert or Enum.Parse throw here, before the try
            // block, so neither catch clause below reports it.
            var kernel = new GemByCurve();
            ApplyGemsDict(gemsDict, kernel.Gems);
            ApplyProngsDict(prongsDict, kernel.Prongs);
            ApplyCutterDict(cuttersDict, kernel.Cutters);

            // The kernel takes object ids in a document rather than raw geometry, so a private
            // headless document holds the inputs for this solve.
            var doc = RhinoDoc.CreateHeadless(null);

            if (doc == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No active Rhino document available.");
                return;
            }

            // Records every id added to the document so the finally block can remove them.
            var tempIds = new List<Guid>();
            var curveId = doc.Objects.AddCurve(curve);
            tempIds.Add(curveId);

            Guid[] surfaceIds = null;
            if (geometries.Count > 0)
            {
                var surfaces = new List<Guid>();
                // Each orientation item becomes one or more meshes: a Mesh is used as is, while
                // Brep, Extrusion and SubD go through Mesh.CreateFromBrep with default meshing
                // parameters. Any other geometry type leaves meshes null and is skipped.
                foreach (var geo in geometries)
                {
                    Mesh[] meshes = null;
                    
                    if (geo is Mesh mesh)
                    {
                        meshes = new[] { mesh };
                    }
                    else if (geo is Brep brep)
                    {
                        meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Default);
                    }
                    else if (geo is Extrusion extrusion)
                    {
                        meshes = Mesh.CreateFromBrep(extrusion.ToBrep(), MeshingParameters.Default);
                    }
                    else if (geo is SubD subD)
                    {
                        meshes = Mesh.CreateFromBrep(subD.ToBrep(), MeshingParameters.Default);
                    }

                    // CreateFromBrep can also return null, in which case this item adds nothing.
                    if (meshes != null)
                    {
                        foreach (var m in meshes)
                        {
                            var sid = doc.Objects.AddMesh(m);
                            surfaces.Add(sid);
                            tempIds.Add(sid);
                        }
                    }
                }
                // surfaceIds stays null, not an empty array, when no orientation input produced a
                // mesh.
                if (surfaces.Count > 0) surfaceIds = surfaces.ToArray();
            }

            try
            {
                var gemsByCurve = new GemsByCurveObject(doc, curveId, kernel, surfaceIds);

                GemObject[] gemObjects = null;
                Brep[] prongs = null;
                Brep[] cutters = null;
                // ComputeMesh mode fills the three arrays through ref; any of them may still be
                // null afterwards.
                var success = gemsByCurve.Compute(ComputationMode.ComputeMesh, ref gemObjects,
                    ref prongs, ref cutters);

                // Returning here still runs the finally block, so the temporary objects are
                // removed.
                if (!success)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Failed to compute gems on curve.");
                    return;
                }

                var gems = new List<GH_GemObject>();
                var gemMeshes = new List<Mesh>();
                
                if (gemObjects != null)
                {
                    // Null entries are dropped, so the gem count can be lower than the length of
                    // the array the kernel returned.
                    foreach (var gem in gemObjects)
                    {
                        if (gem == null) 
                        {
                             continue;
                        }
                        gems.Add(new GH_GemObject(gem));
                        // A gem whose mesh fails is still output as a gem, so the Gems and Gem
                        // Meshes lists can differ in length and no longer line up by index.
                        try 
                        {
                            var m = gem.GetMesh();
                            if (m != null) gemMeshes.Add(m);
                        }
                        catch(Exception ex)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}");
                        }
                    }
                }

                DA.SetDataList(OutGems, gems);
                DA.SetDataList(OutGemMeshes, gemMeshes);
                // Null prong or cutter arrays are sent as empty lists, so those outputs are
                // cleared rather than left unset.
                DA.SetDataList(OutProngs, prongs?.ToList() ?? new List<Brep>());
                DA.SetDataList(OutCutters, cutters?.ToList() ?? new List<Brep>());
                // The count reports gems kept after null filtering, not meshes.
                DA.SetData(OutGemCount, gems.Count);

                Message = $"{gems.Count} gems";
            }
            catch (ArgumentException ex) when (ex.Message == "CURVE_TO_SHORT")
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, 
                    "Curve is too short for the specified gem size and distance.");
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Error: {ex.Message}");
            }
            finally
            {
                // Deletes the temporary curve and meshes before the document is disposed.
                if (doc != null && tempIds != null && tempIds.Count > 0)
                {
                    doc.Objects.Delete(tempIds, true);
                }
                doc?.Dispose();
            }
        }

        /// <summary>
        /// Copies each recognised key onto the kernel's gem settings; keys are case-sensitive and
        /// unknown keys are ignored.
        /// </summary>
        private void ApplyGemsDict(Dictionary<string, object> dict, GemByCurve.GembyCurveGem gems)
        {
            if (dict == null) return;

            if (dict.ContainsKey("gemSize")) gems.GemSize = Convert.ToDouble(dict["gemSize"]);
            if (dict.ContainsKey("distance")) gems.Distance = Convert.ToDouble(dict["distance"]);
            if (dict.ContainsKey("moveByZ")) gems.MoveByZ = Convert.ToDouble(dict["moveByZ"]);
            if (dict.ContainsKey("rotationOnCurve")) gems.RotationOnCurve = Convert.ToDouble(dict["rotationOnCurve"]);
            // The shape is applied only when the stored value is already a GemShape; any other
            // value is skipped without a message.
            if (dict.ContainsKey("shape") && dict["shape"] is GemShape shape) gems.Shape = shape;
            // The three enum settings parse their text ignoring case, so "on_girdle" and
            // "ON_GIRDLE" give the same value, and an unknown name throws.
            if (dict.ContainsKey("alignmentVertical")) gems.AlignmentVertical = (GemByCurve.AlignmentVertical)Enum.Parse(typeof(GemByCurve.AlignmentVertical), Convert.ToString(dict["alignmentVertical"]), true);
            if (dict.ContainsKey("startingPoint")) gems.StartingPoint = (GemByCurve.StartingPointEnum)Enum.Parse(typeof(GemByCurve.StartingPointEnum), Convert.ToString(dict["startingPoint"]), true);
            if (dict.ContainsKey("gemOrientation")) gems.GemOrientation = (GemByCurve.gemOrientationEnum)Enum.Parse(typeof(GemByCurve.gemOrientationEnum), Convert.ToString(dict["gemOrientation"]), true);
            if (dict.ContainsKey("flipCurve")) gems.FlipCurve = Convert.ToBoolean(dict["flipCurve"]);
            if (dict.ContainsKey("gemRotate90")) gems.GemRotate90 = Convert.ToBoolean(dict["gemRotate90"]);
        }

        private void ApplyProngsDict(Dictionary<string, object> dict, GemByCurve.GembyCurveProng prongs)
        {
            if (dict == null) return;

            // Prong keys are applied the same way as gem keys: each present key overwrites one
            // kernel value and absent keys leave it unchanged.
            if (dict.ContainsKey("prongEnabled")) prongs.ProngEnabled = Convert.ToBoolean(dict["prongEnabled"]);
            if (dict.ContainsKey("prongType")) prongs.ProngType = (GemByCurve.ProngType)Enum.Parse(typeof(GemByCurve.ProngType), Convert.ToString(dict["prongType"]), true);
            if (dict.ContainsKey("diameter")) prongs.Diameter = Convert.ToDouble(dict["diameter"]);
            if (dict.ContainsKey("distanceSharedProngs")) prongs.DistanceSharedProngs = Convert.ToDouble(dict["distanceSharedProngs"]);
            if (dict.ContainsKey("heightOverGirdle")) prongs.HeightOverGirdle = Convert.ToDouble(dict["heightOverGirdle"]);
            if (dict.ContainsKey("heightUnderGirdle")) prongs.HeightUnderGirdle = Convert.ToDouble(dict["heightUnderGirdle"]);
            if (dict.ContainsKey("extensionManufacturing")) prongs.ExtensionManufacturing = Convert.ToDouble(dict["extensionManufacturing"]);
            if (dict.ContainsKey("prongEndMode")) prongs.ProngEndMode = (GemByCurve.ProngEndMode)Enum.Parse(typeof(GemByCurve.ProngEndMode), Convert.ToString(dict["prongEndMode"]), true);
            if (dict.ContainsKey("gemPosX")) prongs.GemPosX = Convert.ToDouble(dict["gemPosX"]);
            if (dict.ContainsKey("gemPosY")) prongs.GemPosY = Convert.ToDouble(dict["gemPosY"]);
        }

        private void ApplyCutterDict(Dictionary<string, object> dict, GemByCurve.GemByCurveCutter cutter)
        {
            if (dict == null) return;

            if (dict.ContainsKey("enabled")) cutter.Enabled = Convert.ToBoolean(dict["enabled"]);
            // Creates the cutter parameter object when the kernel has none, before any of the size
            // and height keys are written into it.
            if (cutter.Parameters == null) cutter.Parameters = new ShapesKernel.Models.Cutter();
            if (dict.ContainsKey("heightTop")) cutter.Parameters.HeightTop = Convert.ToDouble(dict["heightTop"]);
            if (dict.ContainsKey("sizeTop")) cutter.Parameters.SizeTop = Convert.ToDouble(dict["sizeTop"]);
            if (dict.ContainsKey("heightCrown")) cutter.Parameters.HeightCrown = Convert.ToDouble(dict["heightCrown"]);
            if (dict.ContainsKey("gemInside")) cutter.Parameters.GemInside = Convert.ToDouble(dict["gemInside"]);
            if (dict.ContainsKey("heightGirdle")) cutter.Parameters.HeightGirdle = Convert.ToDouble(dict["heightGirdle"]);
            if (dict.ContainsKey("sizeDrill")) cutter.Parameters.SizeDrill = Convert.ToDouble(dict["sizeDrill"]);
            if (dict.ContainsKey("heightPavilion")) cutter.Parameters.HeightPavilion = Convert.ToDouble(dict["heightPavilion"]);
            if (dict.ContainsKey("sizeBottom")) cutter.Parameters.SizeBottom = Convert.ToDouble(dict["sizeBottom"]);
            if (dict.ContainsKey("heightDrill")) cutter.Parameters.HeightDrill = Convert.ToDouble(dict["heightDrill"]);
            // drillType is converted to an integer, unlike the other cutter values, which are
            // doubles.
            if (dict.ContainsKey("drillType")) cutter.Parameters.DrillType = Convert.ToInt32(dict["drillType"]);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMS_CURVES_BY_GEM;

        /// <summary>
        /// Grasshopper identifies saved instances of this component by this id, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("D4E5F6A7-B8C9-4D0E-1F2A-3B4C5D6E7F8A"); }
        }
    }
}

/*
 * Paves surfaces, breps or meshes with round stones. SolveInstance merges the surface input into
 * one mesh through PaveMeshing.Merge, then lays the wired inputs over a fresh PaveOnCurve, whose
 * defaults also seed the input defaults. It runs PaveOnCurveObject.Compute, builds stones from
 * GemCircles, and builds prongs from ProngCircles. Each stone then yields a mesh and, when
 * enabled, a cutter. A failure on one mesh, cutter or prong drops only that item, while a failure
 * in the packing ends the solve with an error. The In/Out constants tie each value to its
 * parameter position.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ShapesKernel.Support;

namespace ArtisanGrasshopper.Components.Gemsets.Pave
{
    /// <summary>
    /// Paves geometry with round stones: it meshes the given surfaces, packs
    /// the stones over them and builds the stones, their prongs and their
    /// cutters.
    /// </summary>
    public class PaveComponent : GH_Component
    {
        /// <summary>
        /// These indices must match the order of the Add calls in RegisterInputParams, which
        /// assigns positions one after another. For example, Start Point is the eleventh input
        /// added, so it sits at index 10, the index pManager[InStartPoint] marks optional.
        /// </summary>
        private const int InSurfaces = 0;
        private const int InGemDiameter = 1;
        private const int InVariableSize = 2;
        private const int InGemDiameterMin = 3;
        private const int InDistanceToBorder = 4;
        private const int InGemInside = 5;
        private const int InGapMode = 6;
        private const int InManualGap = 7;
        private const int InExtraGap = 8;
        private const int InFillMode = 9;
        private const int InStartPoint = 10;
        private const int InProngs = 11;
        private const int InProngDiameter = 12;
        private const int InProngDiameterMin = 13;
        private const int InProngOverGirdle = 14;
        private const int InProngUnderGirdle = 15;
        private const int InMinProngsPerGem = 16;
        private const int InProngBorderDistance = 17;
        private const int InBorderFromProng = 18;
        private const int InCutters = 19;
        private const int InComputationMode = 20;

        /// <summary>
        /// Output positions follow the order of the Add calls in RegisterOutputParams in the same
        /// way.
        /// </summary>
        private const int OutGems = 0;
        private const int OutMeshes = 1;
        private const int OutProngs = 2;
        private const int OutCutters = 3;
        private const int OutCircles = 4;
        private const int OutUnderPronged = 5;

        public PaveComponent()
            : base("Pave", "Pave",
                   "Pavé over surfaces: packs round stones over the geometry, with prongs between them and optional cutters",
                   "Diamonds", "Pave")
        {
        }

        /// <summary>
        /// Reading goes through ReaderIO.Read, which receives a callback to the base
        /// GH_Component.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return ReaderIO.Read(this, reader, baseReader => base.Read(baseReader));
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A throwaway PaveOnCurve supplies each input's default, so the defaults shown on the
            // component follow the kernel parameter object. SolveInstance creates its own fresh
            // instance.
            PaveOnCurve defaults = new PaveOnCurve();

            pManager.AddGeometryParameter("Surfaces", "Srf", "Surfaces, breps or meshes to pave (the visible faces get the stones)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Gem Diameter", "GemD", "Stone diameter (the largest when Variable Size is on)", GH_ParamAccess.item, defaults.GemDiameter);
            pManager.AddBooleanParameter("Variable Size", "Variable", "Fill the leftover gaps with smaller stones, down to Gem Diameter Min", GH_ParamAccess.item, defaults.VariableSize);
            pManager.AddNumberParameter("Gem Diameter Min", "GemDMin", "Smallest stone when Variable Size is on", GH_ParamAccess.item, defaults.GemDiameterMin);
            pManager.AddNumberParameter("Distance To Border", "Border", "Distance from the stones to the surface border", GH_ParamAccess.item, defaults.DistanceToBorder);
            pManager.AddNumberParameter("Gem Inside", "GemIn", "How far the stones sink into the surface", GH_ParamAccess.item, defaults.GemInside);
            pManager.AddTextParameter("Gap Mode", "Gap", "PRONG_DRIVEN (the prong diameter sets the gap) or MANUAL", GH_ParamAccess.item, Enum.GetName(typeof(PaveGapMode), PaveGapMode.PRONG_DRIVEN));
            pManager.AddNumberParameter("Manual Gap", "ManualGap", "Gap between stones (Manual gap mode)", GH_ParamAccess.item, defaults.ManualGap);
            pManager.AddNumberParameter("Extra Gap", "ExtraGap", "Extra gap added between stones", GH_ParamAccess.item, defaults.ExtraGap);
            pManager.AddTextParameter("Fill Mode", "Fill", "FROM_BORDER or FROM_CENTER (needs Start Point)", GH_ParamAccess.item, Enum.GetName(typeof(PaveFillMode), PaveFillMode.FROM_BORDER));
            // Start Point is the only input without a default. It is marked optional, and when
            // nothing is wired it stays Point3d.Unset in SolveInstance.
            pManager.AddPointParameter("Start Point", "Start", "Point on the surface the packing grows from (FROM_CENTER)", GH_ParamAccess.item);
            pManager[InStartPoint].Optional = true;
            pManager.AddBooleanParameter("Prongs", "Prongs", "Build the prongs between stones", GH_ParamAccess.item, defaults.EnableProngs);
            pManager.AddNumberParameter("Prong Diameter", "ProngD", "Prong diameter", GH_ParamAccess.item, defaults.ProngDiameter);
            pManager.AddNumberParameter("Prong Diameter Min", "ProngDMin", "Smallest prong diameter (Variable Size)", GH_ParamAccess.item, defaults.ProngDiameterMin);
            pManager.AddNumberParameter("Prong Over Girdle", "ProngOG", "Prong height over the girdle", GH_ParamAccess.item, defaults.Prong.HeightOverGirdle);
            pManager.AddNumberParameter("Prong Under Girdle", "ProngUG", "Prong height under the girdle", GH_ParamAccess.item, defaults.Prong.HeightUnderGirdle);
            pManager.AddIntegerParameter("Min Prongs Per Gem", "MinProngs", "Stones with fewer prongs are reported", GH_ParamAccess.item, defaults.MinProngsPerGem);
            pManager.AddNumberParameter("Prong Border Distance", "ProngBorder", "Distance from the prongs to the border", GH_ParamAccess.item, defaults.ProngBorderDistance);
            pManager.AddBooleanParameter("Border From Prong", "BorderProng", "Measure the border distance from the prongs instead of the stones", GH_ParamAccess.item, defaults.BorderFromProng);
            pManager.AddBooleanParameter("Cutters", "Cutters", "Build a cutter under each stone", GH_ParamAccess.item, defaults.EnableCutters);
            pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING (prongs)", GH_ParamAccess.item, Enum.GetName(typeof(ComputationMode), ComputationMode.RENDER));
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems", "Gems", "Placed stones", GH_ParamAccess.list);
            pManager.AddMeshParameter("Meshes", "Meshes", "Stone meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Prongs", "Prongs", "Prong breps", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Cutter breps", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "Circles", "Stone circles on the surface", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Under Pronged", "UnderPronged", "Indices of the stones with fewer prongs than Min Prongs Per Gem", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this))
                return;

            List<IGH_GeometricGoo> surfaces = new List<IGH_GeometricGoo>();
            DA.GetDataList(InSurfaces, surfaces);

            // Merge returns null when no input converts to geometry. The solve then stops with a
            // warning and sets no outputs.
            Mesh mesh = PaveMeshing.Merge(surfaces);
            if (mesh == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Give surfaces, breps or meshes to pave.");
                return;
            }

            PaveOnCurve parameters = new PaveOnCurve();

            // These scratch variables are reused across reads. Each value is applied only inside
            // the if that saw GetData succeed, so a value left over from an earlier input never
            // reaches parameters.
            double number = 0;
            bool flag = false;
            int integer = 0;
            string text = null;

            // Gem Diameter, Gem Diameter Min, both prong diameters and Min Prongs Per Gem ignore
            // zero or negative values and keep the kernel default. The distances, gaps and Gem
            // Inside accept any number, including negative ones.
            if (DA.GetData(InGemDiameter, ref number) && number > 0) parameters.GemDiameter = number;
            if (DA.GetData(InVariableSize, ref flag)) parameters.VariableSize = flag;
            if (DA.GetData(InGemDiameterMin, ref number) && number > 0) parameters.GemDiameterMin = number;
            if (DA.GetData(InDistanceToBorder, ref number)) parameters.DistanceToBorder = number;
            if (DA.GetData(InGemInside, ref number)) parameters.GemInside = number;

            if (DA.GetData(InGapMode, ref text) && !string.IsNullOrWhiteSpace(text))
            {
                // Normalize turns "prong_driven", "Prong-Driven" or "prong driven" into
                // "PRONGDRIVEN", and the short form "PRONG" is also accepted. Unknown text gives a
                // warning and leaves the default gap mode in place.
                string key = Normalize(text);
                if (key == "PRONGDRIVEN" || key == "PRONG")
                    parameters.GapMode = PaveGapMode.PRONG_DRIVEN;
                else if (key == "MANUAL")
                    parameters.GapMode = PaveGapMode.MANUAL;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unknown gap mode '" + text + "': PRONG_DRIVEN or MANUAL.");
            }

            if (DA.GetData(InManualGap, ref number)) parameters.ManualGap = number;
            if (DA.GetData(InExtraGap, ref number)) parameters.ExtraGap = number;

            if (DA.GetData(InFillMode, ref text) && !string.IsNullOrWhiteSpace(text))
            {
                // Fill mode is matched the same way, so "from center" and "CENTER" both select
                // FROM_CENTER.
                string key = Normalize(text);
                if (key == "FROMBORDER" || key == "BORDER")
                    parameters.FillMode = PaveFillMode.FROM_BORDER;
                else if (key == "FROMCENTER" || key == "CENTER")
                    parameters.FillMode = PaveFillMode.FROM_CENTER;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unknown fill mode '" + text + "': FROM_BORDER or FROM_CENTER.");
            }

            // The point stays Unset when nothing is wired. It is checked only when the fill mode
            // is FROM_CENTER.
            Point3d startPoint = Point3d.Unset;
            DA.GetData(InStartPoint, ref startPoint);

            if (DA.GetData(InProngs, ref flag)) parameters.EnableProngs = flag;
            // A single value sets the pave's prong diameter and also the template prong's base,
            // top and mid diameters, keeping all three equal to it.
            if (DA.GetData(InProngDiameter, ref number) && number > 0)
            {
                parameters.ProngDiameter = number;
                parameters.Prong.Diameter = number;
                parameters.Prong.DiameterTop = number;
                parameters.Prong.DiameterMid = number;
            }
            if (DA.GetData(InProngDiameterMin, ref number) && number > 0) parameters.ProngDiameterMin = number;
            if (DA.GetData(InProngOverGirdle, ref number)) parameters.Prong.HeightOverGirdle = number;
            if (DA.GetData(InProngUnderGirdle, ref number)) parameters.Prong.HeightUnderGirdle = number;
            if (DA.GetData(InMinProngsPerGem, ref integer) && integer > 0) parameters.MinProngsPerGem = integer;
            if (DA.GetData(InProngBorderDistance, ref number)) parameters.ProngBorderDistance = number;
            if (DA.GetData(InBorderFromProng, ref flag)) parameters.BorderFromProng = flag;
            if (DA.GetData(InCutters, ref flag)) parameters.EnableCutters = flag;

            // Enum.TryParse ignores case here, so "manufacturing" parses. Null or unparsable text
            // falls back to RENDER without a warning. This mode drives only the prongs, since the
            // cutters below always use RENDER.
            string modeText = Enum.GetName(typeof(ComputationMode), ComputationMode.RENDER);
            DA.GetData(InComputationMode, ref modeText);
            if (!Enum.TryParse(modeText?.Trim(), true, out ComputationMode mode))
                mode = ComputationMode.RENDER;

            // The center stays Unset for FROM_BORDER and is passed to Compute either way.
            Point3d center = Point3d.Unset;
            if (parameters.FillMode == PaveFillMode.FROM_CENTER)
            {
                if (!startPoint.IsValid)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "FROM_CENTER needs a Start Point on the surface.");
                    return;
                }
                // The start point is snapped to the nearest point on the merged mesh. A
                // maxDistance of 0 means no distance limit, so a point far from the surface still
                // snaps.
                center = mesh.ClosestMeshPoint(startPoint, 0).Point;
            }

            PaveOnCurveObject pave;
            List<GemObject> gems;
            // Construction, Compute and BuildGems share one try block, so an exception from any of
            // them becomes an error message. When Compute returns false with blank error text, a
            // generic message is shown instead.
            try
            {
                pave = new PaveOnCurveObject(parameters, mesh);
                string error = null;
                if (!pave.Compute(center, ref error))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrWhiteSpace(error) ? "Pave computation failed." : error);
                    return;
                }

                gems = pave.BuildGems(pave.GemCircles);
            }
            catch (System.Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // No outputs are set when the pave places no stones.
            if (gems == null || gems.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The pave produced no stones: check the surface size against the gem diameter.");
                return;
            }

            List<GH_GemObject> gemWrappers = new List<GH_GemObject>();
            List<Mesh> meshes = new List<Mesh>();
            List<Brep> cutters = new List<Brep>();
            // The cutter variable is passed by ref to every Compute call and reused. A result is
            // added only when Compute returns true and leaves it non-null.
            Brep cutter = null;
            foreach (GemObject gem in gems)
            {
                if (gem == null) continue;
                gemWrappers.Add(new GH_GemObject(gem));

                Mesh gemMesh = null;
                // A stone whose mesh throws or comes back null is still kept in Gems, so the Gems
                // and Meshes lists can differ in length.
                try { gemMesh = gem.GetMesh(); } catch { }
                if (gemMesh != null) meshes.Add(gemMesh);

                if (parameters.EnableCutters)
                {
                    try
                    {
                        // Each cutter is built from the stone's own plane and the shared
                        // parameters.Cutter settings.
                        CutterObject cutterObject = new CutterObject(gem, parameters.Cutter, gem.Plane);
                        if (cutterObject.Compute(ComputationMode.RENDER, ref cutter) && cutter != null)
                            cutters.Add(cutter);
                    }
                    catch
                    {
                        // Cutters are an option: a stone that cannot be cut is skipped.
                    }
                }
            }

            List<Brep> prongs = new List<Brep>();
            Brep prongBrep = null;
            // BuildProngs works from the pave's ProngCircles with the chosen mode. A null result
            // leaves the Prongs output empty.
            if (parameters.EnableProngs)
            {
                List<ProngObject> prongObjects = pave.BuildProngs(pave.ProngCircles, mode);
                if (prongObjects != null)
                {
                    foreach (ProngObject prong in prongObjects)
                    {
                        if (prong == null) continue;
                        try
                        {
                            if (prong.Compute(mode, ref prongBrep) && prongBrep != null)
                                prongs.Add(prongBrep);
                        }
                        catch
                        {
                            // A prong that fails is skipped, like the cutters.
                        }
                    }
                }
            }

            // All six outputs are set only on the path that reaches this point. Every earlier
            // return leaves them unset.
            DA.SetDataList(OutGems, gemWrappers);
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutProngs, prongs);
            DA.SetDataList(OutCutters, cutters);
            DA.SetDataList(OutCircles, pave.GemCircles);
            DA.SetDataList(OutUnderPronged, pave.UnderProngedGems);

            // The stone count comes from the kernel's gem list, while the prong count includes
            // only prongs that computed.
            Message = gems.Count + " stones · " + prongs.Count + " prongs";
        }

        /// <summary>
        /// Trims the text, upper-cases it with the invariant culture, and removes underscores,
        /// hyphens and spaces, so " From_Center " becomes "FROMCENTER".
        /// </summary>
        private static string Normalize(string text)
        {
            return text.Trim().ToUpperInvariant().Replace("_", "").Replace("-", "").Replace(" ", "");
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_PAVE;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C27");
    }
}

/*
 * Turns a list of gem objects and up to four optional parameter dictionaries into micro-setting
 * Breps inside Grasshopper. SolveInstance first lays each dictionary over a fresh ShapesKernel
 * MicroSetting model through the four Apply...Dict helpers, so only the keys that are present
 * change the model's defaults. It then bakes each gem's mesh as a custom object into a headless
 * Rhino document and passes the baked ids and the model to MicroSettingObject.Compute. Four of the
 * solver's results go to the component outputs. The headless document exists for a single solve,
 * and a finally block empties and disposes it on every exit from the try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Utilities;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Types;
using ShapesKernel.CustomObjects;
using ShapesKernel.Objects;
using ShapesKernel.Tools;
using ShapesKernel.Models;
using Rhino.DocObjects.Custom;

namespace ArtisanGrasshopper.Components.Gemsets.MicroSetting
{
    /// <summary>
    /// Runs the MicroSetting solver; its dictionary inputs are keyed by the exact strings that the
    /// Apply...Dict methods check, and any other key is ignored.
    /// </summary>
    public class MicroSettingComponent : GH_Component
    {
        public MicroSettingComponent()
          : base("MicroSetting", "MicroSetting",
              "Applies micro-setting cutters, V-cutters, channel and row prongs to a list of gems",
              "Diamonds", "Setting Cutters")
        {
        }

        /// <summary>
        /// Input and output indices must follow the order in which RegisterInputParams and
        /// RegisterOutputParams add parameters, and the optional-marking loop needs InCutters
        /// through InRowProngs to be contiguous.
        /// </summary>
        private const int InGems = 0;
        private const int InCutters = 1;
        private const int InVCutters = 2;
        private const int InChannel = 3;
        private const int InRowProngs = 4;
        private const int OutCutters = 0;
        private const int OutVCutters = 1;
        private const int OutChannel = 2;
        private const int OutRowProngs = 3;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "List of GemObjects (from any gem component)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Cutters", "Cutters", "Cutter parameters (a MicroSetting - Cutters). Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("V-Cutters", "V-Cutters", "V-Cutter parameters (a MicroSetting - V-Cutters). Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Channel", "Channel", "Channel parameters (a MicroSetting - Channel). Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Row Prongs", "Row Prongs", "Row prong parameters (a MicroSetting - Row Prongs). Only the values they carry change.", GH_ParamAccess.item);

            // Marks indices 1 through 4 optional so that only Gems is required; an unwired
            // dictionary input leaves its part of the model at the model's defaults.
            for (int i = InCutters; i <= InRowProngs; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Cutters", "Cutters", "Cutter Breps", GH_ParamAccess.list);
            pManager.AddBrepParameter("V-Cutters", "VCutters", "V-Cutter Breps", GH_ParamAccess.list);
            pManager.AddBrepParameter("Channel", "Channel", "Channel Brep", GH_ParamAccess.item);
            pManager.AddBrepParameter("Row Prongs", "Prongs", "Row prong Breps", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reading is routed through ReaderIO.Read, which receives base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false, the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            var gems = new List<GH_ObjectWrapper>();
            // A missing or empty gem list warns and returns before the headless document is
            // created, so nothing needs cleanup on this path.
            if (!DA.GetDataList(InGems, gems) || gems.Count == 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No gems provided."); return; }

            GH_ObjectWrapper cuttersGoo = null, vCuttersGoo = null, channelGoo = null, prongsGoo = null;
            DA.GetData(InCutters, ref cuttersGoo);
            DA.GetData(InVCutters, ref vCuttersGoo);
            DA.GetData(InChannel, ref channelGoo);
            DA.GetData(InRowProngs, ref prongsGoo);

            // A wrapper contributes only when its Value is a Dictionary<string, object>; a null
            // wrapper or any other type gives null, and each Apply method treats null as no
            // overrides.
            var cutters   = (cuttersGoo?.Value as Dictionary<string, object>);
            var vCutters  = (vCuttersGoo?.Value as Dictionary<string, object>);
            var channel   = (channelGoo?.Value as Dictionary<string, object>);
            var rowProngs = (prongsGoo?.Value as Dictionary<string, object>);

            // A new model for each solve keeps overrides from an earlier solve from carrying over;
            // the Apply calls change its sub-objects in place.
            var model = new ShapesKernel.Models.MicroSetting();
            ApplyCuttersDict(cutters, model.Cutters);
            ApplyVCuttersDict(vCutters, model.VCutters);
            ApplyChannelDict(channel, model.Channel);
            ApplyRowProngsDict(rowProngs, model.RowProngs);

            // MicroSettingObject operates on Rhino doc objects. We bake each GemObject's mesh
            // into a headless doc created for this solve, and the baked object's id is what
            // we hand the solver.
            var headlessDoc = RhinoDoc.CreateHeadless(null);
            // Holds the ids of the baked gems; the finally block deletes the objects listed here.
            var afterGemsIds = new List<Guid>();
            try
            {
                foreach (var goo in gems)
                {
                    // Entries that are not GH_GemObject, or whose gem returns no mesh, are skipped
                    // without a message, e.g. five inputs with one meshless gem bake four objects.
                    var gem = (goo?.Value as GH_GemObject)?.Value;
                    if (gem == null) continue;

                    var mesh = gem.GetMesh();
                    if (mesh == null) continue;

                    var customObject = new GemstoneUnlistedCustomObject(gem, mesh, gem.Plane);
                    // Adding the object to the document gives it the Id that is read on the next
                    // line.
                    headlessDoc.Objects.AddRhinoObject(customObject);

                    var id = customObject.Id;
                    // An empty id means the object was not added, so it is neither passed to the
                    // solver nor deleted later.
                    if (id != Guid.Empty) afterGemsIds.Add(id);
                }

                // This return, like the other returns inside the try, still runs the finally
                // block, so the headless document is always disposed.
                if (afterGemsIds.Count == 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not bake any gem objects."); return; }

                // Resulting breps from the solve.
                Brep[] cuttersBreps = null, vCuttersBreps = null, rowProngsBreps = null;
                Brep channelBrep = null;
                // The inner catches report solver failures as micro-setting errors;
                // ArgumentException has to stay ahead of the general Exception handler.
                try
                {
                    // The solver is built and run while the baked gems are still in headlessDoc,
                    // because the finally block removes them afterwards.
                    var mso = new MicroSettingObject(headlessDoc, afterGemsIds.ToArray(), model);

                    // Compute has eleven out values, and only cutters, V-cutters, channel and row
                    // prongs are kept. A false result warns and returns, leaving every output
                    // unset.
                    if (!mso.Compute(out _, out _,
                            out cuttersBreps, out _, out _,
                            out vCuttersBreps, out _,
                            out channelBrep, out rowProngsBreps,
                            out _, out _)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "MicroSetting computation returned no results."); return; }
                }
                catch (ArgumentException argEx) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid micro-setting parameters: {argEx.Message}"); return; }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"MicroSetting generation failed: {ex.Message}"); return; }

                // Null arrays become empty lists, so each list output is set after every
                // successful compute; a null channelBrep is passed through unchanged.
                DA.SetDataList(OutCutters, cuttersBreps != null ? new List<Brep>(cuttersBreps) : new List<Brep>());
                DA.SetDataList(OutVCutters, vCuttersBreps != null ? new List<Brep>(vCuttersBreps) : new List<Brep>());
                DA.SetData(OutChannel, channelBrep);
                DA.SetDataList(OutRowProngs, rowProngsBreps != null ? new List<Brep>(rowProngsBreps) : new List<Brep>());

                // Builds the status text from the enabled flags after the overrides, e.g. cutters
                // and channel enabled gives "cutters, channel", and nothing enabled gives
                // "default".
                var activeLabels = new List<string>();
                if (model.Cutters.Enable) activeLabels.Add("cutters");
                if (model.VCutters.Enable) activeLabels.Add("V-cutters");
                if (model.Channel.Enable) activeLabels.Add("channel");
                if (model.RowProngs.Enable) activeLabels.Add("prongs");
                Message = activeLabels.Count > 0 ? string.Join(", ", activeLabels) : "default";
            }
            catch (ArgumentException argEx) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid parameters: {argEx.Message}"); }
            catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Error: {ex.Message}"); }
            finally
            {
                // Remove the temporary baked gems from the headless doc.
                headlessDoc.Objects.Delete(afterGemsIds, true);
                // Disposal comes after deletion, and both run on every path out of the try,
                // including early returns and caught exceptions.
                headlessDoc.Dispose();
            }
        }

        /// <summary>
        /// Copies only the keys present in dict onto cutters, using Convert for each value. Shape
        /// is parsed case-insensitively against MicroSettingCutterShape, so "u_shape" and "U_SHAPE"
        /// are read alike, and a name that is not in the enum makes Enum.Parse throw.
        /// </summary>
        private void ApplyCuttersDict(Dictionary<string, object> dict, MicroSettingCutters cutters)
        {
            if (dict == null) return;
            if (dict.ContainsKey("enable"))            cutters.Enable            = Convert.ToBoolean(dict["enable"]);
            if (dict.ContainsKey("shape"))             cutters.Shape             = (MicroSettingCutterShape)Enum.Parse(typeof(MicroSettingCutterShape), Convert.ToString(dict["shape"]), true);
            if (dict.ContainsKey("startWidth"))        cutters.StartWidth        = Convert.ToDouble(dict["startWidth"]);
            if (dict.ContainsKey("startHeight"))       cutters.StartHeight       = Convert.ToDouble(dict["startHeight"]);
            if (dict.ContainsKey("endWidth"))          cutters.EndWidth          = Convert.ToDouble(dict["endWidth"]);
            if (dict.ContainsKey("endHeight"))         cutters.EndHeight         = Convert.ToDouble(dict["endHeight"]);
            if (dict.ContainsKey("length"))            cutters.Length            = Convert.ToDouble(dict["length"]);
            if (dict.ContainsKey("overGirdle"))        cutters.OverGirdle        = Convert.ToDouble(dict["overGirdle"]);
            if (dict.ContainsKey("overGirdleMiddle"))  cutters.OverGirdleMiddle  = Convert.ToDouble(dict["overGirdleMiddle"]);
            if (dict.ContainsKey("shapeFactor"))       cutters.ShapeFactor       = Convert.ToDouble(dict["shapeFactor"]);
            if (dict.ContainsKey("keep"))              cutters.Keep              = Convert.ToBoolean(dict["keep"]);
            if (dict.ContainsKey("widthByPercentage")) cutters.WidthByPercentage = Convert.ToBoolean(dict["widthByPercentage"]);
            if (dict.ContainsKey("widthPercentage"))   cutters.WidthPercentage   = Convert.ToDouble(dict["widthPercentage"]);
        }

        /// <summary>
        /// Works like ApplyCuttersDict but has no shape, overGirdleMiddle or shapeFactor keys;
        /// those keys are ignored here if present.
        /// </summary>
        private void ApplyVCuttersDict(Dictionary<string, object> dict, MicroSettingVCutters vCutters)
        {
            if (dict == null) return;
            if (dict.ContainsKey("enable"))            vCutters.Enable            = Convert.ToBoolean(dict["enable"]);
            if (dict.ContainsKey("startWidth"))        vCutters.StartWidth        = Convert.ToDouble(dict["startWidth"]);
            if (dict.ContainsKey("startHeight"))       vCutters.StartHeight       = Convert.ToDouble(dict["startHeight"]);
            if (dict.ContainsKey("endWidth"))          vCutters.EndWidth          = Convert.ToDouble(dict["endWidth"]);
            if (dict.ContainsKey("endHeight"))         vCutters.EndHeight         = Convert.ToDouble(dict["endHeight"]);
            if (dict.ContainsKey("length"))            vCutters.Length            = Convert.ToDouble(dict["length"]);
            if (dict.ContainsKey("overGirdle"))        vCutters.OverGirdle        = Convert.ToDouble(dict["overGirdle"]);
            if (dict.ContainsKey("keep"))              vCutters.Keep              = Convert.ToBoolean(dict["keep"]);
            if (dict.ContainsKey("widthByPercentage")) vCutters.WidthByPercentage = Convert.ToBoolean(dict["widthByPercentage"]);
            if (dict.ContainsKey("widthPercentage"))   vCutters.WidthPercentage   = Convert.ToDouble(dict["widthPercentage"]);
        }

        /// <summary>
        /// The channel overlay has its own MicroSettingChannelShape enum, parsed
        /// case-insensitively, plus start/end pairs for over-girdle, extension and bend, and four
        /// flip flags.
        /// </summary>
        private void ApplyChannelDict(Dictionary<string, object> dict, MicroSettingChannel channel)
        {
            if (dict == null) return;
            if (dict.ContainsKey("enable"))            channel.Enable            = Convert.ToBoolean(dict["enable"]);
            if (dict.ContainsKey("shape"))             channel.Shape             = (MicroSettingChannelShape)Enum.Parse(typeof(MicroSettingChannelShape), Convert.ToString(dict["shape"]), true);
            if (dict.ContainsKey("startWidth"))        channel.StartWidth        = Convert.ToDouble(dict["startWidth"]);
            if (dict.ContainsKey("startHeight"))       channel.StartHeight       = Convert.ToDouble(dict["startHeight"]);
            if (dict.ContainsKey("endWidth"))          channel.EndWidth          = Convert.ToDouble(dict["endWidth"]);
            if (dict.ContainsKey("endHeight"))         channel.EndHeight         = Convert.ToDouble(dict["endHeight"]);
            if (dict.ContainsKey("startOverGirdle"))   channel.StartOverGirdle   = Convert.ToDouble(dict["startOverGirdle"]);
            if (dict.ContainsKey("endOverGirdle"))     channel.EndOverGirdle     = Convert.ToDouble(dict["endOverGirdle"]);
            if (dict.ContainsKey("startExtension"))    channel.StartExtension    = Convert.ToDouble(dict["startExtension"]);
            if (dict.ContainsKey("endExtension"))      channel.EndExtension      = Convert.ToDouble(dict["endExtension"]);
            if (dict.ContainsKey("startBend"))         channel.StartBend         = Convert.ToDouble(dict["startBend"]);
            if (dict.ContainsKey("endBend"))           channel.EndBend           = Convert.ToDouble(dict["endBend"]);
            if (dict.ContainsKey("shapeFactor"))       channel.ShapeFactor       = Convert.ToDouble(dict["shapeFactor"]);
            if (dict.ContainsKey("close"))             channel.Close             = Convert.ToBoolean(dict["close"]);
            if (dict.ContainsKey("precise"))           channel.Precise           = Convert.ToBoolean(dict["precise"]);
            if (dict.ContainsKey("flatEnds"))          channel.FlatEnds          = Convert.ToBoolean(dict["flatEnds"]);
            if (dict.ContainsKey("flipStart"))         channel.FlipStart         = Convert.ToBoolean(dict["flipStart"]);
            if (dict.ContainsKey("flipEnd"))           channel.FlipEnd           = Convert.ToBoolean(dict["flipEnd"]);
            if (dict.ContainsKey("flipCapStart"))      channel.FlipCapStart      = Convert.ToBoolean(dict["flipCapStart"]);
            if (dict.ContainsKey("flipCapEnd"))        channel.FlipCapEnd        = Convert.ToBoolean(dict["flipCapEnd"]);
            if (dict.ContainsKey("keep"))              channel.Keep              = Convert.ToBoolean(dict["keep"]);
            if (dict.ContainsKey("widthByPercentage")) channel.WidthByPercentage = Convert.ToBoolean(dict["widthByPercentage"]);
            if (dict.ContainsKey("widthPercentage"))   channel.WidthPercentage   = Convert.ToDouble(dict["widthPercentage"]);
        }

        /// <summary>
        /// The row prong overlay reads the same key strings that
        /// MicroSettingRowProngsParamsComponent writes; a key with different spelling would be
        /// skipped by ContainsKey.
        /// </summary>
        private void ApplyRowProngsDict(Dictionary<string, object> dict, MicroSettingRowProng prongs)
        {
            if (dict == null) return;
            if (dict.ContainsKey("enable"))            prongs.Enable             = Convert.ToBoolean(dict["enable"]);
            if (dict.ContainsKey("diameter"))          prongs.Diameter           = Convert.ToDouble(dict["diameter"]);
            if (dict.ContainsKey("heightOverGirdle"))  prongs.HeightOverGirdle   = Convert.ToDouble(dict["heightOverGirdle"]);
            if (dict.ContainsKey("heightUnderGirdle")) prongs.HeightUnderGirdle  = Convert.ToDouble(dict["heightUnderGirdle"]);
            if (dict.ContainsKey("xCenterProngs"))     prongs.XCenterProngs      = Convert.ToDouble(dict["xCenterProngs"]);
            if (dict.ContainsKey("yCenterProngs"))     prongs.YCenterProngs      = Convert.ToDouble(dict["yCenterProngs"]);
            if (dict.ContainsKey("allowCollisions"))   prongs.AllowCollisions    = Convert.ToBoolean(dict["allowCollisions"]);
            if (dict.ContainsKey("close"))             prongs.Close              = Convert.ToBoolean(dict["close"]);
            if (dict.ContainsKey("smartAdapt"))        prongs.SmartAdapt         = Convert.ToBoolean(dict["smartAdapt"]);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MICROSETTING;
        /// <summary>
        /// Grasshopper uses this Guid to identify the component in saved definitions, so changing
        /// it breaks existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C9D0E1F2-A3B4-4C5D-6E7F-8A9B0C1D2E3F");
    }
}

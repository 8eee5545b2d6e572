/*
 * Collects the Eternity bezel inputs into a GH_ParamsDictionary and puts it on the single output.
 * SolveInstance stops early unless ArtisanLicense.Require passes. It then routes each input
 * through Put, which writes a key only when the input yields a value and also has at least one
 * wire, so unwired inputs leave no key at all. The seven top-rail and seven bottom-rail values go
 * into their own dictionaries, which are attached as topRail and bottomRail only when non-empty.
 * The key layout matches what EternityBezelsReaderComponent.BuildConnector builds from flat JSON.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    /// <summary>
    /// Emits an Eternity bezels dictionary holding only the wired inputs.
    /// Top/bottom rails are collected into nested dictionaries under
    /// topRail / bottomRail.
    /// </summary>
    public class EternityBezelsParametersComponent : GH_Component
    {
        /// <summary>
        /// The last two arguments are the category and subcategory, so the component sits under
        /// Shanks / Shanks.
        /// </summary>
        public EternityBezelsParametersComponent()
          : base("Eternity - Bezels Parameters", "EternityBezels",
              "Defines bezel rail and profile parameters for Eternity rings",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Registration order fixes the input indices 0–17 that SolveInstance passes to Put;
            // inserting or reordering an input here shifts every later index, so the literal
            // indices there must change with it.
            pManager.AddTextParameter("Rail Mode", "Rail Mode",
                "Bezel rail mode (SINGLE / DOUBLE)", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape", "Shape",
                "Bezel rail shape (ROUND / RECTANGLE / OVAL)", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile Shape", "Profile Shape",
                "Profile shape (ROUND / SQUARE)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Finger", "Remove Finger",
                "Remove inside finger geometry", GH_ParamAccess.item);

            // Inputs 4–10 feed the topRail dictionary and inputs 11–17 feed bottomRail; a Top
            // input must keep an index inside the first range and a Bottom input one inside the
            // second.
            pManager.AddNumberParameter("Top Diameter", "Top Diameter",
                "Top rail diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Width", "Top Width",
                "Top rail width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Height", "Top Height",
                "Top rail height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Move Z", "Top Move Z",
                "Top rail vertical shift", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread Dia.", "Top Thread Dia.",
                "Thread diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread X", "Top Thread X",
                "Thread X offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Thread Y", "Top Thread Y",
                "Thread Y offset", GH_ParamAccess.item);

            pManager.AddNumberParameter("Bottom Diameter", "Bottom Diameter",
                "Bottom rail diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width",
                "Bottom rail width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height",
                "Bottom rail height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Move Z", "Bottom Move Z",
                "Bottom rail vertical shift", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread Dia.", "Bottom Thread Dia.",
                "Thread diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread X", "Bottom Thread X",
                "Thread X offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Thread Y", "Bottom Thread Y",
                "Thread Y offset", GH_ParamAccess.item);

            // Every input is optional so the component still solves with any subset wired, instead
            // of being held back while an input has no data.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager.Param(i).Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Eternity Bezels Params", "Eternity Bezels Params",
                "Bezel parameters dictionary: only the wired inputs (the rails nested as topRail / bottomRail).",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails nothing is set, so the output stays empty for this
            // solve.
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();

            string railMode = null, shape = null, profile = null;
            // These defaults only serve as ref targets for GetData and never reach the output,
            // because Put writes nothing for an unwired input.
            bool removeFinger = false;

            double topDiameter = 0, topWidth = 0, topHeight = 0, topMoveInZ = 0,
                   topThreadDiameter = 0, topThreadX = 0, topThreadY = 0,
                   botDiameter = 0, botWidth = 0, botHeight = 0, botMoveInZ = 0,
                   botThreadDiameter = 0, botThreadX = 0, botThreadY = 0;

            // The dictionary keys differ from the input names; for example Rail Mode is stored as
            // bezelRailMode and Profile Shape as profile.
            Put(DA, dict, "bezelRailMode",   0, ref railMode);
            Put(DA, dict, "shape",           1, ref shape);
            Put(DA, dict, "profile",         2, ref profile);
            Put(DA, dict, "removeFinger",    3, ref removeFinger);

            // Example: if only Top Width is wired, with 1.2, topRail ends as { width: 1.2 } and no
            // bottomRail key is added.
            var topRail = new Dictionary<string, object>();
            Put(DA, topRail, "diameter",       4,  ref topDiameter);
            Put(DA, topRail, "width",          5,  ref topWidth);
            Put(DA, topRail, "height",         6,  ref topHeight);
            Put(DA, topRail, "moveInZ",        7,  ref topMoveInZ);
            Put(DA, topRail, "threadDiameter", 8,  ref topThreadDiameter);
            Put(DA, topRail, "threadX",        9,  ref topThreadX);
            Put(DA, topRail, "threadY",        10, ref topThreadY);
            // An empty rail dictionary is dropped, so the output has no topRail key at all when
            // none of inputs 4–10 is wired.
            if (topRail.Count > 0) dict["topRail"] = topRail;

            var botRail = new Dictionary<string, object>();
            Put(DA, botRail, "diameter",       11, ref botDiameter);
            Put(DA, botRail, "width",          12, ref botWidth);
            Put(DA, botRail, "height",         13, ref botHeight);
            Put(DA, botRail, "moveInZ",        14, ref botMoveInZ);
            Put(DA, botRail, "threadDiameter", 15, ref botThreadDiameter);
            Put(DA, botRail, "threadX",        16, ref botThreadX);
            Put(DA, botRail, "threadY",        17, ref botThreadY);
            if (botRail.Count > 0) dict["bottomRail"] = botRail;

            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// GetData alone also succeeds for data stored in the parameter itself, such as values set
        /// on the canvas, so the SourceCount check limits the output to wired inputs. A wired input
        /// whose source delivers nothing fails GetData and also adds no key. T must be a type
        /// GetData can convert the input to: string, bool or double here.
        /// </summary>
        private void Put<T>(IGH_DataAccess DA, Dictionary<string, object> target, string key, int index, ref T value)
        {
            if (DA.GetData(index, ref value) && Params.Input[index].SourceCount > 0)
                target[key] = value;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Reading is handed to ReaderIO.Read, with base.Read passed in for it to call.
            return ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// leaves existing files unable to find this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1F0DF67F-71BF-41F6-9A57-5E6901448122");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}

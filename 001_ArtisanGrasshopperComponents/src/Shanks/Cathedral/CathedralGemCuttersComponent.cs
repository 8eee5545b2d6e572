/*
 * Builds a sparse parameter dictionary for a cathedral's scallop cutters and V cutters. Eighteen
 * optional inputs are registered in a fixed order. Fill copies each wired input into the
 * dictionary under its key through the base class helpers, so an unwired input leaves its key
 * absent instead of writing a default. The registration order and the indices used in Fill must
 * stay in step.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// The scallop cutters and the V cutters of a cathedral's stones: used when the setting is
    /// SCALLOPED.
    /// </summary>
    public class CathedralGemCuttersComponent : CathedralGemSectionComponent
    {
        public CathedralGemCuttersComponent()
            : base("Cathedral - Gem Cutters", "Cathedral Gem Cutters",
                  "The scallop cutters and the V cutters of a Cathedral's stones (SCALLOPED setting). Not used on the bridge.")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This is index 0, and every position below is read by the same number in Fill, so
            // inserting or reordering an input here shifts every later key.
            pManager.AddTextParameter("Cutters Mode", "Cutters Mode", "Cutters mode.", GH_ParamAccess.item);
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "V cutters on or off.", GH_ParamAccess.item);
            pManager.AddTextParameter("VCutters Mode", "VCutters Mode", "V cutters mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "V cutters start width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "V cutters start height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "V cutters end width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "V cutters end height (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "V cutters length (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "V cutters move in Z (mm).", GH_ParamAccess.item);
            // This must come after the last Add call, because it only marks the inputs registered
            // so far as optional.
            Optional(pManager);
        }

        protected override void Fill(IGH_DataAccess DA, Dictionary<string, object> dict)
        {
            // Text skips an input that is wired but blank or whitespace and stores the trimmed
            // string, so "  X " becomes "X". The mode and shape strings are not checked against
            // any list here.
            Text(0, "cuttersMode"); Text(1, "cuttersShape"); Num(2, "cuttersShapeScale");
            Num(3, "cuttersStartWidth"); Num(4, "cuttersStartHeight"); Num(5, "cuttersEndWidth"); Num(6, "cuttersEndHeight");
            Num(7, "cuttersLength"); Num(8, "cuttersMoveInZ"); Num(9, "cuttersMoveMiddleInZ");
            // A wired VCutters Enable of false is still sent, as false, because Bool stores any
            // value it reads; only an unwired input is left out.
            Bool(10, "vCuttersEnable"); Text(11, "vCuttersMode");
            Num(12, "vCuttersStartWidth"); Num(13, "vCuttersStartHeight"); Num(14, "vCuttersEndWidth"); Num(15, "vCuttersEndHeight");
            Num(16, "vCuttersLength"); Num(17, "vCuttersMoveInZ");
        }

        /// <summary>
        /// Grasshopper identifies the component by this GUID in saved definitions, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C68E5D97-5D6D-47A7-B7CA-EDF034920D03");
    }
}

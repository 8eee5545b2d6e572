/*
 * Packs the settings for the lower part of an eternity shank, including a profile asset, into a
 * keyed dictionary output as GH_ParamsDictionary. SolveInstance reads the nine optional inputs by
 * index and adds a key only for inputs that are wired. The asset is unwrapped from a
 * GH_ObjectWrapper where possible, so the dictionary holds the underlying object. Several keys
 * differ from the input names, so consumers must use the dictionary keys rather than the input
 * names.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityShankLowerParametersComponent : GH_Component
    {
        public EternityShankLowerParametersComponent()
            : base("Eternity - Shank Lower", "Eternity - Shank Lower",
                   "Defines parameters for the *lower* part of the Eternity shank",
                   "Shanks", "Shanks") { }

        // ───────── inputs ─────────
        protected override void RegisterInputParams(GH_InputParamManager p)
        {
            // The asset is a generic parameter, so any object type is accepted and passed on
            // without checking.
            p.AddGenericParameter("Asset", "Asset", "Profile asset", GH_ParamAccess.item);
            p.AddTextParameter("Type",     "Type",     "Shank type (SOLID / SPLIT / etc.)", GH_ParamAccess.item);
            p.AddNumberParameter("Width",  "Width",    "Shank width", GH_ParamAccess.item);
            p.AddNumberParameter("Height", "Height",   "Shank height", GH_ParamAccess.item);
            // Input 4 has the same name, Type, as input 1, but it takes an integer and is stored
            // as profileType, while input 1 takes text and is stored as type.
            p.AddIntegerParameter("Type",  "Type",     "Profile type index", GH_ParamAccess.item);
            p.AddNumberParameter("Thickness", "Thickness", "Profile thickness", GH_ParamAccess.item);
            p.AddNumberParameter("Comfort", "Comfort",     "Comfort rounding", GH_ParamAccess.item);
            p.AddIntegerParameter("Orientation", "Orientation","Profile orientation index", GH_ParamAccess.item);
            p.AddNumberParameter("Ending Cap", "Ending Cap", "Cap at the end of the band, mm", GH_ParamAccess.item);

            // Every input is optional so any subset can be wired.
            for (int i = 0; i < p.ParamCount; i++)
                p.Param(i).Optional = true;
        }

        // ───────── outputs ─────────
        protected override void RegisterOutputParams(GH_OutputParamManager p)
        {
            p.AddGenericParameter("Lower Shank Params", "Lower Shank Params",
                                  "Dictionary for Eternity.LowerParams",
                                  GH_ParamAccess.item);
        }

        // ───────── core logic ─────────
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the output is left unset.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            
            string type = null;
            double width = 0, height = 0, thickness = 0, comfort = 0;
            int profileType = 0, orientation = 0;

            // A wrapper with a non-null Value contributes its inner object under the profile key;
            // anything else that is non-null, including a wrapper whose Value is null, is stored
            // as received.
            object o = null;
            if (DA.GetData(0, ref o) && Params.Input[0].SourceCount > 0)
            {
                if (o is Grasshopper.Kernel.Types.GH_ObjectWrapper wAsset && wAsset.Value != null)
                    dict["profile"] = wAsset.Value;
                else if (o != null)
                    dict["profile"] = o;
            }

            if (DA.GetData(1, ref type) && Params.Input[1].SourceCount > 0) dict["type"] = type;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict["width"] = width;
            if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(4, ref profileType) && Params.Input[4].SourceCount > 0) dict["profileType"] = profileType;
            // Thickness, Comfort and Orientation are stored under profileThickness, heightComfort
            // and profileOrientation, not under their input names.
            if (DA.GetData(5, ref thickness) && Params.Input[5].SourceCount > 0) dict["profileThickness"] = thickness;
            if (DA.GetData(6, ref comfort) && Params.Input[6].SourceCount > 0) dict["heightComfort"] = comfort;
            if (DA.GetData(7, ref orientation) && Params.Input[7].SourceCount > 0) dict["profileOrientation"] = orientation;
            double endingCap = 0;
            // Ending Cap follows the same rule, so an unwired cap is left out of the dictionary
            // rather than set to zero.
            if (DA.GetData(8, ref endingCap) && Params.Input[8].SourceCount > 0) dict["endingCap"] = endingCap;

            // With no inputs wired, the output is an empty dictionary.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        // ───────── IO ─────────
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        public override Guid ComponentGuid => new Guid("28B8F961-E7B6-4C44-B8DC-8E539F39954E");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}

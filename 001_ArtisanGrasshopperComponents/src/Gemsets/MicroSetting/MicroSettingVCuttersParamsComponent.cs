/*
 * Gathers the V-cutter settings for a micro setting into a string-keyed dictionary and outputs it
 * as one wrapped item. A key appears only for an input that is wired and yields a value. Leaving
 * every input unwired therefore yields an empty dictionary.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.MicroSetting
{
    public class MicroSettingVCuttersParamsComponent : GH_Component
    {
        public MicroSettingVCuttersParamsComponent()
            : base(
                "MicroSetting - V-Cutters",
                "MS VCutters",
                "Define V-cutter parameters for the MicroSetting component",
                "Diamonds",
                "Setting Cutters")
        {}

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each input is marked optional right after it is added, so pManager[i] always refers
            // to the input just registered. The add order sets the indices 0 to 7 read in
            // SolveInstance.
            pManager.AddBooleanParameter("Enabled", "On", "Enable V-cutters", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Start Width", "SW", "Start width", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Start Height", "SH", "Start height", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("End Width", "EW", "End width", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("End Height", "EH", "End height", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Length", "Len", "V-cutter length", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Over Girdle", "OG", "Offset over girdle", GH_ParamAccess.item);
            pManager[6].Optional = true;
            // Keep is the last input, at index 7, even though SolveInstance reads it after the
            // numeric inputs.
            pManager.AddBooleanParameter("Keep", "Keep", "Keep V-cutter in output", GH_ParamAccess.item);
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("VCutters Params", "VCutters", "V-cutter parameters for MicroSetting component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Asignar los datos de cada parámetro a un diccionario
            Dictionary<string, object> paramsDict = new Dictionary<string, object>();

            // Valores por defecto
            bool enable = false;
            // These locals are overwritten whenever GetData succeeds. A key is written only after
            // that check and the wire check both pass.
            bool keep = true;
            double startWidth = (double)0.5;
            double startHeight = (double)2;
            double endWidth = (double)0.5;
            double endHeight = (double)2;
            double length = (double)3;
            double overGirdle = (double)1;

            // SourceCount counts wired sources only, so a value set on an unwired input does not
            // produce a key. A wired false still writes enable as false.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
                paramsDict["enable"] = enable;
            if (DA.GetData(1, ref startWidth) && Params.Input[1].SourceCount > 0)
                paramsDict["startWidth"] = startWidth;
            if (DA.GetData(2, ref startHeight) && Params.Input[2].SourceCount > 0)
                paramsDict["startHeight"] = startHeight;
            if (DA.GetData(3, ref endWidth) && Params.Input[3].SourceCount > 0)
                paramsDict["endWidth"] = endWidth;
            if (DA.GetData(4, ref endHeight) && Params.Input[4].SourceCount > 0)
                paramsDict["endHeight"] = endHeight;
            if (DA.GetData(5, ref length) && Params.Input[5].SourceCount > 0)
                paramsDict["length"] = length;
            if (DA.GetData(6, ref overGirdle) && Params.Input[6].SourceCount > 0)
                paramsDict["overGirdle"] = overGirdle;
            if (DA.GetData(7, ref keep) && Params.Input[7].SourceCount > 0)
                paramsDict["keep"] = keep;

            // Convertir diccionario a tipo personalizado y asignar a la salida
            var vcutterParams = new GH_ParamsDictionary(paramsDict);
            // The single output slot receives the dictionary, wrapped whole, even when it is
            // empty.
            DA.SetData(0, vcutterParams);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.MICROSETTING_PARAM;

        /// <summary>
        /// Grasshopper matches saved instances to this component by its GUID, so the value must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F6A7B8C9-D0E1-4F2A-3B4C-5D6E7F8A9B0C");
    }
}

/*
 * Gathers optional engraving text settings into one dictionary output that other components can
 * read. Each of the eleven inputs is optional, and SolveInstance adds a key only when that input
 * both yields a value and has at least one wired source. An unwired input leaves its key absent
 * rather than storing a default. The dictionary is wrapped in GH_ParamsDictionary as the single
 * output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Engraving
{
    public class EngravingTextParametersComponent : GH_Component
    {
        public EngravingTextParametersComponent()
            : base("Engraving - Text Parameters", "Engraving Text",
                  "Define the text parameters for an engraved ring",
                  "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Text", "Text", "Text to engrave", GH_ParamAccess.item);
            pManager.AddTextParameter("Font", "Font",
                "Font name (e.g. Bienchen, Discipuli Britannica, Helvetia Verbundene, Sacramento or any installed font)",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Font Style", "Font Style", "Font style: Regular, Bold or Italic", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Text height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Spacing", "Spacing", "Spacing between letters", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Extrusion thickness. 0 outputs curves only.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move Z", "Move Z", "Offset of the text along Z before flowing", GH_ParamAccess.item);
            pManager.AddTextParameter("Horizontal Align", "Horizontal Align",
                "Horizontal alignment: LEFT, CENTER, RIGHT or JUSTIFY", GH_ParamAccess.item);
            pManager.AddTextParameter("Vertical Align", "Vertical Align",
                "Vertical alignment: TOP, CENTER or BOTTOM", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flip Horizontal", "Flip Horizontal", "Mirror the text horizontally", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flip Vertical", "Flip Vertical", "Mirror the text vertically", GH_ParamAccess.item);

            // Marks every registered input optional, so the solve still runs when only some
            // inputs, or none, are connected.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Text Params", "Text", "Dictionary of text parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before SetData, so the output stays
            // empty for this solve.
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();
            string text = null, font = null, fontStyle = null, hAlign = null, vAlign = null;
            // These zero and false values are only holders for GetData; they never reach the
            // dictionary unless the matching input is wired.
            double height = 0, spacing = 0, thickness = 0, moveZ = 0;
            bool flipH = false, flipV = false;

            // The SourceCount check means a value stored inside the parameter itself, with no
            // wire, is still skipped. For example, if Height is unwired, the result has no
            // "height" key at all rather than a 0. The key names here differ from the input names,
            // such as "horizontalAlign" and "textFlipHorizontal", and they must match whatever
            // reads the dictionary.
            if (DA.GetData(0, ref text) && Params.Input[0].SourceCount > 0) dict["text"] = text;
            if (DA.GetData(1, ref font) && Params.Input[1].SourceCount > 0) dict["font"] = font;
            if (DA.GetData(2, ref fontStyle) && Params.Input[2].SourceCount > 0) dict["fontStyle"] = fontStyle;
            if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(4, ref spacing) && Params.Input[4].SourceCount > 0) dict["spacing"] = spacing;
            if (DA.GetData(5, ref thickness) && Params.Input[5].SourceCount > 0) dict["thickness"] = thickness;
            if (DA.GetData(6, ref moveZ) && Params.Input[6].SourceCount > 0) dict["moveZ"] = moveZ;
            if (DA.GetData(7, ref hAlign) && Params.Input[7].SourceCount > 0) dict["horizontalAlign"] = hAlign;
            if (DA.GetData(8, ref vAlign) && Params.Input[8].SourceCount > 0) dict["verticalAlign"] = vAlign;
            if (DA.GetData(9, ref flipH) && Params.Input[9].SourceCount > 0) dict["textFlipHorizontal"] = flipH;
            if (DA.GetData(10, ref flipV) && Params.Input[10].SourceCount > 0) dict["textFlipVertical"] = flipV;

            // An empty dictionary is still output when nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Loading is routed through the shared reader helper, which is passed base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Obscure exposure keeps the component out of the default toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Resources.SHANK_ENGRAVING;

        /// <summary>
        /// Grasshopper matches saved definitions to this component by this GUID, so changing it
        /// breaks loading of existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5B8D2F61-3C7A-4E90-A4D8-1F6E9C0B5A24");
    }
}

/*
 * Exposes the Baguette stone model as a Grasshopper component that outputs a mesh. Each input's
 * canvas default is read from a newly constructed Baguette. At solve time a second fresh Baguette
 * is changed only by the inputs that return data. That model and the plane go to BaguetteObject,
 * whose Compute writes the mesh through a ref argument. A failed license check ends the solve
 * first, and any compute failure or exception becomes an error message with the output left unset.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gems
{
    public class BaguetteComponent : GH_Component
    {
        public BaguetteComponent()
            : base("Baguette", "Baguette",
                "Baguette stone: length, top and bottom widths (tapered when they differ), depth and table proportions",
                "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A Baguette created only for its values supplies each default, so the canvas defaults
            // follow whatever the model's constructor sets instead of repeating numbers here.
            var def = new Baguette();
            pManager.AddPlaneParameter("Plane", "Plane", "Stone plane (girdle plane, table along the normal)", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            // The default is the enum name from ToString, the same form SolveInstance later parses
            // back with a case-insensitive Enum.TryParse.
            pManager.AddTextParameter("Compound", "Compound", "Gem compound (Diamond, Ruby, Emerald, Sapphire...)", GH_ParamAccess.item, def.Compound.ToString());
            pManager.AddNumberParameter("Length", "L", "Length", GH_ParamAccess.item, def.Length);
            pManager.AddNumberParameter("Top Width", "TopW", "Width at one end", GH_ParamAccess.item, def.TopWidth);
            pManager.AddNumberParameter("Bottom Width", "BottomW", "Width at the other end", GH_ParamAccess.item, def.BottomWidth);
            // The depth and table percentages are integer inputs, unlike the other dimensions, so
            // SolveInstance reads them into the separate int variable.
            pManager.AddIntegerParameter("Depth Percentage", "Depth%", "Total depth as a percentage of the width", GH_ParamAccess.item, def.DepthPercentage);
            pManager.AddIntegerParameter("Table Percentage", "Table%", "Table as a percentage of the width", GH_ParamAccess.item, def.TablePercentage);
            pManager.AddNumberParameter("Girdle Depth", "GirdleD", "Girdle depth", GH_ParamAccess.item, def.GirdleDepth);
            pManager.AddNumberParameter("Crown Depth", "CrownD", "Crown depth", GH_ParamAccess.item, def.CrownDepth);
            pManager.AddNumberParameter("Pavilion Depth", "PavilionD", "Pavilion depth", GH_ParamAccess.item, def.PavilionDepth);
            pManager.AddNumberParameter("Pavilion Scale", "PavilionS", "Pavilion scale", GH_ParamAccess.item, def.PavilionScale);
            pManager.AddNumberParameter("Culet Length", "CuletL", "Culet length", GH_ParamAccess.item, def.CuletLength);
            pManager.AddNumberParameter("Angle", "Angle", "Rotation on the plane (degrees)", GH_ParamAccess.item, def.Angle);
            // The alignment is handed on as free text: it is trimmed in SolveInstance but never
            // checked against Girdle, Table or Culet here.
            pManager.AddTextParameter("Vertical Alignment", "VAlign", "Which level sits on the plane: Girdle, Table or Culet", GH_ParamAccess.item, def.AlignmentVertical);
            pManager.AddNumberParameter("Move In Z", "MoveZ", "Offset along the plane normal", GH_ParamAccess.item, def.MoveInZ);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Mesh", "Baguette mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the solve returns at once and no output is set.
            if (!ArtisanLicense.Require(this)) return;
            var stone = new Baguette();
            Rhino.Geometry.Plane plane = Rhino.Geometry.Plane.WorldXY;
            string text = null;
            // The scratch variables d and i are reused for every numeric read; each assignment
            // below is guarded by the same GetData call that filled them, so a value left over
            // from an earlier input is never assigned.
            double d = 0;
            int i = 0;
            // An unwired input or a plane that is not valid falls back to WorldXY.
            if (!DA.GetData(0, ref plane) || !plane.IsValid) plane = Rhino.Geometry.Plane.WorldXY;
            // The text is trimmed and parsed ignoring case; a name that is not a GemCompound
            // member leaves the model's default compound in place with no warning.
            if (DA.GetData(1, ref text) && Enum.TryParse(text?.Trim(), true, out GemCompound compound)) stone.Compound = compound;
            if (DA.GetData(2, ref d)) stone.Length = d;
            if (DA.GetData(3, ref d)) stone.TopWidth = d;
            if (DA.GetData(4, ref d)) stone.BottomWidth = d;
            if (DA.GetData(5, ref i)) stone.DepthPercentage = i;
            if (DA.GetData(6, ref i)) stone.TablePercentage = i;
            if (DA.GetData(7, ref d)) stone.GirdleDepth = d;
            if (DA.GetData(8, ref d)) stone.CrownDepth = d;
            if (DA.GetData(9, ref d)) stone.PavilionDepth = d;
            if (DA.GetData(10, ref d)) stone.PavilionScale = d;
            if (DA.GetData(11, ref d)) stone.CuletLength = d;
            if (DA.GetData(12, ref d)) stone.Angle = d;
            // Blank or whitespace-only text keeps the default alignment.
            if (DA.GetData(13, ref text) && !string.IsNullOrWhiteSpace(text)) stone.AlignmentVertical = text.Trim();
            if (DA.GetData(14, ref d)) stone.MoveInZ = d;
            Mesh mesh = null;
            try
            {
                var tool = new BaguetteObject(stone, plane);
                // Success needs both a true return and a non-null mesh, so a true result with no
                // mesh is still reported as a failure.
                if (!tool.Compute(ref mesh) || mesh == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the baguette.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the geometry code are shown as the component's error message
                // instead of escaping into Grasshopper.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }
            DA.SetData(0, mesh);
            // The label shows length and both widths with at most two decimals, e.g. Length 10,
            // TopWidth 3.5 and BottomWidth 2.25 give "10 x 3.5/2.25".
            Message = $"{stone.Length:0.##} x {stone.TopWidth:0.##}/{stone.BottomWidth:0.##}";
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override System.Drawing.Bitmap Icon => Resources.GEM_BAGUETTE;
        /// <summary>
        /// Grasshopper identifies the component by this GUID in saved definitions, so it must stay
        /// unchanged and unique.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C24");
    }
}

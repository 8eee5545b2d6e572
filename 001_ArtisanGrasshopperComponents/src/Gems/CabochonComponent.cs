/*
 * Wraps the Cabochon model as a Grasshopper component that returns a Brep. Each input's default is
 * taken from a new Cabochon. At solve time a fresh instance is overwritten only by the inputs that
 * provide data, and then CabochonObject.Compute builds the brep from the model and the plane.
 * Shape and type arrive as text and are parsed into their enums, so an unknown name keeps the
 * default without any message. Any failure or exception ends the solve with an error and no
 * output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gems
{
    public class CabochonComponent : GH_Component
    {
        public CabochonComponent()
            : base("Cabochon", "Cabochon",
                "Cabochon stone: Round, Oval, Rectangular, Heart, Pear, Marquise or Diamond outline; Cabochon, FlatTop or BuffTop with single or double bevel",
                "Diamonds", "Gems")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            var def = new Cabochon();
            pManager.AddPlaneParameter("Plane", "Plane", "Stone plane (girdle plane, top along the normal)", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            // The shape and type defaults are enum names, matching the case-insensitive parse in
            // SolveInstance.
            pManager.AddTextParameter("Shape", "Shape", "Round, Oval, Rectangular, Heart, Pear, Marquise or Diamond", GH_ParamAccess.item, def.Shape.ToString());
            pManager.AddTextParameter("Type", "Type", "Cabochon, FlatTopSingleBevel, FlatTopDoubleBevel, BuffTopSingleBevel or BuffTopDoubleBevel", GH_ParamAccess.item, def.Type.ToString());
            pManager.AddNumberParameter("X", "X", "Size along X (radius for Round)", GH_ParamAccess.item, def.X);
            pManager.AddNumberParameter("Y", "Y", "Size along Y", GH_ParamAccess.item, def.Y);
            pManager.AddNumberParameter("Z", "Z", "Dome height", GH_ParamAccess.item, def.Z);
            pManager.AddNumberParameter("Angle", "Angle", "Bevel angle (degrees)", GH_ParamAccess.item, def.Angle);
            pManager.AddNumberParameter("Girdle Height", "GirdleH", "Girdle height", GH_ParamAccess.item, def.GirdleHeight);
            pManager.AddNumberParameter("Girdle Angle", "GirdleA", "Girdle angle (degrees)", GH_ParamAccess.item, def.GirdleAngle);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "Brep", "Cabochon brep", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var cab = new Cabochon();
            Rhino.Geometry.Plane plane = Rhino.Geometry.Plane.WorldXY;
            string text = null;
            double d = 0;
            // An unwired input or a plane that is not valid falls back to WorldXY.
            if (!DA.GetData(0, ref plane) || !plane.IsValid) plane = Rhino.Geometry.Plane.WorldXY;
            // Shape and type share the text variable. Each parse is trimmed and ignores case, and
            // a name outside the enum leaves the current value.
            if (DA.GetData(1, ref text) && Enum.TryParse(text?.Trim(), true, out CabochonShape shape)) cab.Shape = shape;
            if (DA.GetData(2, ref text) && Enum.TryParse(text?.Trim(), true, out CabochonType type)) cab.Type = type;
            // The one scratch double is reused for all six numbers, and each assignment is guarded
            // by the GetData call that filled it.
            if (DA.GetData(3, ref d)) cab.X = d;
            if (DA.GetData(4, ref d)) cab.Y = d;
            if (DA.GetData(5, ref d)) cab.Z = d;
            if (DA.GetData(6, ref d)) cab.Angle = d;
            if (DA.GetData(7, ref d)) cab.GirdleHeight = d;
            if (DA.GetData(8, ref d)) cab.GirdleAngle = d;
            Brep brep = null;
            try
            {
                var tool = new CabochonObject(cab, plane);
                // Compute reports success by its return value and writes the brep through the ref
                // argument, and both must hold for the result to be output.
                if (!tool.Compute(ref brep) || brep == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the cabochon.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the brep become the component's error message.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }
            DA.SetData(0, brep);
            // The label joins the two enum names with a middle dot, so it reflects the parsed
            // values rather than the raw input text.
            Message = $"{cab.Shape} · {cab.Type}";
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override System.Drawing.Bitmap Icon => Resources.GEM_CABOCHON;
        /// <summary>
        /// This GUID identifies the component in saved definitions and must stay distinct from the
        /// other components' GUIDs.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C22");
    }
}

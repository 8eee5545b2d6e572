/*
 * Builds a capped cylinder Brep whose axis runs along world Y and whose middle sits on the origin,
 * so the extrusion height is split equally above and below. It also outputs the circle in the XZ
 * plane through the origin. Both inputs are optional, defaulting to 17 mm and 20 mm, and a value
 * that is zero or negative stops the solve with an error.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Shanks.RingCut
{
    public class RingCylinderComponent : GH_Component
    {
        public RingCylinderComponent()
            : base(
                  "Ring Cylinder",
                  "RingCyl",
                  "Creates a cylinder from a ring diameter and extrusion height",
                  "Shanks", "Tools"
              )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Ring inner diameter in mm", GH_ParamAccess.item, 17.0);
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Extrusion", "Extrusion", "Total extrusion height in mm (split equally above and below)", GH_ParamAccess.item, 20.0);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Cylinder", "Cyl", "Ring cylinder Brep", GH_ParamAccess.item);
            pManager.AddCurveParameter("Base Circle", "Circle", "Base circle at ring plane", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // These fallbacks match the defaults registered on the inputs.
            double diameter = 17.0;
            double extrusion = 20.0;
            DA.GetData(0, ref diameter);
            DA.GetData(1, ref extrusion);

            if (diameter <= 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Diameter must be greater than 0."); return; }
            if (extrusion <= 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Extrusion must be greater than 0."); return; }

            double radius = diameter / 2.0;
            // The base plane sits at Y = -half, so the cylinder spans -half to +half. For example,
            // an extrusion of 20 runs from Y = -10 to Y = 10.
            double half = extrusion / 2.0;

            // Base plane: plane containing X and Z (normal Y), origin at Y = -half
            Plane basePlane = new Plane(new Point3d(0, -half, 0), Vector3d.YAxis);

            Circle baseCircle = new Circle(basePlane, radius);
            Cylinder cylinder = new Cylinder(baseCircle, extrusion);
            // Both ends are capped, which makes the result a closed solid.
            Brep cylinderBrep = cylinder.ToBrep(true, true);

            if (cylinderBrep is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to create cylinder.");
                return;
            }

            // Circle curve for output (on the ring plane through the origin)
            Circle circleAtPlane = new Circle(new Plane(Point3d.Origin, Vector3d.YAxis), radius);

            DA.SetData(0, cylinderBrep);
            // This circle lies at Y = 0, the middle of the cylinder, not at its base.
            DA.SetData(1, circleAtPlane.ToNurbsCurve());

            // The values are shown unformatted, for example "∅17 × 20mm".
            Message = $"∅{diameter} × {extrusion}mm";
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_CUT;
        public override Guid ComponentGuid => new Guid("B1C2D3E4-F5A6-4B7C-8D9E-0F1A2B3C4D5E");
    }
}

/*
 * Subtracts a finger-sized cylinder, with its axis on world Y, from each input object. The inputs
 * are first converted to Rhino geometry, and the union of their bounding boxes sets the cylinder's
 * length and position. Meshes are cut with a mesh boolean against a meshed copy of the cylinder.
 * Every other input is turned into a Brep (SubDs through ToBrep) and cut with a Brep boolean
 * difference. Objects that cannot be converted or cut are counted and reported, and every
 * resulting piece is gathered into one list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace ArtisanGrasshopper.Components.Shanks.RingSize
{
    public class CutByRingSizeComponent : GH_Component
    {
        public CutByRingSizeComponent()
            : base(
                  "Cut By Ring Size",
                  "Cut Ring Size",
                  "Subtracts a cylinder of the ring diameter, along the Y axis, from breps, surfaces, SubDs and meshes",
                  "Shanks", "Tools"
              )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Breps, surfaces, extrusions, SubDs or meshes to cut", GH_ParamAccess.list);
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter", GH_ParamAccess.item, 16.92);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Result", "Result", "Cut objects (breps and meshes)", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cylinder", "Cylinder", "The cutting cylinder", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var objects = new List<IGH_GeometricGoo>();
            double diameter = 16.92;

            DA.GetDataList(0, objects);
            DA.GetData(1, ref diameter);

            // A diameter of zero or less stops the solve with an error.
            if (diameter <= 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be positive."); return; }

            // Rhino geometry of each input.
            var geometries = new List<GeometryBase>();
            var bounds = BoundingBox.Empty;
            foreach (var goo in objects)
            {
                var geometry = GH_Convert.ToGeometryBase(goo);
                // Inputs that do not convert are skipped here and are not counted as failures.
                if (geometry == null) continue;
                geometries.Add(geometry);
                bounds.Union(geometry.GetBoundingBox(true));
            }
            // When no valid geometry remains, the component returns without setting any output.
            if (geometries.Count == 0) return;

            // This warns when the combined box does not straddle both X = 0 and Z = 0, meaning the
            // Y axis misses it. The cut still goes ahead.
            if (bounds.Min.X > 0 || bounds.Max.X < 0 || bounds.Min.Z > 0 || bounds.Max.Z < 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The objects are far from the Y axis: the ring is expected centred on the origin.");

            // Cylinder along Y, long enough to exceed the widest part of the object in both
            // directions, and at least as wide as the ring.
            double length = Math.Max((bounds.Max.Y - bounds.Min.Y) * 1.2, diameter);
            // The normal of WorldZX is +Y, so the circle lies in the ZX plane and the cylinder
            // extends along +Y from an origin at the box's centre in Y.
            var axis = Plane.WorldZX;
            axis.Origin = new Point3d(0, bounds.Center.Y, 0);

            // The cylinder is shifted back by half its length to centre it on the box. For
            // example, an object spanning Y from -3 to 5 with a diameter of 16.92 gets a length of
            // max(9.6, 16.92) = 16.92 and ends up spanning -7.46 to 9.46.
            var transform = Transform.Translation(new Vector3d(0, -length / 2.0, 0));
            var cylinder = new Cylinder(new Circle(axis, diameter / 2.0), length);
            // The Brep and the mesh are both built from the unshifted cylinder, so each one needs
            // its own translation.
            var cylinderBrep = Brep.CreateFromCylinder(cylinder, true, true);
            cylinderBrep.Transform(transform);
            // The mesh copy is used only for mesh inputs and is built with 50 for each density
            // argument.
            var cylinderMesh = Mesh.CreateFromCylinder(cylinder, 50, 50);
            cylinderMesh.Transform(transform);

            // Without an active document, the tolerance falls back to 0.001. It is used only by
            // the Brep boolean.
            double tolerance = Rhino.RhinoDoc.ActiveDoc?.ModelAbsoluteTolerance ?? 0.001;

            var result = new List<GeometryBase>();
            int failed = 0;

            foreach (var geometry in geometries)
            {
                if (geometry is Mesh mesh)
                {
                    var boolean = Mesh.CreateBooleanDifference(new[] { mesh }, new[] { cylinderMesh });
                    // An empty or null boolean result counts as a failure, and the original mesh
                    // is not passed through.
                    if (boolean == null || boolean.Length == 0) { failed++; continue; }
                    result.AddRange(boolean);
                    continue;
                }

                // SubD is tested first. Any other type with a Brep form goes through
                // TryConvertBrep, and everything else counts as a failure.
                var brep = (geometry as SubD) != null
                    ? ((SubD)geometry).ToBrep(SubDToBrepOptions.Default)
                    : (geometry.HasBrepForm ? Brep.TryConvertBrep(geometry) : null);
                if (brep == null) { failed++; continue; }

                // When the difference yields several pieces, all of them are added to the output.
                var cut = Brep.CreateBooleanDifference(brep, cylinderBrep, tolerance);
                if (cut == null || cut.Length == 0) { failed++; continue; }
                result.AddRange(cut);
            }

            if (failed > 0) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{failed} object(s) could not be cut.");

            DA.SetDataList(0, result);
            // The cylinder output is the translated Brep, matching what was subtracted.
            DA.SetData(1, cylinderBrep);

            // The format drops trailing zeros: 16.92 shows as "Ø 16.92", and 17.0 shows as "Ø 17".
            Message = $"Ø {diameter:0.##}";
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_CUT_RING_SIZE;
        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B16");
    }
}

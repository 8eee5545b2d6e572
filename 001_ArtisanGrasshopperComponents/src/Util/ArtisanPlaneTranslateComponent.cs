/*
 * Moves a plane's origin by distances measured along that plane's own X, Y and Z axes, and keeps
 * its orientation unchanged.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Util
{
    public class ArtisanPlaneTranslateComponent : GH_Component
    {
        public ArtisanPlaneTranslateComponent()
            : base("Plane Translate", "PlnTrans", "Translates a plane along its local axes", "Artisan", "Utils") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Base plane to move", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("X", "X", "Translation along the plane's X axis", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Y", "Y", "Translation along the plane's Y axis", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Z", "Z", "Translation along the plane's Z axis", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Translated plane", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var plane = Plane.WorldXY;
            var translationX = 0.0;
            var translationY = 0.0;
            var translationZ = 0.0;

            // Each pin has a default, so these reads fail only when a wired source delivers
            // nothing. A failed read returns before any output is set.
            if (!DA.GetData(0, ref plane)) return;
            if (!DA.GetData(1, ref translationX)) return;
            if (!DA.GetData(2, ref translationY)) return;
            if (!DA.GetData(3, ref translationZ)) return;

            // The offsets are combined in the plane's own frame. For a plane whose X axis is world
            // Y, X = 2 with Y = Z = 0 gives a world translation of (0, 2, 0). Rhino keeps plane
            // axes at unit length, so X, Y and Z are distances in model units.
            var translation = plane.XAxis * translationX +
                              plane.YAxis * translationY +
                              plane.ZAxis * translationZ;

            var translatedPlane = new Plane(plane);
            // Only the origin moves, and the copy keeps the input's axes, so the result stays
            // parallel to the input plane.
            translatedPlane.Origin += translation;

            DA.SetData(0, translatedPlane);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.UTIL_PLA;
        public override Guid ComponentGuid => new Guid("b7f4f2a9-5678-4a5e-9d31-77a8d9cde111");
    }
}

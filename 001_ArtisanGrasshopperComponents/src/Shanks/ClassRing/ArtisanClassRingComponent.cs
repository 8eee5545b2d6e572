/*
 * Builds a class ring from an optional JSON record and three optional parameter dictionaries,
 * computes its geometry, and outputs it together with a backend record of the final model.
 * SolveInstance first reads every input. It then deserializes the JSON, or else starts a new
 * ClassRing from the finger size, and writes over it only the keys found in the Top Side, Shank
 * and Gem dictionaries. The finished model goes to a ClassRingObject in the world ZX plane, whose
 * Compute fills the Brep, the outline curves and a message. The stone and cabochon the object
 * holds afterwards are output only when present, and the JSON output is built from the same model
 * after all overlays.
 */
namespace ArtisanGrasshopper.Components.Shanks.ClassRing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Types;
    using Grasshopper.Kernel.Data;
    using Grasshopper.Kernel.Parameters;
    using Newtonsoft.Json;
    using Rhino;
    using Rhino.Geometry;

    using ArtisanGrasshopper.Objects;
    using ArtisanGrasshopper.Components.Readers.Primary;

    using ShapesKernel.Models;
    using ShapesKernel.Objects;
    using ShapesKernel.Serializers.Backend;


    /// <summary>
    /// The Top Side, Shank and Gem inputs are read as string-keyed dictionaries, with keys looked
    /// up by exact name, such as those the Class Ring parameter components produce.
    /// </summary>
    public class ArtisanClassRingComponent : GH_Component
    {
        /// <summary>
        /// Input indices must follow the order in which RegisterInputParams adds the inputs,
        /// because DA.GetData and Params.Input look inputs up by position.
        /// </summary>
        private const int InDiameter = 0;
        private const int InTopSide = 1;
        private const int InShank = 2;
        private const int InGem = 3;
        private const int InComputationMode = 4;
        private const int InJson = 5;

        /// <summary>
        /// Output indices follow the order of RegisterOutputParams in the same way.
        /// </summary>
        private const int OutBrep = 0;
        private const int OutCurves = 1;
        private const int OutGem = 2;
        private const int OutGemMesh = 3;
        private const int OutCabochon = 4;
        private const int OutJson = 5;

        public ArtisanClassRingComponent()
            : base("Class Ring", "ClassRing", "Creates a class ring (signet-style shank with a stone seat) with optional parameters", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter", GH_ParamAccess.item);
            pManager.AddGenericParameter("Top Side", "Top Side", "Top side parameters (a Class Ring - Top Side Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Shank", "Shank", "Shank parameters (a Class Ring - Shank Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gem", "Gem", "Gem parameters (a Class Ring - Gem Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of a Class Ring", GH_ParamAccess.item);

            // All six inputs are optional, so the component still solves with nothing wired; the
            // loop bound must grow if inputs are added.
            for (int i = 0; i <= 5; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "Brep", "Ring Brep geometry", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Curves", "Head outline curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gem", "Gem", "Faceted stone sitting on the head seat (when Stone Type is GEMSTONE)", GH_ParamAccess.item);
            pManager.AddMeshParameter("Gem Mesh", "Gem Mesh", "Mesh of the faceted stone", GH_ParamAccess.item);
            pManager.AddBrepParameter("Cabochon", "Cabochon", "Cabochon stone Brep (when Stone Type is CABOCHON)", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The class ring record as built: every value of the ring, with backend keys. A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reading a saved component is handed to ReaderIO, with base.Read passed in as the default
        /// reader.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve stops here and every output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            FingerSize fingerSize = new FingerSize();
            fingerSize.RegionId = "CUSTOM";

            double diameter = 17.35;
            bool hasDiameter = false;

            Dictionary<string, object> topSideDict = null;
            Dictionary<string, object> shankDict = null;
            Dictionary<string, object> gemDict = null;
            string jsonInput = null;
            GH_ObjectWrapper wrapper = null;

            // SourceCount > 0 makes only a wired diameter count, not one that GetData returns from
            // inside the component. The finger size then gets the diameter, the circumference
            // Length = diameter × π (17.35 gives about 54.51), and the diameter as text for Size.
            // Otherwise it keeps its constructor values.
            if (DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0)
            {
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
                hasDiameter = true;
            }

            if (DA.GetData(InTopSide, ref wrapper))
            {
                // A wrapper whose Value is not a string-keyed dictionary gives null here, and the
                // top side overlay is then skipped.
                topSideDict = wrapper.Value as Dictionary<string, object>;
            }

            wrapper = null;
            if (DA.GetData(InShank, ref wrapper))
            {
                shankDict = wrapper.Value as Dictionary<string, object>;
            }

            wrapper = null;
            if (DA.GetData(InGem, ref wrapper))
            {
                gemDict = wrapper.Value as Dictionary<string, object>;
            }

            DA.GetData(InJson, ref jsonInput);

            string modeStr = "RENDER";
            DA.GetData(InComputationMode, ref modeStr);
            // Mode text is trimmed and matched without regard to case, so " manufacturing " parses
            // as MANUFACTURING; null or unknown text falls back to RENDER.
            if (!Enum.TryParse(modeStr?.Trim(), true, out ComputationMode computationMode)) computationMode = ComputationMode.RENDER;

            ClassRing model = null;

            // Empty or whitespace-only JSON counts as absent and leaves model null.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    model = JsonConvert.DeserializeObject<ClassRing>(jsonInput);
                }
                catch (Exception ex)
                {
                    // A parse failure is reported as an error and ends the solve before any output
                    // is set.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Without usable JSON the ring starts from defaults around the finger size. With JSON,
            // the record keeps its own finger size unless a diameter was wired or the record had
            // none, so a wired diameter always wins over the JSON.
            if (model == null) model = new ClassRing(fingerSize);
            else if (hasDiameter || model.FingerSize == null) model.FingerSize = fingerSize;

            if (topSideDict != null)
            {
                if (topSideDict.ContainsKey("topHeight")) model.TopSide.TopHeight = Convert.ToDouble(topSideDict["topHeight"]);
                if (topSideDict.ContainsKey("topWidth")) model.TopSide.TopWidth = Convert.ToDouble(topSideDict["topWidth"]);
                if (topSideDict.ContainsKey("standHeight")) model.TopSide.StandHeight = Convert.ToDouble(topSideDict["standHeight"]);
                if (topSideDict.ContainsKey("depth")) model.TopSide.Depth = Convert.ToDouble(topSideDict["depth"]);
                if (topSideDict.ContainsKey("offset")) model.TopSide.Offset = Convert.ToDouble(topSideDict["offset"]);
            }

            if (shankDict != null)
            {
                if (shankDict.ContainsKey("topSurfaceHeight")) model.Shank.TopSurfaceHeight = Convert.ToDouble(shankDict["topSurfaceHeight"]);
                if (shankDict.ContainsKey("angle")) model.Shank.Angle = Convert.ToDouble(shankDict["angle"]);
                if (shankDict.ContainsKey("bottomHeight")) model.Shank.BottomHeight = Convert.ToDouble(shankDict["bottomHeight"]);
                if (shankDict.ContainsKey("bottomWidth")) model.Shank.BottomWidth = Convert.ToDouble(shankDict["bottomWidth"]);
                if (shankDict.ContainsKey("sideWidth")) model.Shank.SideWidth = Convert.ToDouble(shankDict["sideWidth"]);
            }

            if (gemDict != null)
            {
                // Text values are stored exactly as received; when they come from the Gem Params
                // component they are already trimmed and upper-cased.
                if (gemDict.ContainsKey("gemShape")) model.Gem.GemShape = Convert.ToString(gemDict["gemShape"]);
                if (gemDict.ContainsKey("stoneType")) model.Gem.StoneType = Convert.ToString(gemDict["stoneType"]);
                if (gemDict.ContainsKey("cabochonHeight")) model.Gem.CabochonHeight = Convert.ToDouble(gemDict["cabochonHeight"]);
                if (gemDict.ContainsKey("moveZ")) model.Gem.MoveZ = Convert.ToDouble(gemDict["moveZ"]);
            }

            ClassRingObject classRingObj = new ClassRingObject(model, Plane.WorldZX);
            Brep ringBrep = null;
            Curve[] outlines = null;
            string message = null;
            try
            {
                // Compute fills the Brep, the outlines and the message through ref. A non-empty
                // message is only a warning, while an exception is an error that ends the solve
                // with no outputs set.
                classRingObj.Compute(ref ringBrep, ref outlines, ref message);
                if (!string.IsNullOrEmpty(message)) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Compute failed: {ex.Message}");
                return;
            }

            DA.SetData(OutBrep, ringBrep);
            DA.SetDataList(OutCurves, outlines);

            // Stone is read after Compute; when it is null, the Gem and Gem Mesh outputs stay
            // empty.
            if (classRingObj.Stone != null)
            {
                DA.SetData(OutGem, new GH_GemObject(classRingObj.Stone));
                try
                {
                    // A failing mesh build costs only the Gem Mesh output, because the Gem output
                    // above is already set.
                    var stoneMesh = classRingObj.Stone.GetMesh();
                    if (stoneMesh != null) DA.SetData(OutGemMesh, stoneMesh);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}");
                }
            }

            // CabochonBrep is read after Compute as well; null leaves the Cabochon output empty.
            if (classRingObj.CabochonBrep != null)
            {
                DA.SetData(OutCabochon, classRingObj.CabochonBrep);
            }

            // Serializing after the overlays makes the JSON output carry the merged values,
            // including a wired diameter.
            var backendDict = ClassRingBackendSerializer.ToDictionary(model);
            DA.SetData(OutJson, new GH_ParamsDictionary(backendDict));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.SHANK_CLASSRING;

        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7E4B1F2A-9C63-4D8B-A1F0-5B2E8C4D9A37");
    }
}

/*
 * Builds one wedding band inside Grasshopper from four optional inputs: a finger diameter, a
 * profile dictionary, a gems dictionary and a JSON text. The band is first deserialized from JSON
 * or, failing that, created from the default ring profile asset in 18kt yellow metal. The
 * dictionary values are then written over the band's profile and gem settings. WeddingBandObject
 * computes the geometry, and the results are sent out as breps, wrapped gems, gem meshes, three
 * magnet points and a dictionary of the final band.
 */
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.Wedding
{
    public class WeddingBandComponent : GH_Component
    {
        public WeddingBandComponent()
            : base("Wedding Band", "Wedding Band",
                   "Creates a single wedding band with optional parameters",
                   "Shanks", "Wedding")
        {
        }

        /// <summary>
        /// SolveInstance reads the inputs by index 0 to 3, so their order here is part of the
        /// contract. Every input is optional, so an unwired component still yields a default band.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddGenericParameter("Profile", "Profile", "Profile parameters", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddGenericParameter("Gems", "Gems", "Gems parameters", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddTextParameter("JSON", "JSON", "JSON representation of WeddingBand", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        /// <summary>
        /// SolveInstance writes these outputs by index 0 to 6. The two bounding-box magnets at
        /// indices 3 and 4 stay unset when no brep was produced.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("BReps", "BReps", "Ring Brep geometry", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Gems Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Top", "Magnet Top", "Top center of the bounding box", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet Bottom", "Magnet Bot.", "Bottom center of the bounding box", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top", "Bottom center of the Bridge", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "Dictionary with key/value pairs", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Returns before any output is set, so a failed license check leaves every output
            // empty.
            if (!ArtisanLicense.Require(this)) return;

              var asset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
              // A diameter of 20 is used whenever no diameter is wired. The finger size then keeps
              // only its region id, because the block below is skipped.
              var defaultFingerSize = new FingerSize { RegionId = "CUSTOM" };
              double diameter = 20;
              Dictionary<string, object> profileDict = null;
              Dictionary<string, object> gemsDict = null;
              string json = null;

              // The diameter counts as given only when it is read and the input has at least one
              // wired source. For example, 17 gives a Length of 17π ≈ 53.41 and a Size of "17".
              var hasDiameter = DA.GetData(0, ref diameter) && Params.Input[0].SourceCount > 0;
              if (hasDiameter)
              {
                  defaultFingerSize.Diameter = diameter;
                  defaultFingerSize.Length = diameter * Math.PI;
                  defaultFingerSize.Size = diameter.ToString();
              }

              Grasshopper.Kernel.Types.GH_ObjectWrapper wrapper = null;
              // If the wrapped value is not a dictionary, the `as` cast gives null and that
              // overlay is skipped. The same wrapper variable serves both inputs.
              if (DA.GetData(1, ref wrapper)) profileDict = wrapper.Value as Dictionary<string, object>;
              if (DA.GetData(2, ref wrapper)) gemsDict = wrapper.Value as Dictionary<string, object>;
              DA.GetData(3, ref json);

              WeddingBand band = null;

              // JSON takes precedence over the default band. A parse failure reports an error and
              // ends the solve with no outputs.
              if (!string.IsNullOrWhiteSpace(json))
              {
                  try { band = Newtonsoft.Json.JsonConvert.DeserializeObject<WeddingBand>(json); }
                  catch (Exception ex)
                  {
                      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                      return;
                  }
              }

              // A JSON text that deserializes to null falls back to the default band, just as an
              // absent JSON text does.
              if (band == null)
              {
                  band = new WeddingBand(asset, Metal.YELLOW_18KT, defaultFingerSize);
              }
              else if (hasDiameter || band.Ring.FingerSize == null)
              {
                  // A band read from JSON takes its finger size from the diameter input when one
                  // is wired; otherwise it keeps the finger size stored in the JSON.
                  band.Ring.FingerSize = defaultFingerSize;
              }

              // Runs after the band is chosen, so dictionary keys override values from JSON and
              // from the default alike. Missing keys keep the existing values.
              ApplyProfileDict(profileDict, band.Ring.Profile);
              ApplyGemsDict(gemsDict, band.Ring.Gems);

              var wedding = new WeddingBandObject(band, Plane.WorldXY);
              Brep mainRing = null;
              Curve[] curves = null;
              Brep[] gems = null;
              GemObject[] gemObjects = null;
              // Fills the four ref arrays. Any of them may still be null afterwards, which the
              // code below checks for.
              bool success = wedding.Compute(ComputationMode.SAVER, ref mainRing, ref curves, ref gems, ref gemObjects);

              if (!success)
              {
                  AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute wedding band geometry.");
                  return;
              }

              // The ring comes first, followed by the gem breps. The same list feeds the bounding
              // box below.
              var brepOutputs = new List<Brep>();
              if (mainRing != null) brepOutputs.Add(mainRing);
              if (gems != null) brepOutputs.AddRange(gems);

              var meshOutputs = GetGemMeshes(gemObjects);

              DA.SetDataList(0, brepOutputs);
              DA.SetDataList(1, WrapGems(gemObjects));
              DA.SetDataList(2, meshOutputs);

              // Union starts from the empty box. If no brep is present the box stays invalid and
              // outputs 3 and 4 are not set.
              var bboxAll = BoundingBox.Empty;
              foreach (var brep in brepOutputs)
                  if (brep != null) bboxAll.Union(brep.GetBoundingBox(true));

              if (bboxAll.IsValid)
              {
                  // For example, a box from (-12,-3,-12) to (12,3,13) gives a top of (0,0,13) and
                  // a bottom of (0,0,-12).
                  Point3d center = bboxAll.Center;
                  Point3d top = new Point3d(center.X, center.Y, bboxAll.Max.Z);
                  Point3d bottom = new Point3d(center.X, center.Y, bboxAll.Min.Z);

                  DA.SetData(3, top);
                  DA.SetData(4, bottom);
              }

              // Uses the local diameter rather than the band's stored finger size, so 17 gives
              // (0,0,8.5). With nothing read into it, the value is 20 even for a band loaded from
              // JSON.
              var fingerTop = new Point3d(0, 0, diameter / 2);
              DA.SetData(5, fingerTop);

              // Serializes the band after the dictionary overlays, so the output reflects the
              // values actually used for the geometry.
              var outputDict = WeddingBandSerializer.ToDictionary(band);
              DA.SetData(6, new Grasshopper.Kernel.Types.GH_ObjectWrapper(outputDict));
        }

        private void ApplyProfileDict(Dictionary<string, object> dict, WeddingProfile profile)
        {
            if (dict == null || profile == null) return;
            if (dict.ContainsKey("width")) profile.Width = Convert.ToDouble(dict["width"]);
            if (dict.ContainsKey("height")) profile.Height = Convert.ToDouble(dict["height"]);
            if (dict.ContainsKey("asset")) profile.Profile = dict["asset"] as Asset;
        }

        /// <summary>
        /// Enum keys are parsed by name ignoring case, and Enum.Parse also accepts numeric strings.
        /// An unknown name throws ArgumentException, which is not caught here. Each key is applied
        /// independently of the others.
        /// </summary>
        private void ApplyGemsDict(Dictionary<string, object> dict, WeddingGems gems)
        {
            if (dict == null || gems == null) return;
            if (dict.ContainsKey("enable")) gems.Enable = Convert.ToBoolean(dict["enable"]);
            if (dict.ContainsKey("distribution")) gems.Distribution = (WeddingRingGemsDistribution)Enum.Parse(typeof(WeddingRingGemsDistribution), Convert.ToString(dict["distribution"]), true);
            if (dict.ContainsKey("customDistance")) gems.CustomDistance = (WeddingRingGemsCustomDistance)Enum.Parse(typeof(WeddingRingGemsCustomDistance), Convert.ToString(dict["customDistance"]), true);
            if (dict.ContainsKey("shape")) gems.Shape = (WeddingRingGemsShape)Enum.Parse(typeof(WeddingRingGemsShape), Convert.ToString(dict["shape"]), true);
            if (dict.ContainsKey("numberOfGems")) gems.NumberOfGems = Convert.ToInt32(dict["numberOfGems"]);
            if (dict.ContainsKey("gemSize")) gems.GemSize = Convert.ToDouble(dict["gemSize"]);
            if (dict.ContainsKey("minDistance")) gems.MinDistance = Convert.ToDouble(dict["minDistance"]);
            if (dict.ContainsKey("vertical")) gems.Vertical = Convert.ToDouble(dict["vertical"]);
            if (dict.ContainsKey("innerWidth")) gems.InnerWidth = Convert.ToDouble(dict["innerWidth"]);
            if (dict.ContainsKey("innerHeight")) gems.InnerHeight = Convert.ToDouble(dict["innerHeight"]);
            if (dict.ContainsKey("gemInside")) gems.GemInside = Convert.ToDouble(dict["gemInside"]);
            if (dict.ContainsKey("prongHeight")) gems.ProngHeight = Convert.ToDouble(dict["prongHeight"]);
            if (dict.ContainsKey("extensionManufacturing")) gems.ExtensionManufacturing = Convert.ToDouble(dict["extensionManufacturing"]);
            if (dict.ContainsKey("prongMoveInZ")) gems.ProngMoveInZ = Convert.ToDouble(dict["prongMoveInZ"]);
            if (dict.ContainsKey("prongDiameter")) gems.ProngDiameter = Convert.ToDouble(dict["prongDiameter"]);
            if (dict.ContainsKey("prongAutomaticDiameter")) gems.ProngAutomaticDiameter = Convert.ToBoolean(dict["prongAutomaticDiameter"]);
            if (dict.ContainsKey("prongType")) gems.ProngType = (ProngTypeEnum)Enum.Parse(typeof(ProngTypeEnum), Convert.ToString(dict["prongType"]), true);
        }
        
        /// <summary>
        /// Null entries are skipped, so the output list can be shorter than the input array.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var wrapped = new List<GH_GemObject>();
            if (gemObjects == null) return wrapped;
            foreach (var gem in gemObjects)
            {
                if (gem != null)
                    wrapped.Add(new GH_GemObject(gem));
            }
            return wrapped;
        }
    
        /// <summary>
        /// Each gem is meshed inside its own try block, so one failure adds a warning and the
        /// remaining gems are still meshed. A null entry also ends up as a warning through the
        /// caught exception.
        /// </summary>
        private List<Mesh> GetGemMeshes(GemObject[] gemObjects)
        {
            var meshes = new List<Mesh>();
            if (gemObjects == null) return meshes;
    
            foreach (var gemObj in gemObjects)
            {
                try
                {
                    var mesh = gemObj.GetMesh();
                    if (mesh != null) meshes.Add(mesh);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + ex.Message);
                }
            }
    
            return meshes;
        }
    
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_WEDDING;
        /// <summary>
        /// Grasshopper uses this GUID to identify the component in saved definitions, so changing
        /// it detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("42CC35DE-7196-4BFB-961A-094327407CB6");
    }
}

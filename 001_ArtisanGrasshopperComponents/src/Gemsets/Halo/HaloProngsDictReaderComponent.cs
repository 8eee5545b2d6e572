/*
 * Unpacks a halo prongs dictionary into separate Grasshopper outputs and also repackages it for
 * the Params component. SolveInstance turns the incoming Dictionary<string, object> into a
 * JObject. For each "halo_prongs_*" key it finds, it converts the value to int, double, string or
 * bool and copies it to the output at the matching index. BuildConnector walks the same keys and
 * renames them to the camelCase keys the Params component uses, so the Connector output can be
 * wired straight into it. Missing keys leave their outputs empty rather than failing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
	public class HaloProngsDictReaderComponent : GH_Component
	{
		/// <summary>
		/// Registers in the Gemsets subcategory of the Readers category; the short name is what
		/// appears on the canvas.
		/// </summary>
		public HaloProngsDictReaderComponent()
		  : base("Halo Prongs Reader", "HaloProngsReader",
			"Reads a Halo prongs dictionary and outputs its standard values.",
			"Readers", "Gemsets")
		{
		}

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			// The input is generic with item access, so any type can be wired in. SolveInstance
			// inspects the value itself, and anything that is not a dictionary gives a warning
			// instead of a conversion error.
			pManager.AddGenericParameter("Halo Dictionary", "HaloDict", "Dictionary with halo parameters.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			// SolveInstance writes outputs by index, so this order is a contract with it. Indices
			// 0-19 are the single values, 20 is Connector and 21-24 come after it, so inserting a
			// parameter shifts every later SetData index.
			pManager.AddIntegerParameter("Number of Prongs", "Number of Prongs", "Number of prongs.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Diameter", "Diameter", "Diameter of prongs.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height of prongs over girdle.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Bump", "Cap Bump", "Bump amount applied to the prong cap.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside distance.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Rotation", "Rotation", "Rotation of prongs.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Extension for Manufacturing", "Extension for Manufacturing", "Extra extension for manufacturing.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Move in Z", "Move in Z", "Move prongs in Z.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Internal Diameter", "Internal Diameter", "Internal diameter.", GH_ParamAccess.item);
			pManager.AddNumberParameter("External Diameter", "External Diameter", "External diameter.", GH_ParamAccess.item);
			pManager.AddTextParameter("Mode", "Mode", "Prong mode.", GH_ParamAccess.item);
			pManager.AddTextParameter("Cap Mode", "Cap Mode", "Cap mode.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Inside", "Cap Claw Inside", "Cap claw inside.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Height", "Cap Claw Tip Height", "Cap claw tip height.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Width", "Cap Claw Tip Width", "Cap claw tip width.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Distance", "Cap Claw Tip Distance", "Cap claw tip distance.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tension", "Cap Claw Tension", "Cap claw tension.", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Extend To Bridge", "Extend To Bridge", "Whether prongs extend to bridge.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Height To Bridge", "Height To Bridge", "Height to bridge.", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Bridge Straight", "Bridge Straight", "Whether the bridge is straight.", GH_ParamAccess.item);
			// Connector sits at index 20, between the bridge values and Prong Type. SolveInstance
			// sets it on every solve that passes the license check, even when all other outputs
			// stay empty.
			pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
			pManager.AddTextParameter("Prong Type", "Prong Type", "Prongs per position: SINGLE, DOUBLE or TRIPLE.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Overlap", "Overlap", "How much the prongs of a pair, and the Triple's middle, cross; 0 = they touch.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Claw Height", "Claw Height", "Claw tip moved up or down, mm.", GH_ParamAccess.item);
			// Filled from the "halo_prongs_cap_claw_on_curve" key, read as an int.
			pManager.AddIntegerParameter("Claw Smoothness", "Claw Smoothness", "Where the claw's hook starts, % of the prong below the girdle.", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// When the license check fails, the method returns before touching any output, so
			// downstream components get no data.
			if (!ArtisanLicense.Require(this)) return;
			// Starts empty so that a missing or wrong-typed input falls through the key lookups
			// below. Every value output then stays unset and Connector is an empty dictionary.
			JObject obj = new JObject();
			GH_ObjectWrapper wrapper = null;

			if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
			{
				// Only a Dictionary<string, object> is accepted. JObject.FromObject lets the
				// values be read back with type conversion, so an int 6 stored under the diameter
				// key is still read as the double 6.0.
				if (wrapper.Value is Dictionary<string, object> dict) obj = JObject.FromObject(dict);
				else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
			}
			else
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No halo dictionary provided.");
			}

			// Each key is checked first because the JObject indexer returns null for an absent
			// key. Example: a dictionary holding only halo_prongs_number_of_prongs = 4 and
			// halo_prongs_diameter = 1.1 sets outputs 0 and 1 and leaves the rest empty. A value
			// that cannot be converted to the requested type makes Value<T> throw.
			if (obj["halo_prongs_number_of_prongs"] != null) DA.SetData(0, obj.Value<int>("halo_prongs_number_of_prongs"));
			if (obj["halo_prongs_diameter"] != null) DA.SetData(1, obj.Value<double>("halo_prongs_diameter"));
			if (obj["halo_prongs_height_over_girdle"] != null) DA.SetData(2, obj.Value<double>("halo_prongs_height_over_girdle"));
			if (obj["halo_prongs_cap_bump"] != null) DA.SetData(3, obj.Value<double>("halo_prongs_cap_bump"));
			if (obj["halo_prongs_gem_inside"] != null) DA.SetData(4, obj.Value<double>("halo_prongs_gem_inside"));
			if (obj["halo_prongs_rotation"] != null) DA.SetData(5, obj.Value<double>("halo_prongs_rotation"));
			if (obj["halo_prongs_extension_for_manufacturing"] != null) DA.SetData(6, obj.Value<double>("halo_prongs_extension_for_manufacturing"));
			if (obj["halo_prongs_move_in_z"] != null) DA.SetData(7, obj.Value<double>("halo_prongs_move_in_z"));
			if (obj["halo_prongs_internal_diameter"] != null) DA.SetData(8, obj.Value<double>("halo_prongs_internal_diameter"));
			if (obj["halo_prongs_external_diameter"] != null) DA.SetData(9, obj.Value<double>("halo_prongs_external_diameter"));
			if (obj["halo_prongs_mode"] != null) DA.SetData(10, obj.Value<string>("halo_prongs_mode"));
			if (obj["halo_prongs_cap_mode"] != null) DA.SetData(11, obj.Value<string>("halo_prongs_cap_mode"));
			if (obj["halo_prongs_cap_claw_inside"] != null) DA.SetData(12, obj.Value<double>("halo_prongs_cap_claw_inside"));
			if (obj["halo_prongs_cap_claw_tip_height"] != null) DA.SetData(13, obj.Value<double>("halo_prongs_cap_claw_tip_height"));
			if (obj["halo_prongs_cap_claw_tip_width"] != null) DA.SetData(14, obj.Value<double>("halo_prongs_cap_claw_tip_width"));
			if (obj["halo_prongs_cap_claw_tip_distance"] != null) DA.SetData(15, obj.Value<double>("halo_prongs_cap_claw_tip_distance"));
			if (obj["halo_prongs_cap_claw_tension"] != null) DA.SetData(16, obj.Value<double>("halo_prongs_cap_claw_tension"));
			if (obj["halo_prongs_extend_to_bridge"] != null) DA.SetData(17, obj.Value<bool>("halo_prongs_extend_to_bridge"));
			if (obj["halo_prongs_height_to_bridge"] != null) DA.SetData(18, obj.Value<double>("halo_prongs_height_to_bridge"));
			if (obj["halo_prongs_straight_bridge"] != null) DA.SetData(19, obj.Value<bool>("halo_prongs_straight_bridge"));
			// Index 21, not 20: the Connector output occupies index 20, so the values registered
			// after it are written from 21 on.
			if (obj["halo_prongs_type"] != null) DA.SetData(21, obj.Value<string>("halo_prongs_type"));
			if (obj["halo_prongs_overlap"] != null) DA.SetData(22, obj.Value<double>("halo_prongs_overlap"));
			if (obj["halo_prongs_cap_claw_height"] != null) DA.SetData(23, obj.Value<double>("halo_prongs_cap_claw_height"));
			// Claw Smoothness is stored as an integer percentage under this key.
			if (obj["halo_prongs_cap_claw_on_curve"] != null) DA.SetData(24, obj.Value<int>("halo_prongs_cap_claw_on_curve"));
			// Set last, from the same JObject and the same key checks, so Connector carries
			// exactly the keys that produced value outputs above.
			DA.SetData(20, BuildConnector(obj, this));
		}

		/// <summary>
		/// Loading from a saved file is delegated to ReaderIO.Read, with base.Read passed in as a
		/// callback.
		/// </summary>
		public override bool Read(GH_IO.Serialization.GH_IReader reader) { return ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read); }

		/// <summary>The halo prongs dictionary in the dictionary form the Params component accepts (key = the Params component's name, value = converted)</summary>
		internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
		{
			// Keys are added only when present in obj, so an empty obj gives an empty dictionary.
			// Example: halo_prongs_type = "DOUBLE" becomes prongType = "DOUBLE". Each value is
			// converted to the same type SolveInstance outputs for it.
			var dict = new Dictionary<string, object>();
			if (obj["halo_prongs_number_of_prongs"] != null) dict["numberOfProngs"] = obj.Value<int>("halo_prongs_number_of_prongs");
			if (obj["halo_prongs_diameter"] != null) dict["diameter"] = obj.Value<double>("halo_prongs_diameter");
			if (obj["halo_prongs_height_over_girdle"] != null) dict["heightOverGirdle"] = obj.Value<double>("halo_prongs_height_over_girdle");
			if (obj["halo_prongs_cap_bump"] != null) dict["capBump"] = obj.Value<double>("halo_prongs_cap_bump");
			if (obj["halo_prongs_gem_inside"] != null) dict["gemInside"] = obj.Value<double>("halo_prongs_gem_inside");
			if (obj["halo_prongs_rotation"] != null) dict["rotation"] = obj.Value<double>("halo_prongs_rotation");
			if (obj["halo_prongs_extension_for_manufacturing"] != null) dict["extensionForManufacturing"] = obj.Value<double>("halo_prongs_extension_for_manufacturing");
			if (obj["halo_prongs_move_in_z"] != null) dict["moveInZ"] = obj.Value<double>("halo_prongs_move_in_z");
			if (obj["halo_prongs_internal_diameter"] != null) dict["internalDiameter"] = obj.Value<double>("halo_prongs_internal_diameter");
			if (obj["halo_prongs_external_diameter"] != null) dict["externalDiameter"] = obj.Value<double>("halo_prongs_external_diameter");
			if (obj["halo_prongs_mode"] != null) dict["mode"] = obj.Value<string>("halo_prongs_mode");
			if (obj["halo_prongs_cap_mode"] != null) dict["capMode"] = obj.Value<string>("halo_prongs_cap_mode");
			if (obj["halo_prongs_cap_claw_inside"] != null) dict["capClawInside"] = obj.Value<double>("halo_prongs_cap_claw_inside");
			if (obj["halo_prongs_cap_claw_tip_height"] != null) dict["capClawTipHeight"] = obj.Value<double>("halo_prongs_cap_claw_tip_height");
			if (obj["halo_prongs_cap_claw_tip_width"] != null) dict["capClawTipWidth"] = obj.Value<double>("halo_prongs_cap_claw_tip_width");
			if (obj["halo_prongs_cap_claw_tip_distance"] != null) dict["capClawTipDistance"] = obj.Value<double>("halo_prongs_cap_claw_tip_distance");
			if (obj["halo_prongs_cap_claw_tension"] != null) dict["capClawTension"] = obj.Value<double>("halo_prongs_cap_claw_tension");
			if (obj["halo_prongs_extend_to_bridge"] != null) dict["extendToBridge"] = obj.Value<bool>("halo_prongs_extend_to_bridge");
			if (obj["halo_prongs_height_to_bridge"] != null) dict["heightToBridge"] = obj.Value<double>("halo_prongs_height_to_bridge");
			if (obj["halo_prongs_straight_bridge"] != null) dict["straightBridge"] = obj.Value<bool>("halo_prongs_straight_bridge");
			if (obj["halo_prongs_type"] != null) dict["prongType"] = obj.Value<string>("halo_prongs_type");
			if (obj["halo_prongs_overlap"] != null) dict["overlap"] = obj.Value<double>("halo_prongs_overlap");
			if (obj["halo_prongs_cap_claw_height"] != null) dict["clawHeight"] = obj.Value<double>("halo_prongs_cap_claw_height");
			// The names differ here: the source key is halo_prongs_cap_claw_on_curve, and the
			// target clawOnCurve is the key the Params component fills from its Claw Smoothness
			// input.
			if (obj["halo_prongs_cap_claw_on_curve"] != null) dict["clawOnCurve"] = obj.Value<int>("halo_prongs_cap_claw_on_curve");
			return dict;
		}

		/// <summary>
		/// Hidden keeps the component off the toolbar; definitions that already contain it still
		/// load through ComponentGuid.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;
		protected override System.Drawing.Bitmap Icon => Properties.Resources.HALO_PRONGS;
		/// <summary>
		/// Saved definitions find this component by this GUID, so changing it stops existing files
		/// from loading it.
		/// </summary>
		public override Guid ComponentGuid => new Guid("0c6f789b-71aa-4b25-9807-9c3a28df5e66");
	}
}

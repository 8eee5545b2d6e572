/*
 * Collects halo prong settings from optional inputs into one dictionary and outputs it wrapped in
 * a GH_ParamsDictionary. SolveInstance calls a typed helper for each input, and each helper writes
 * its camelCase key only when that input is wired and yields a value. Unwired settings are
 * therefore absent rather than defaulted. Prong Type is normalised and checked against SINGLE,
 * DOUBLE and TRIPLE, and two conflicting mode combinations raise warnings. For the keys both
 * components share, the names match those in the halo prongs reader's Connector output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
	public class HaloProngsParametersComponent : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the HaloProngsParametersComponent class.
		/// </summary>
		public HaloProngsParametersComponent()
		  : base("Halo - Prongs Parameters", "Halo Prongs",
			"Define the prong parameters for a halo",
			"Diamonds", "Gemsets")
		{
		}

		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			// SolveInstance and the Get helpers read inputs by index, and index 21 is hard-coded
			// for Prong Type. Reordering these registrations therefore means changing those calls
			// as well.
			pManager.AddIntegerParameter("Number of Prongs", "Number of Prongs", "Number of prongs", GH_ParamAccess.item);
			pManager.AddNumberParameter("Diameter", "Diameter", "Diameter of prongs", GH_ParamAccess.item);
			pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height of prongs over girdle", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Bump", "Cap Bump", "Bump amount applied to the prong cap", GH_ParamAccess.item);
			pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside distance", GH_ParamAccess.item);
			pManager.AddNumberParameter("Channel Inside", "Channel Inside", "Channel inside distance", GH_ParamAccess.item);
			pManager.AddNumberParameter("Rotation", "Rotation", "Rotation of prongs", GH_ParamAccess.item);
			pManager.AddNumberParameter("Extension for Manufacturing", "Extension for Manufacturing", "Extra extension for manufacturing", GH_ParamAccess.item);
			pManager.AddNumberParameter("Move in Z", "Move in Z", "Move prongs in Z", GH_ParamAccess.item);
			pManager.AddNumberParameter("Internal Diameter", "Internal Diameter", "Internal diameter", GH_ParamAccess.item);
			pManager.AddNumberParameter("External Diameter", "External Diameter", "External diameter", GH_ParamAccess.item);
			pManager.AddTextParameter("Mode", "Mode", "Prong mode (enum)", GH_ParamAccess.item);
			pManager.AddTextParameter("Cap Mode", "Cap Mode", "Cap mode (enum)", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Inside", "Cap Claw Inside", "Claw (the Basket's): how far the tip reaches in toward the gem centre, mm", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Height", "Cap Claw Tip Height", "Legacy, not used since the Basket's claw", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Width", "Cap Claw Tip Width", "Legacy, not used since the Basket's claw", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tip Distance", "Cap Claw Tip Distance", "Legacy, not used since the Basket's claw", GH_ParamAccess.item);
			pManager.AddNumberParameter("Cap Claw Tension", "Cap Claw Tension", "Claw tip direction: degrees the hook bends down (10-60)", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Extend To Bridge", "Extend To Bridge", "Whether prongs extend to bridge", GH_ParamAccess.item);
			pManager.AddNumberParameter("Height To Bridge", "Height To Bridge", "Height to bridge", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Bridge Straight", "Bridge Straight", "Whether the bridge is straight", GH_ParamAccess.item);
			pManager.AddTextParameter("Prong Type", "Prong Type", "Prongs per position: SINGLE, DOUBLE (a pair side by side) or TRIPLE (the pair plus a thinner prong between them). The round section takes all three, the claw SINGLE or DOUBLE (the Double Claw), CUSTOM SINGLE", GH_ParamAccess.item);
			pManager.AddNumberParameter("Overlap", "Overlap", "DOUBLE / TRIPLE: how much the prongs of a pair, and the Triple's middle, cross; 0 = they touch, never a gap", GH_ParamAccess.item);
			pManager.AddNumberParameter("Claw Height", "Claw Height", "Claw tip moved up or down, mm", GH_ParamAccess.item);
			// Stored as an integer under the clawOnCurve key.
			pManager.AddIntegerParameter("Claw Smoothness", "Claw Smoothness", "Where the claw's hook starts, % of the prong below the girdle (1-30)", GH_ParamAccess.item);
			// Every input is optional, so the component solves with any subset wired. With nothing
			// wired, the output is an empty dictionary.
			for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			// Registered as a generic output because the value is a GH_ParamsDictionary, not a
			// built-in Grasshopper type.
			pManager.AddGenericParameter("Prongs Parameters", "Prongs", "Halo prongs parameters", GH_ParamAccess.item);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// A failed license check returns before any output is set.
			if (!ArtisanLicense.Require(this)) return;
			// Holds only the keys of wired inputs that yielded a value, written in the order of
			// the calls below.
			var dict = new Dictionary<string, object>();

			GetInt(0, "numberOfProngs", DA, dict);
			GetNum(1, "diameter", DA, dict);
			GetNum(2, "heightOverGirdle", DA, dict);
			GetNum(3, "capBump", DA, dict);
			GetNum(4, "gemInside", DA, dict);
			GetNum(5, "channelInside", DA, dict);
			GetNum(6, "rotation", DA, dict);
			GetNum(7, "extensionForManufacturing", DA, dict);
			GetNum(8, "moveInZ", DA, dict);
			GetNum(9, "internalDiameter", DA, dict);
			GetNum(10, "externalDiameter", DA, dict);
			GetStr(11, "mode", DA, dict);
			GetStr(12, "capMode", DA, dict);
			GetNum(13, "capClawInside", DA, dict);
			GetNum(14, "capClawTipHeight", DA, dict);
			GetNum(15, "capClawTipWidth", DA, dict);
			GetNum(16, "capClawTipDistance", DA, dict);
			GetNum(17, "capClawTension", DA, dict);
			GetBool(18, "extendToBridge", DA, dict);
			GetNum(19, "heightToBridge", DA, dict);
			GetBool(20, "straightBridge", DA, dict);

			// Prong Type is validated so that a typo is reported instead of silently skipped
			string prongTypeStr = null;
			// Three conditions must hold: a value was read, a wire is attached, and the text is
			// not blank. A wire carrying blank text is ignored like an unwired input.
			if (DA.GetData(21, ref prongTypeStr) && Params.Input[21].SourceCount > 0 && !string.IsNullOrWhiteSpace(prongTypeStr))
			{
				// Normalising first lets " double " and "Double" both pass as DOUBLE. Anything
				// else, such as "QUAD", raises an error and leaves prongType out, but the rest of
				// the dictionary is still output.
				string v = prongTypeStr.Trim().ToUpperInvariant();
				if (v == "SINGLE" || v == "DOUBLE" || v == "TRIPLE") dict["prongType"] = v;
				else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unknown prong type: " + prongTypeStr + ". Use SINGLE, DOUBLE or TRIPLE.");
			}
			// These three follow Prong Type in input order, at indices 22-24.
			GetNum(22, "overlap", DA, dict);
			GetNum(23, "clawHeight", DA, dict);
			GetInt(24, "clawOnCurve", DA, dict);

			// The option combinations that make no sense next to each other get a warning
			if (dict.TryGetValue("prongType", out var pt))
			{
				// The checks run only when a valid prong type was stored, and mode and capMode are
				// compared case-insensitively. Example: mode "custom" with DOUBLE gives the first
				// warning; mode "Default" with capMode "claw" and TRIPLE gives the second. Because
				// of the else-if, at most one of the two is raised per solve.
				var prongType = Convert.ToString(pt)?.Trim().ToUpperInvariant();
				var mode = dict.TryGetValue("mode", out var m) ? Convert.ToString(m) : null;
				var capMode = dict.TryGetValue("capMode", out var c) ? Convert.ToString(c) : null;
				if (string.Equals(mode, "Custom", StringComparison.OrdinalIgnoreCase) && prongType != "SINGLE") AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "CUSTOM prongs are single: DOUBLE and TRIPLE need the DEFAULT (round) section.");
				else if (string.Equals(capMode, "Claw", StringComparison.OrdinalIgnoreCase) && prongType == "TRIPLE") AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The claw takes SINGLE or DOUBLE (the Double Claw): TRIPLE needs the ROUND cap.");
			}

			// The dictionary is output even after an error or warning, so downstream components
			// still get every key that was accepted.
			DA.SetData(0, new GH_ParamsDictionary(dict));
		}

		/// <summary>
		/// Obscure places the component in the toolbar's dropdown rather than on the main panel.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.obscure;

		protected override System.Drawing.Bitmap Icon => Properties.Resources.HALO_PRONGS;

		/// <summary>
		/// Gets the unique ID for this component. Do not change this ID after release.
		/// </summary>
		public override Guid ComponentGuid => new Guid("23CDAE44-6E65-4F21-9D5C-9FA3B8B8C2B7");

		/// <summary>
		/// Each helper reads input i into a local and stores it under key only if GetData succeeded
		/// and the input has at least one source. A value typed directly into an unwired input
		/// therefore leaves the key absent, and a failed read leaves the dictionary unchanged.
		/// </summary>
		private void GetNum(int i, string key, IGH_DataAccess DA, Dictionary<string, object> dict) { double v = 0; if (DA.GetData(i, ref v) && Params.Input[i].SourceCount > 0) dict[key] = v; }
		private void GetInt(int i, string key, IGH_DataAccess DA, Dictionary<string, object> dict) { int v = 0; if (DA.GetData(i, ref v) && Params.Input[i].SourceCount > 0) dict[key] = v; }
		private void GetBool(int i, string key, IGH_DataAccess DA, Dictionary<string, object> dict) { bool v = false; if (DA.GetData(i, ref v) && Params.Input[i].SourceCount > 0) dict[key] = v; }
		private void GetStr(int i, string key, IGH_DataAccess DA, Dictionary<string, object> dict) { string v = null; if (DA.GetData(i, ref v) && Params.Input[i].SourceCount > 0) dict[key] = v; }

		 /// <summary>
		 /// Uses the same ReaderIO.Read delegation as the reader component, passing base.Read as
		 /// the callback.
		 /// </summary>
		 public override bool Read(GH_IO.Serialization.GH_IReader reader) { return ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read); }
	}
}

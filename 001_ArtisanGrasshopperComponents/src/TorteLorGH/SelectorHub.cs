/*
 * Gathers SelectorData objects from a user-resizable set of inputs. It numbers them, checks that
 * their UI positions form a gapless run 0..n-1, and serialises them as indented JSON under a
 * selectors key. Inputs are read in port order, and only wrappers holding SelectorData are
 * collected. The IGH_VariableParameterComponent members let users add or remove input ports while
 * keeping the ports named Selector 1, Selector 2 and so on by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Components.Selectors;

namespace TorteLorGH
{
    public class SelectorHub
        : GH_Component, IGH_VariableParameterComponent
    {
        public SelectorHub()
         : base("Selector Hub", "Selector Hub",
               "Combine multiple Selectors into one JSON output.",
               "Artisan", "Utils")
        { }

        public override Guid ComponentGuid => new Guid("f37d46ef-7983-4785-932a-3f1d5de21bc1");

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.SELECTOR_HUB;

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        // Start with one input param
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Further inputs are created through CreateParameter, and VariableParameterMaintenance
            // renames them.
            pManager.AddGenericParameter("Selector 1", "S1", "Selector object", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "Combined Selectors JSON", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanGrasshopper.ArtisanLicense.Require(this)) return;

            var allSelectors = new List<SelectorData>();

            // Collect all selectors
            for (int i = 0; i < Params.Input.Count; i++)
            {
                var wrapper = new GH_ObjectWrapper();
                // Unconnected or empty ports are skipped, so numbering counts only the selectors
                // actually collected, not port positions.
                if (!DA.GetData(i, ref wrapper)) continue;

                if (wrapper.Value is SelectorData selector)
                    allSelectors.Add(selector);
            }

            // Assign SKU indices
            for (int i = 0; i < allSelectors.Count; i++)
            {
                // sku_index and ui_index are written onto the received selector objects
                // themselves. This happens before validation, so the writes stay even when the
                // check below fails.
                allSelectors[i].sku_index = i;
                // Example: collected ui_index values -1, 0, -1 become 0, 0, 2. Sorted, that is 0,
                // 0, 2, which fails at position 1 because it finds 0.
                if (allSelectors[i].ui_index == -1)
                    allSelectors[i].ui_index = i;
            }

            // ── Validate ui_index sequence (0, 1, 2 …) ───────────────────────────
            // A sparse or duplicate sequence is reported as an error and no JSON is produced.
            var uiIndices = allSelectors.Select(s => s.ui_index).OrderBy(x => x).ToList();
            // Comparing each sorted value with its position catches both gaps and duplicates. {2,
            // 0, 1} sorts to 0, 1, 2 and passes. {0, 2} fails at position 1, where it finds 2.
            for (int i = 0; i < uiIndices.Count; i++)
            {
                if (uiIndices[i] != i)
                {
                    AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        $"ui_index sequence is invalid. Expected index {i} but found {uiIndices[i]}. " +
                        $"Ensure all ui_index values from 0 to {allSelectors.Count - 1} are present with no gaps or duplicates."
                    );
                    // Returning leaves the JSON output unset for this solve.
                    return;
                }
            }
            // ─────────────────────────────────────────────────────────────────────

            var hub = new
            {
                selectors = allSelectors
            };

            // With no selectors collected, the loops do nothing and the output is an object
            // holding an empty selectors array.
            var json = JsonSerializer.Serialize(hub, new JsonSerializerOptions
            {
                WriteIndented = true
            });

            DA.SetData(0, json);
        }

        #region IGH_VariableParameterComponent

        public bool CanInsertParameter(GH_ParameterSide side, int index)
            => side == GH_ParameterSide.Input;

        /// <summary>
        /// Removal is refused when it would leave no input at all.
        /// </summary>
        public bool CanRemoveParameter(GH_ParameterSide side, int index)
            => side == GH_ParameterSide.Input && Params.Input.Count > 1;

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            if (side != GH_ParameterSide.Input)
                return null;

            // index is the slot the new port will occupy. Inserting at index 2 gives "Selector 3".
            // Names of ports after it are fixed by VariableParameterMaintenance.
            int n = index + 1;

            var param = new Grasshopper.Kernel.Parameters.Param_GenericObject
            {
                Name = $"Selector {n}",
                NickName = $"S{n}",
                Description = "Selector object",
                Access = GH_ParamAccess.item
            };

            return param;
        }

        /// <summary>
        /// Returning true allows any removal with no cleanup of its own.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index)
            => true;

        public void VariableParameterMaintenance()
        {
            // Names are rebuilt from position after every insert or removal, so a middle removal
            // renumbers all the ports after it.
            for (int i = 0; i < Params.Input.Count; i++)
            {
                Params.Input[i].Name = $"Selector {i + 1}";
                Params.Input[i].NickName = $"S{i + 1}";
                Params.Input[i].Description = "Selector object";
            }
        }

        #endregion
    }
}

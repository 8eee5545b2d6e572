using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// Read helpers for reader components whose connector roster is dynamic:
    /// they keep saved parameter state and the connectors added beyond the
    /// saved chunks intact around the base Read.
    /// </summary>
    internal static class ReaderIO
    {
        /// <summary>Runs a component's base Read with the inputs and outputs beyond
        /// the saved <c>param_input</c>/<c>param_output</c> chunk counts detached,
        /// then registers them back after the read.</summary>
        public static bool Read(GH_Component component, GH_IO.Serialization.GH_IReader reader,
            System.Func<GH_IO.Serialization.GH_IReader, bool> baseRead)
        {
            var inputs = component.Params.Input;
            var outputs = component.Params.Output;
            var wishes = new List<IGH_Param>();
            // The number of saved inputs is the count of consecutive "param_input" chunks; a gap
            // in the indices ends the count.
            int iSaved = ChunkCount(reader, "param_input");
            // Trailing inputs beyond the saved count are removed from the end and inserted at the
            // front of the list, so that re-registering them afterwards keeps their order. For
            // example, with 5 inputs and 3 saved, inputs 3 and 4 are detached and then come back
            // as 3 and 4.
            while (inputs.Count > iSaved && inputs.Count > 0)
            {
                var p = inputs[inputs.Count - 1];
                component.Params.UnregisterInputParameter(p, false);
                wishes.Insert(0, p);
            }
            var outWishes = new List<IGH_Param>();
            int oSaved = ChunkCount(reader, "param_output");
            while (outputs.Count > oSaved && outputs.Count > 0)
            {
                var p = outputs[outputs.Count - 1];
                component.Params.UnregisterOutputParameter(p, false);
                outWishes.Insert(0, p);
            }
            // The base Read only sees as many params as there are saved chunks, which keeps the
            // chunks and params aligned by index.
            bool ok = baseRead(reader);
            foreach (var p in wishes) component.Params.RegisterInputParam(p);
            foreach (var p in outWishes) component.Params.RegisterOutputParam(p);
            // The change event is only raised when params were actually detached and put back.
            if (wishes.Count > 0 || outWishes.Count > 0) component.Params.OnParametersChanged();
            return ok;
        }

        /// <summary>When the outputs hold the same names as <paramref name="registered"/>
        /// but in a different order, gives each output position the saved instance
        /// guid, name and nickname of the output registered under that position's
        /// name. Does nothing when the counts differ, the order already matches, or
        /// the name sets differ.</summary>
        public static void RestoreOutputsByName(GH_Component component, IList<string> registered)
        {
            var outputs = component.Params.Output;
            if (outputs.Count != registered.Count) return;
            var saved = outputs.Select(p => (p.Name, p.NickName, p.InstanceGuid)).ToList();
            // This early return also covers the case where both lists are empty.
            if (saved.Select(s => s.Name).SequenceEqual(registered)) return;   // same order: nothing to restore
            if (!new HashSet<string>(saved.Select(s => s.Name)).SetEquals(registered)) return;   // different labels, not a clean reorder — restoring by name would wire under the wrong labels
            for (int i = 0; i < outputs.Count; i++)
            {
                // Because the sets are equal, First always finds a match; with duplicate names,
                // every position gets the first saved entry of that name.
                var s = saved.First(x => x.Name == registered[i]);
                outputs[i].NewInstanceGuid(s.InstanceGuid);
                outputs[i].Name = s.Name;
                outputs[i].NickName = s.NickName;
            }
        }

        /// <summary>Reads through <see cref="Read"/> and, when the file holds an
        /// output chunk named <paramref name="droppedName"/>, re-reads the outputs
        /// from that position on from the following chunks; outputs without a chunk
        /// get a fresh guid and their pre-read name, nickname and description.</summary>
        public static bool ReadWithoutOutput(GH_Component component, GH_IO.Serialization.GH_IReader reader,
            System.Func<GH_IO.Serialization.GH_IReader, bool> baseRead, string droppedName)
            => ReadWithoutOutput(component, reader, () => Read(component, reader, baseRead), droppedName);

        /// <summary>Delegate form, for components whose base Read is protected.</summary>
        public static bool ReadWithoutOutput(GH_Component component, GH_IO.Serialization.GH_IReader reader,
            System.Func<bool> read, string droppedName)
        {
            var outputs = component.Params.Output;
            // Snapshot by value: the read may replace roster entries.
            var defaults = outputs.Select(p => (p.Name, p.NickName, p.Description)).ToList();
            bool ok = read();
            int saved = ChunkCount(reader, "param_output");
            int droppedChunk = -1;
            // Only the first chunk whose name matches the dropped name counts.
            for (int c = 0; c < saved && droppedChunk < 0; c++)
            {
                string name = null;
                if (reader.FindChunk("param_output", c).TryGetString("Name", ref name) && name == droppedName)
                    droppedChunk = c;
            }
            if (droppedChunk < 0) return ok;   // nothing dropped
            // Output i is read from chunk i+1, which moves every later output up by one position
            // past the dropped chunk. For example, if chunk 2 is dropped, output 2 is read from
            // chunk 3.
            for (int i = droppedChunk; i < outputs.Count && i < defaults.Count; i++)
            {
                var chunk = reader.FindChunk("param_output", i + 1);
                if (chunk != null) outputs[i].Read(chunk);
                else
                {
                    // An output with no chunk left for it gets a fresh guid and neutral data
                    // settings, so it does not keep the wiring state read from a shifted chunk.
                    outputs[i].NewInstanceGuid();
                    outputs[i].Name = defaults[i].Name;
                    outputs[i].NickName = defaults[i].NickName;
                    outputs[i].Description = defaults[i].Description;
                    outputs[i].DataMapping = GH_DataMapping.None;
                    outputs[i].Simplify = false;
                    outputs[i].Reverse = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads the saved input chunks into the inputs of the same name rather than
        /// by position. When the saved arrangement matches the current inputs, this
        /// is a plain <see cref="Read"/>; otherwise the inputs are temporarily
        /// registered in the saved order (with placeholder params for chunks that
        /// match no input), read, and then the original inputs are restored.
        /// </summary>
        public static bool ReadInputsByName(GH_Component component, GH_IO.Serialization.GH_IReader reader,
            System.Func<GH_IO.Serialization.GH_IReader, bool> baseRead, int legacyIndexOfLast = -1)
        {
            var gp = component.Params;
            var original = gp.Input.ToList();
            var rosterWishes = new List<IGH_Param>(original);
            // The legacy index moves the last input to that position in order to rebuild the older
            // arrangement of the inputs; it only applies when the index is before the last
            // position.
            if (legacyIndexOfLast >= 0 && legacyIndexOfLast < rosterWishes.Count - 1)
            {
                var last = rosterWishes[rosterWishes.Count - 1];
                rosterWishes.RemoveAt(rosterWishes.Count - 1);
                rosterWishes.Insert(legacyIndexOfLast, last);
            }

            // Bind every saved chunk to the input of its own name; each input is
            // matched once.
            int iSaved = ChunkCount(reader, "param_input");
            var availableWishes = new List<IGH_Param>(original);
            var wishes = new List<IGH_Param>();
            var phantoms = new List<IGH_Param>();   // chunks bound to no roster param
            for (int k = 0; k < iSaved; k++)
            {
                string name = null;
                reader.FindChunk("param_input", k).TryGetString("Name", ref name);
                // Inputs are matched by their Name, not their NickName; an unnamed chunk, or one
                // whose name has no match, can still fall through to the legacy position.
                var match = availableWishes.FirstOrDefault(p => p.Name == name);
                // With a legacy index, an unmatched chunk takes the roster entry at its position.
                if (match == null && legacyIndexOfLast >= 0 && k < rosterWishes.Count
                    && availableWishes.Contains(rosterWishes[k]))
                    match = rosterWishes[k];
                if (match != null) availableWishes.Remove(match);
                else { match = new Param_GenericObject(); phantoms.Add(match); }
                wishes.Add(match);
            }
            // Positional reading is only used when every chunk matched an input in its current
            // order; any input not covered by a saved chunk is then handled by Read as a trailing
            // one.
            bool positional = phantoms.Count == 0                            // nothing unmatched
                && wishes.SequenceEqual(original.Take(wishes.Count));        // same clean arrangement

            bool ok;
            if (positional) ok = Read(component, reader, baseRead);
            else
            {
                // The saved order is installed for the read and the original roster is always
                // restored afterwards, which also throws away the placeholders.
                foreach (var p in original) gp.UnregisterInputParameter(p, false);
                foreach (var p in wishes) gp.RegisterInputParam(p);
                bool result = Read(component, reader, baseRead);
                // Any inputs that were never named in a chunk, and so were left out of wishes, are
                // also re-registered from the original list here.
                foreach (var p in gp.Input.ToList()) gp.UnregisterInputParameter(p, false);   // inc. phantoms
                foreach (var p in original) gp.RegisterInputParam(p);
                gp.OnParametersChanged();
                ok = result;
            }
            return ok;
        }

        /// <summary>Registered output names in order.</summary>
        public static string[] OutputNames(GH_Component component)
            => component.Params.Output.Select(p => p.Name).ToArray();

        private static int ChunkCount(GH_IO.Serialization.GH_IReader reader, string name)
        {
            // Chunks are assumed to be indexed contiguously from zero.
            int n = 0;
            while (reader.FindChunk(name, n) != null) n++;
            return n;
        }
    }
}

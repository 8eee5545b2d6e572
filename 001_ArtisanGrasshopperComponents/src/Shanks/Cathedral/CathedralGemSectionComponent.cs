using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// A section of the Gems / Bridge Gems parameters of a cathedral shank: its output is a sparse
    /// dictionary (only the wired inputs). Wire each section into the Gems or Bridge Gems input of
    /// a Cathedral or an Advanced Cathedral - several sections wire into the same input.
    /// </summary>
    public abstract class CathedralGemSectionComponent : GH_Component
    {
        /// <summary>
        /// Set on each solve before Fill runs, so the Bool, Num, Int and Text helpers can reach the
        /// current access and dictionary without taking them as arguments.
        /// </summary>
        private IGH_DataAccess _da;
        private Dictionary<string, object> _dict;

        /// <summary>Copies the wired inputs into the dictionary.</summary>
        protected abstract void Fill(IGH_DataAccess DA, Dictionary<string, object> dict);

        /// <summary>Signature shared by the sections.</summary>
        protected CathedralGemSectionComponent(string name, string nickname, string description)
            : base(name, nickname,
                description + " Wire it into the Gems or the Bridge Gems input of a Cathedral or an Advanced Cathedral; several sections wire into the same input. Only the wired inputs are sent: the others keep the value of the JSON input or the default.",
                "Shanks", "Shanks")
        { }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
            => pManager.AddGenericParameter("Params", "Params", "Sparse dictionary of gem parameters (only the wired inputs).", GH_ParamAccess.item);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license nothing is written to the output; the Params output stays empty
            // for this solve.
            if (!ArtisanLicense.Require(this)) return;

            // A fresh dictionary per solve, so a key from an input that has since been unwired
            // never carries over into the next output.
            var dict = new Dictionary<string, object>();
            // These two fields must be set before Fill; the helpers called inside it read them.
            _da = DA;
            _dict = dict;
            Fill(DA, dict);

            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// An unwired optional input is left out of the dictionary entirely, so the receiving
        /// cathedral keeps the JSON value or its default for that key.
        /// </summary>
        protected bool Wired(int i) => Params.Input[i].SourceCount > 0;

        protected void Bool(int i, string key)
        { bool v = false; if (Wired(i) && _da.GetData(i, ref v)) _dict[key] = v; }

        /// <summary>
        /// A wired input whose GetData fails adds no key, and is treated the same as an unwired
        /// one.
        /// </summary>
        protected void Num(int i, string key)
        { double v = 0; if (Wired(i) && _da.GetData(i, ref v)) _dict[key] = v; }

        protected void Int(int i, string key)
        { int v = 0; if (Wired(i) && _da.GetData(i, ref v)) _dict[key] = v; }

        /// <summary>
        /// Blank or whitespace-only text is dropped rather than sent as an empty value; anything
        /// else is trimmed, so " ROUND " is sent as "ROUND".
        /// </summary>
        protected void Text(int i, string key)
        { string v = null; if (Wired(i) && _da.GetData(i, ref v) && !string.IsNullOrWhiteSpace(v)) _dict[key] = v.Trim(); }

        /// <summary>Marks every input as optional: a cathedral takes only a few of them.</summary>
        protected static void Optional(GH_InputParamManager pManager)
        {
            // Runs after every parameter is registered, so it must stay the last call in each
            // RegisterInputParams.
            for (int i = 0; i < pManager.ParamCount; i++)
                pManager[i].Optional = true;
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon => Properties.Resources.CATHEDRAL_GEMS;

        /// <summary>
        /// Reading goes through ReaderIO, which also receives base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
    }
}

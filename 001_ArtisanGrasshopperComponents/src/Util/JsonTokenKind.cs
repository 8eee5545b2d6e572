using System;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Util
{
    /// <summary>
    /// Kinds a JSON text is split into, one for each token.
    /// </summary>
    internal enum JsonTokenKind
    {
        Punctuation,  /* { } [ ] , : */
        Key,          /* "key": */
        String,       /* "value" that is not a key */
        Number,       /* 12 -0.5 1e-3 */
        Literal,      /* true false null */
        /// <summary>
        /// JSON itself has no comments, so this kind covers input that goes beyond the standard.
        /// </summary>
        Comment,
        /// <summary>
        /// A token that fits no other kind.
        /// </summary>
        Error
    }
}

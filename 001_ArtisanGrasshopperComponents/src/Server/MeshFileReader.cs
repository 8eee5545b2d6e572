/*
 * Turns raw file bytes into a Rhino mesh, guessing the format from the content alone. Read tries
 * the binary STL test first, then the ASCII STL test, and hands anything else to the OBJ parser;
 * each parser only adds vertices and faces. Read then merges coincident vertices, drops degenerate
 * faces, compacts the mesh and computes normals. It throws ServerToolException when no face exists
 * either before or after that cleanup, and the parsers report damaged input with the same
 * exception type.
 */
namespace ArtisanGrasshopper.Components.Server
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Rhino.Geometry;

    /// <summary>
    ///   Reads a mesh from the bytes of a binary STL, an ASCII STL or an OBJ file.
    /// </summary>
    public static class MeshFileReader
    {
        public static Mesh Read(byte[] bytes)
        {
            Mesh mesh;
            // The exact-size binary test runs before the text test. A file that fails both is
            // parsed as OBJ.
            if (IsBinaryStl(bytes))
            {
                mesh = ReadBinaryStl(bytes);
            }
            else if (LooksLikeAsciiStl(bytes))
            {
                mesh = ReadAsciiStl(bytes);
            }
            else
            {
                mesh = ReadObj(bytes);
            }

            if (mesh is null || mesh.Faces.Count == 0)
            {
                throw new ServerToolException("No triangles found: the file is not a readable STL or OBJ.");
            }

            // Identical vertices are combined and degenerate faces culled before compacting.
            mesh.Vertices.CombineIdentical(true, true);
            mesh.Faces.CullDegenerateFaces();
            mesh.Compact();
            mesh.Normals.ComputeNormals();
            // Checked again because culling can remove every face, e.g. when every triangle has
            // three identical corners.
            if (mesh.Faces.Count == 0)
            {
                throw new ServerToolException("The file only holds degenerate triangles.");
            }

            return mesh;
        }

        private static bool IsBinaryStl(byte[] bytes)
        {
            // Fewer than 84 bytes cannot hold the header and the count.
            if (bytes.Length < 84)
            {
                return false;
            }

            // A binary file may also start with "solid", so the declared count must balance
            // the size: 80 bytes of header, a 4-byte count, then exactly 50 bytes per triangle.
            uint count = BitConverter.ToUInt32(bytes, 80);
            // The sum is done in ulong so that 50 times a large count cannot overflow. Example: 2
            // triangles need 84 + 100 = 184 bytes, and any other length fails. A count of zero is
            // rejected outright.
            return count > 0 && 84UL + (50UL * count) == (ulong)bytes.Length;
        }

        private static bool LooksLikeAsciiStl(byte[] bytes)
        {
            // Only the first 2048 bytes are inspected. The text must begin with "solid" after
            // leading whitespace and contain "facet" within that window, with case ignored.
            string start = Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 2048));
            return start.TrimStart().StartsWith("solid", StringComparison.OrdinalIgnoreCase) &&
                start.IndexOf("facet", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static Mesh ReadBinaryStl(byte[] bytes)
        {
            // The count has already been matched against the array length, so it fits in int.
            // checked raises an exception instead of producing a negative count.
            int count = checked((int)BitConverter.ToUInt32(bytes, 80));
            var mesh = new Mesh();
            mesh.Vertices.Capacity = count * 3;
            mesh.Faces.Capacity = count;

            // o is the byte offset of the current 50-byte record: 84 for the first record, 134 for
            // the next.
            for (int o = 84, t = 0; t < count; t++, o += 50)
            {
                // The 12 bytes of the normal are skipped: the mesh computes its own
                int i0 = mesh.Vertices.Count;
                for (int v = 0; v < 3; v++)
                {
                    // Vertex v starts after the 12-byte normal, at o + 12 + 12v, as three 4-byte
                    // floats; in the first record the corners start at bytes 96, 108 and 120. The
                    // last 2 bytes of each record are never read.
                    int p = o + 12 + (12 * v);
                    mesh.Vertices.Add(
                        BitConverter.ToSingle(bytes, p),
                        BitConverter.ToSingle(bytes, p + 4),
                        BitConverter.ToSingle(bytes, p + 8));
                }

                // Each triangle gets its own three vertices, and Read merges shared corners
                // afterwards.
                mesh.Faces.AddFace(i0, i0 + 1, i0 + 2);
            }

            return mesh;
        }

        private static Mesh ReadAsciiStl(byte[] bytes)
        {
            var mesh = new Mesh();
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.ASCII))
            {
                string rawLine;
                int inFacet = 0;
                // Only lines starting with "vertex" are read. Facet, loop and end lines are
                // ignored, so faces come purely from counting vertices.
                while ((rawLine = reader.ReadLine()) is not null)
                {
                    string line = rawLine.TrimStart();
                    if (!line.StartsWith("vertex", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // parts[0] is the keyword, and parts 1 to 3 are the coordinates.
                    string[] parts = line.Split(Blank, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 4)
                    {
                        throw new ServerToolException("The STL file is damaged (incomplete vertex).");
                    }

                    mesh.Vertices.Add(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                    // Every third vertex closes a face from the last three added. One or two
                    // leftover vertices at the end get no face.
                    if (++inFacet == 3)
                    {
                        int i0 = mesh.Vertices.Count - 3;
                        mesh.Faces.AddFace(i0, i0 + 1, i0 + 2);
                        inFacet = 0;
                    }
                }
            }

            return mesh;
        }

        /// <summary>
        ///   Only positions and faces are taken; a face with more than four corners is
        ///   split into a fan of triangles.
        /// </summary>
        private static Mesh ReadObj(byte[] bytes)
        {
            var mesh = new Mesh();
            var corners = new List<int>();
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) is not null)
                {
                    if (line.Length < 2)
                    {
                        continue;
                    }

                    // Requiring a blank after 'v' skips "vn" and "vt" lines, which do not hold
                    // positions.
                    if (line[0] == 'v' && (line[1] == ' ' || line[1] == '\t'))
                    {
                        string[] parts = line.Split(Blank, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length < 4)
                        {
                            throw new ServerToolException("The OBJ file is damaged (incomplete vertex).");
                        }

                        mesh.Vertices.Add(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                    }
                    else if (line[0] == 'f' && (line[1] == ' ' || line[1] == '\t'))
                    {
                        string[] parts = line.Split(Blank, StringSplitOptions.RemoveEmptyEntries);
                        corners.Clear();
                        for (int i = 1; i < parts.Length; i++)
                        {
                            string token = parts[i];
                            int slash = token.IndexOf('/');
                            if (slash >= 0)
                            {
                                // Only the position index before the first slash is kept, so
                                // "7/2/5" and "7//5" both give 7.
                                token = token.Substring(0, slash);
                            }

                            if (!int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) || index == 0)
                            {
                                throw new ServerToolException("The OBJ file is damaged (bad face index).");
                            }

                            // OBJ indices start at 1, and negative ones count back from the
                            // vertices read so far. With 10 vertices, 3 becomes 2 and -1 becomes
                            // 9.
                            index = index > 0 ? index - 1 : mesh.Vertices.Count + index;
                            if (index < 0 || index >= mesh.Vertices.Count)
                            {
                                throw new ServerToolException("The OBJ file is damaged (a face points to a missing vertex).");
                            }

                            corners.Add(index);
                        }

                        if (corners.Count == 3)
                        {
                            mesh.Faces.AddFace(corners[0], corners[1], corners[2]);
                        }
                        else if (corners.Count == 4)
                        {
                            mesh.Faces.AddFace(corners[0], corners[1], corners[2], corners[3]);
                        }
                        else
                        {
                            // Corners a, b, c, d, e give (a,b,c), (a,c,d) and (a,d,e). A face line
                            // with fewer than three corners adds no face.
                            for (int i = 1; i + 1 < corners.Count; i++)
                            {
                                mesh.Faces.AddFace(corners[0], corners[i], corners[i + 1]);
                            }
                        }
                    }
                }
            }

            return mesh;
        }

        /// <summary>
        ///   Coordinates are read with the invariant culture, scientific notation included.
        ///   Only a real number is taken; "infinity" and "NaN" are rejected as damage.
        /// </summary>
        private static float Number(string text)
        {
            // A value too large for a float, such as 1e50, is rejected as well.
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || float.IsNaN(v) || float.IsInfinity(v))
            {
                throw new ServerToolException("The file is damaged (a coordinate is not a number).");
            }

            return v;
        }

        /// <summary>
        /// Separators for Split. With RemoveEmptyEntries, a run of spaces and tabs counts as one
        /// break.
        /// </summary>
        private static readonly char[] Blank = { ' ', '\t' };
    }
}

/*
 * Converts Rhino geometry into binary glTF (GLB) for a web viewer, working either from a
 * document's layers or from a list of parts. Both paths turn each piece of geometry into a mesh
 * and join the meshes per layer or per part. NormalizeForWeb then places all of them in one shared
 * frame before BuildMesh and Vertex write triangles with normals and UVs into a SharpGLTF scene.
 * Layer export gives every mesh the same red placeholder material. Part export shares one material
 * per material key and attaches each part's description as glTF extras, which is also returned as
 * manifest JSON. The result is either saved to a file or returned as a base64 string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.Json.Nodes;
using Newtonsoft.Json;
using Rhino;
using Rhino.Geometry;
using SharpGLTF.Geometry;
using SharpGLTF.Geometry.VertexTypes;
using SharpGLTF.Materials;
using SharpGLTF.Scenes;
using SharpGLTF.Schema2;
using Mesh = Rhino.Geometry.Mesh;
using Plane = Rhino.Geometry.Plane;

namespace ArtisanGrasshopper.Components.Util
{
    public static class ExportService
    {
        public static bool ExportToGLB(RhinoDoc doc, string outputPath)
        {
            // A null model makes the method return false without writing anything to outputPath.
            ModelRoot model = BuildGLBModel(doc);
            if (model == null) return false;

            model.SaveGLB(outputPath);
            return true;
        }

        /// <summary>
        /// Same per-layer mesh build as ExportToGLB, returned as a base64-encoded GLB instead of being written to disk.
        /// </summary>
        public static string ExportToGLBBase64(RhinoDoc doc)
        {
            ModelRoot model = BuildGLBModel(doc);
            // A null model produces an empty string rather than an exception.
            if (model == null) return string.Empty;

            return ToBase64(model);
        }

        private static ModelRoot BuildGLBModel(RhinoDoc doc)
        {
            // Collect meshes per layer first so they can all be normalized together.
            Dictionary<string, Mesh> layerMeshes = new Dictionary<string, Mesh>();
            // Groups mesh geometry by layer name, normalizes every group together and emits one
            // glTF mesh per group, all sharing the identity transform.
            foreach (var layer in doc.Layers)
            {
                // Deleted, hidden and locked layers contribute nothing to the export.
                if (layer.IsDeleted || !layer.IsVisible || layer.IsLocked) continue;

                List<Mesh> meshesForLayer = new List<Mesh>();
                foreach (var obj in doc.Objects.FindByLayer(layer))
                {
                    // Geometry that MeshForWeb cannot mesh comes back null and is dropped, for
                    // example curves or points.
                    Mesh mesh = MeshForWeb(obj.Geometry);
                    if (mesh != null) meshesForLayer.Add(mesh);
                }

                if (meshesForLayer.Count == 0) continue;

                // Layer names are dictionary keys, so visible, unlocked layers with the same
                // name share one mesh; only layers that produced at least one mesh are added.
                if (layerMeshes.TryGetValue(layer.Name, out Mesh existing)) existing.Append(JoinMeshes(meshesForLayer));
                else layerMeshes.Add(layer.Name, JoinMeshes(meshesForLayer));
            }

            // Normalizing all layers in a single call gives them one common floor; normalizing
            // each layer on its own would shift layers relative to each other.
            NormalizeForWeb(layerMeshes.Values);

            SceneBuilder scene = new SceneBuilder();

            foreach (var kvp in layerMeshes)
            {
                // A new placeholder material is built for each layer, so layers do not share one
                // material instance.
                MeshBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty> gltfMesh = BuildMesh(kvp.Key, kvp.Value, PlaceholderMaterial());
                // The identity transform is enough because the vertex positions have already been
                // scaled, lowered and rotated.
                scene.AddRigidMesh(gltfMesh, System.Numerics.Matrix4x4.Identity);
            }

            return scene.ToGltf2();
        }

        private static MaterialBuilder PlaceholderMaterial()
        {
            // Two-sided metallic-roughness material with an opaque reddish base color of RGBA
            // (0.8, 0.2, 0.2, 1).
            return new MaterialBuilder()
                .WithDoubleSide(true)
                .WithMetallicRoughnessShader()
                .WithChannelParam(KnownChannel.BaseColor, KnownProperty.RGBA, new Vector4(0.8f, 0.2f, 0.2f, 1f));
        }

        /// <summary>
        /// Build a glb from the model's logical pieces (metal/gem parts) for the web viewer: one mesh per part, with the part's
        /// description carried as glTF extras, plus the same-order manifest JSON for consumers that just want the metadata.
        /// </summary>
        public static string ExportPartsToGLBBase64(IList<Part> parts, out string manifestJson)
        {
            // There is no null check here, unlike the layer path, so the base64 string is always
            // produced from the built model.
            ModelRoot model = BuildGLBModel(parts, out manifestJson);
            return ToBase64(model);
        }

        private static ModelRoot BuildGLBModel(IList<Part> parts, out string manifestJson)
        {
            List<KeyValuePair<Part, Mesh>> partMeshes = new List<KeyValuePair<Part, Mesh>>();
            // The headless document holds copies of metal geometry only during meshing; the meshes
            // made from them are new objects and remain usable after the document is disposed.
            using (RhinoDoc tempDoc = RhinoDoc.CreateHeadless(null))
            {
                foreach (Part part in parts)
                {
                    // Null and empty parts are skipped, so positions in partMeshes need not match
                    // positions in parts.
                    if (part == null || part.IsEmpty) continue;

                    List<Mesh> meshesForPart = new List<Mesh>();
                    // Gem parts mesh each gem and flat-shade it so every facet keeps its own
                    // normal; other parts mesh their metal geometry through the temporary
                    // document.
                    if (part.Kind == PartKind.Gem)
                    {
                        foreach (var go in part.Gems)
                        {
                            var m = go?.GetMesh();
                            if (m != null) meshesForPart.Add(CreateFlatShadedMesh(m));
                        }
                    }
                    else
                    {
                        foreach (var geom in part.Metal)
                        {
                            Mesh mesh = MeshForWeb(ViaDocument(tempDoc, geom));
                            if (mesh != null) meshesForPart.Add(mesh);
                        }
                    }

                    // A part that yields no mesh is left out of both the scene and the manifest.
                    if (meshesForPart.Count == 0) continue;

                    partMeshes.Add(new KeyValuePair<Part, Mesh>(part, JoinMeshes(meshesForPart)));
                }
            }

            NormalizeForWeb(partMeshes.Select(e => e.Value));

            // The manifest is built from partMeshes, so manifest[i] always describes the mesh at
            // partMeshes[i].
            var manifest = partMeshes.Select(e => e.Key.Describe()).ToList();
            var doc = new Dictionary<string, object> { ["parts"] = manifest };
            // The returned manifest is serialized with Newtonsoft, while the glTF extras are
            // System.Text.Json nodes built by ToJson from the same dictionary.
            manifestJson = Newtonsoft.Json.JsonConvert.SerializeObject(doc, Formatting.Indented);

            // Materials are cached by the ordinal material key, so the first part with a given key
            // decides its color. For example, a metal part and a later gem part that share a key
            // both get the metal gray.
            var materials = new Dictionary<string, MaterialBuilder>(StringComparer.Ordinal);
            SceneBuilder scene = new SceneBuilder();
            scene.Extras = ToJson(doc);

            for (int i = 0; i < partMeshes.Count; i++)
            {
                Part part = partMeshes[i].Key;
                string key = part.MaterialOrDefault;
                if (!materials.TryGetValue(key, out MaterialBuilder material)) materials[key] = material = PartMaterial(part);

                MeshBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty> gltfMesh = BuildMesh(part.NodeName, partMeshes[i].Value, material);
                // ToJson is called separately for the mesh and the node because a System.Text.Json
                // node can belong to only one parent.
                gltfMesh.Extras = ToJson(manifest[i]);

                // Each node is named after the part, just like its mesh, so viewers can look it up
                // by that name.
                NodeBuilder node = new NodeBuilder(part.NodeName);
                node.Extras = ToJson(manifest[i]);
                scene.AddRigidMesh(gltfMesh, node);
            }

            return scene.ToGltf2();
        }

        /// <summary>
        /// Adds the geometry to the given document and returns the document's stored copy. If
        /// adding fails with Guid.Empty or the object cannot be found, the original geometry is
        /// returned instead.
        /// </summary>
        private static GeometryBase ViaDocument(RhinoDoc doc, GeometryBase geometry)
        {
            if (geometry == null) return null;

            // Mesh a document copy of the geometry so the live parts are not touched.
            Guid id = doc.Objects.Add(geometry);
            var obj = id == Guid.Empty ? null : doc.Objects.FindId(id);
            return obj?.Geometry ?? geometry;
        }

        private static MaterialBuilder PartMaterial(Part part)
        {
            // Gems get a pale blue-white base color and metal gets a neutral gray, both fully
            // opaque.
            Vector4 baseColor = part.Kind == PartKind.Gem ? new Vector4(0.92f, 0.95f, 1.0f, 1.0f) : new Vector4(0.78f, 0.78f, 0.78f, 1.0f);
            return new MaterialBuilder(part.MaterialOrDefault)
                .WithDoubleSide(true)
                .WithMetallicRoughnessShader()
                .WithChannelParam(KnownChannel.BaseColor, KnownProperty.RGBA, baseColor);
        }

        /// <summary>
        /// Builds a JSON object whose entries are converted one by one through ToJsonNode; an empty
        /// dictionary yields an empty object.
        /// </summary>
        private static JsonObject ToJson(IDictionary<string, object> values)
        {
            JsonObject json = new JsonObject();
            foreach (var kvp in values) json[kvp.Key] = ToJsonNode(kvp.Value);
            return json;
        }

        private static JsonNode ToJsonNode(object value)
        {
            // Case order matters: a string matches before any sequence check, and dictionaries
            // become objects before the sequence case is tried. Sequences of anything other than
            // Dictionary<string, object>, such as a list of strings, fall to the default case and
            // become their ToString text.
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return JsonValue.Create(text);
                case bool flag:
                    return JsonValue.Create(flag);
                case int integer:
                    return JsonValue.Create(integer);
                case long integer:
                    return JsonValue.Create(integer);
                case double number:
                    return JsonValue.Create(number);
                case float number:
                    return JsonValue.Create(number);
                case IDictionary<string, object> values:
                    return ToJson(values);
                case IEnumerable<Dictionary<string, object>> values:
                    JsonArray array = new JsonArray();
                    foreach (var item in values) array.Add(ToJson(item));
                    return array;
                default:
                    return JsonValue.Create(value.ToString());
            }
        }

        private static string ToBase64(ModelRoot model)
        {
            // The GLB is written into memory and the whole buffer is base64 encoded, so the full
            // model is held in memory twice.
            using (MemoryStream stream = new MemoryStream())
            {
                model.WriteGLB(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private static MeshingParameters WebMeshingParameters()
        {
            // Uses an absolute tolerance of 0.005 in model units with no relative tolerance, a 12
            // degree grid angle and a 20 degree refine angle. Edges shorter than 0.0001 are not
            // generated.
            return new MeshingParameters
            {
                RefineGrid = false,
                SimplePlanes = true,
                JaggedSeams = false,
                Tolerance = 0.005,
                RelativeTolerance = 0.0,
                MinimumTolerance = 0.0,
                GridAngle = RhinoMath.ToRadians(12.0),
                RefineAngle = RhinoMath.ToRadians(20.0),
                GridAspectRatio = 0.0,
                GridMinCount = 0,
                GridMaxCount = 0,
                MinimumEdgeLength = 0.0001,
                MaximumEdgeLength = 0.0
            };
        }

        private static Mesh MeshForWeb(GeometryBase geom)
        {
            // Dispatches on the runtime geometry type, and any type not listed returns null.
            switch (geom)
            {
                case Mesh m:
                    return CreateFlatShadedMesh(m);
                case Brep b:
                    // CreateFromBrep can return several face meshes, so they are appended into one
                    // mesh and its normals are recomputed across the joined result.
                    Mesh[] brepMeshes = Mesh.CreateFromBrep(b, WebMeshingParameters());
                    if (brepMeshes == null) return null;

                    Mesh merged = new Mesh();
                    foreach (var piece in brepMeshes) merged.Append(piece);
                    merged.Normals.ComputeNormals();
                    return merged;
                case Extrusion e:
                    return Mesh.CreateFromExtrusion(e, WebMeshingParameters());
                case SubD s:
                    // The SubD is meshed at density 3. Welding with an angle of π merges vertices
                    // across every edge, so the computed normals come out smooth.
                    Mesh subD = Mesh.CreateFromSubD(s, 3);
                    if (subD == null) return null;

                    subD.Weld(Math.PI);
                    subD.Normals.ComputeNormals();
                    return subD;
                default:
                    return null;
            }
        }

        private static Mesh JoinMeshes(IEnumerable<Mesh> meshes)
        {
            // Appends into a new mesh, so the input meshes themselves are not modified.
            Mesh merged = new Mesh();
            foreach (var m in meshes) merged.Append(m);
            return merged;
        }

        private static void NormalizeForWeb(IEnumerable<Mesh> meshes)
        {
            // The sequence is materialized once because it is walked three times, and each mesh is
            // transformed in place.
            var meshList = meshes.ToList();

            // Every coordinate is multiplied by 0.001, so 2500 becomes 2.5.
            var scaleTransform = Transform.Scale(Plane.WorldXY, 0.001, 0.001, 0.001);
            foreach (var m in meshList) m.Transform(scaleTransform);

            var combinedBbox = BoundingBox.Empty;
            foreach (var m in meshList)
            {
                var bbox = m.GetBoundingBox(true);
                // Meshes with an invalid bounding box are left out of the combined box; if no box
                // is valid, the translation step is skipped.
                if (bbox.IsValid) combinedBbox.Union(bbox);
            }

            if (combinedBbox.IsValid)
            {
                // The lowest point is moved to z = 0 before the rotation. For example, a scaled
                // minimum z of 2.5 is shifted down by 2.5.
                var translateTransform = Transform.Translation(new Vector3d(0, 0, -combinedBbox.Min.Z));
                foreach (var m in meshList) m.Transform(translateTransform);
            }

            // Rotating by -90 degrees about X maps (x, y, z) to (x, z, -y), turning Rhino's Z-up
            // into glTF's Y-up, so the floor at z = 0 becomes y = 0.
            var rotateTransform = Transform.Rotation(-Math.PI / 2.0, Vector3d.XAxis, Point3d.Origin);
            foreach (var m in meshList) m.Transform(rotateTransform);
        }

        private static MeshBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty> BuildMesh(string name, Mesh rhinoMesh, MaterialBuilder material)
        {
            MeshBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty> mesh = new MeshBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty>(name);
            var primitive = mesh.UsePrimitive(material);

            // This mutates the caller's Rhino mesh, and it lets every face be read as the single
            // triangle A, B, C below.
            rhinoMesh.Faces.ConvertQuadsToTriangles();
            // Normals are recomputed only when they do not line up one-to-one with vertices, so
            // flat-shaded normals are kept as they are.
            if (rhinoMesh.Normals.Count != rhinoMesh.Vertices.Count) rhinoMesh.Normals.ComputeNormals();

            for (int i = 0; i < rhinoMesh.Faces.Count; ++i)
            {
                MeshFace face = rhinoMesh.Faces[i];

                primitive.AddTriangle(Vertex(rhinoMesh, face.A), Vertex(rhinoMesh, face.B), Vertex(rhinoMesh, face.C));
            }

            return mesh;
        }

        private static VertexBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty> Vertex(Mesh mesh, int index)
        {
            Point3f point = mesh.Vertices[index];
            Vector3 position = new Vector3(point.X, point.Y, point.Z);

            // Vertices without texture coordinates get UV (0, 0).
            Point2f uv = (mesh.TextureCoordinates.Count > index) ? mesh.TextureCoordinates[index] : new Point2f(0.0f, 0.0f);

            Vector3f normal = mesh.Normals[index];
            Vector3 normalPosition = new Vector3(normal.X, normal.Y, normal.Z);

            VertexPositionNormal position_normal = new VertexPositionNormal(ref position, ref normalPosition);
            VertexTexture1 texture = new VertexTexture1(new Vector2(uv.X, uv.Y));

            return new VertexBuilder<VertexPositionNormal, VertexTexture1, VertexEmpty>(ref position_normal, ref texture);
        }

        public static Mesh CreateFlatShadedMesh(Mesh originalMesh)
        {
            // Unshares vertices so that each face gets its own copies, all carrying that face's
            // normal. For example, a cube with 8 vertices and 6 quads becomes 24 vertices.
            Mesh flatMesh = new Mesh();

            foreach (var face in originalMesh.Faces)
            {
                int[] indices = face.IsQuad ? new[] { face.A, face.B, face.C, face.D }
                                            : new[] { face.A, face.B, face.C };

                List<Point3d> pts = new List<Point3d>();
                foreach (int i in indices)
                    pts.Add(originalMesh.Vertices[i]);

                Vector3f normal = MeshFaceNormal(pts);

                List<int> newIndices = new List<int>();
                foreach (Point3d p in pts)
                {
                    int vid = flatMesh.Vertices.Add(p);

                    flatMesh.Normals.Add(normal);

                    newIndices.Add(vid);
                }

                if (newIndices.Count == 3)
                    flatMesh.Faces.AddFace(newIndices[0], newIndices[1], newIndices[2]);
                else
                    flatMesh.Faces.AddFace(newIndices[0], newIndices[1], newIndices[2], newIndices[3]);
            }

            // Compact removes unused elements from the mesh before it is returned.
            flatMesh.Compact();
            return flatMesh;
        }

        private static Vector3f MeshFaceNormal(List<Point3d> pts)
        {
            // Only the first three corners are used, so for a quad the normal follows the plane
            // through A, B and C. The direction comes from (p1 − p0) × (p2 − p0) scaled to unit
            // length.
            Point3d p0 = pts[0];
            Point3d p1 = pts[1];
            Point3d p2 = pts[2];

            Vector3d a = p1 - p0;
            Vector3d b = p2 - p0;

            Vector3d cross = Vector3d.CrossProduct(a, b);
            cross.Unitize();

            return new Vector3f((float)cross.X, (float)cross.Y, (float)cross.Z);
        }

    }
}

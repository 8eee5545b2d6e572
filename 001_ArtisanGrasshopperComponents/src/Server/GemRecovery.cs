/*
 * Rebuilds a parametric gem from plain Rhino geometry by recognising a fixed set of brep and mesh
 * layouts and reading sizes and placement from hard-wired edge and vertex indices. TryRecover
 * clears the shared _found field. It then sends a brep to the name-based brep dispatcher and a
 * mesh through three mesh converters in turn, stopping at the first that accepts it. Each
 * converter checks an exact face count, measures points on known edges or vertices, builds a
 * placement plane and asks the GemGenerator for a GemObject. ReplaceWithGem stores that object
 * with its plane in _found, which TryRecover hands back once dispatch returns.
 */
namespace ArtisanGrasshopper.Components.Server
{
    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using ShapesKernel.Enums;
    using ShapesKernel.Gems;
    using ShapesKernel.Objects;
    using ShapesKernel.Tools;
    using static System.Math;

    /// <summary>
    ///   Finds the Gem that a selected object belongs to, when the object lost its Gem data.
    ///   Known brep and mesh layouts are recognised by their face count; the dimensions and
    ///   the plane of the Gem are read from fixed edges and vertices.
    /// </summary>
    internal sealed class GemRecovery
    {
        /// <summary>
        /// Used by every converter; each call passes GemCompound.None with one size for the round
        /// layouts and three sizes for all the others.
        /// </summary>
        private readonly GemGenerator _gemGenerator = new();

        public GemRecovery()
        {
        }

        /// <summary>
        /// Result slot shared by the converters and TryRecover. ReplaceWithGem writes it, and
        /// TryRecover clears it before dispatching, so a gem found for an earlier object cannot
        /// come back for a later object that matches no layout.
        /// </summary>
        private GemObject _found;

        /// <summary>
        ///   Recovers the Gem of one object. Nothing in the document is replaced; the
        ///   recovered Gem is returned through <paramref name="gem"/>.
        /// </summary>
        internal bool TryRecover(RhinoDoc doc, RhinoObject rhinoObject, out GemObject gem)
        {
            this._found = null;
            // Converters index fixed edges and vertices. Any exception thrown while reading them
            // ends in the catch and gives a false result.
            try
            {
                if (rhinoObject.Geometry is Brep)
                {
                    this.TryConvertMatrixBrep(doc, rhinoObject);
                }
                else if (rhinoObject.Geometry is Mesh)
                {
                    // Each mesh converter returns false unless its face count matches, so the
                    // first accepted layout wins and the later converters never run.
                    if (!this.TryConvertMatrixGoldMesh(doc, rhinoObject))
                    {
                        if (!this.TryConvertRhinoGoldMesh(doc, rhinoObject))
                        {
                            this.TryConvertTorteLorMesh(doc, rhinoObject);
                        }

                    }

                }

            }
            catch (System.Exception)
            {
                // Drops anything stored before the exception, so a half-finished conversion is not
                // returned.
                this._found = null;
            }

            gem = this._found;
            // Succeeds only when a GemObject was stored and its Gem is non-null. A stored
            // GemObject without a Gem still yields false, though it is passed out through gem.
            return gem?.Gem != null;
        }

        /// <summary>
        /// Attaches the measured plane to the generated gem and stores it in _found for TryRecover
        /// to return.
        /// </summary>
        private void ReplaceWithGem(RhinoDoc doc, RhinoObject rhinoObject, GemObject gemObject, Plane plane)
        {
            gemObject.Plane = plane;
            this._found = gemObject;
        }

        /// <summary>
        /// V, Mid and Dist read mesh vertices by index as double-precision points. Mid gives the
        /// midpoint of the segment between two vertices, and Dist gives their straight distance.
        /// </summary>
        private static Point3d V(Mesh m, int index) => new Point3d(m.Vertices[index]);
        private static Point3d Mid(Mesh m, int a, int b) => CurveUtils.PointAtMidCompat(new LineCurve(V(m, a), V(m, b)));
        private static double Dist(Mesh m, int a, int b) => V(m, a).DistanceTo(V(m, b));

        /// <summary>
        /// Builds a plane whose origin lies on the cullet-to-table line at the level of cX, with X
        /// pointing at cX and cY setting the XY plane. Example: cullet (0,0,0), table (0,0,5) and
        /// cX (3,0,2) give a first plane with normal +Z. DistanceTo(cX) is 2, so the origin moves
        /// to (0,0,2) and the final X axis runs along +X.
        /// </summary>
        private static Plane CulletTablePlane(Point3d cullet, Point3d table, Point3d cX, Point3d cY)
        {
            var plane = new Plane(cullet, table - cullet);
            plane.Translate(plane.ZAxis * plane.DistanceTo(cX));
            return new Plane(plane.Origin, cX, cY);
        }

        /// <summary>
        /// Brep layouts are chosen by the object's name first, and each shape method then checks
        /// its own face count. Any other name returns false at once.
        /// </summary>
        private bool TryConvertMatrixBrep(RhinoDoc doc, RhinoObject rhinoObject)
        {
            if (rhinoObject.Geometry is not Brep b)
            {
                return false;
            }

            if (rhinoObject.Attributes.Name == "Diamond_Round")
            {
                return this.TryConvertMatrixRoundBrep(doc, rhinoObject, b);
            }
            if (rhinoObject.Attributes.Name == "Diamond_Pear")
            {
                return this.TryConvertMatrixPearBrep(doc, rhinoObject, b);
            }
            if (rhinoObject.Attributes.Name == "Diamond_Emerald")
            {
                return this.TryConvertMatrixEmeraldBrep(doc, rhinoObject, b);
            }
            if (rhinoObject.Attributes.Name == "Diamond_Marquise")
            {
                return this.TryConvertMatrixMarquiseBrep(doc, rhinoObject, b);
            }

            return false;
        }

        private bool TryConvertMatrixRoundBrep(RhinoDoc doc, RhinoObject rhinoObject, Brep b)
        {
            if (b.Faces.Count != 127)
            {
                return false;
            }

            NurbsCurve upperHalf = b.Edges[4].EdgeCurve.ToNurbsCurve();
            NurbsCurve mainUpperHalf = b.Edges[5].EdgeCurve.ToNurbsCurve();
            NurbsCurve lowerHalf = b.Edges[6].EdgeCurve.ToNurbsCurve();
            NurbsCurve pavilionWidth = b.Edges[128].EdgeCurve.ToNurbsCurve();
            NurbsCurve crownHeight = b.Edges[196].EdgeCurve.ToNurbsCurve();

            // The origin is placed halfway between the midpoints of edges 4 and 6.
            Point3d upperMidpoint = upperHalf.PointAtNormalizedLength(0.5);
            Point3d lowerMidpoint = lowerHalf.PointAtNormalizedLength(0.5);
            LineCurve pavilionCrownLine = new LineCurve(upperMidpoint, lowerMidpoint);

            Point3d curveMidpoint = pavilionCrownLine.PointAt(pavilionCrownLine.Domain.Mid);
            Point3d lowerHalfMidpoint = lowerHalf.PointAtNormalizedLength(0.5);
            Point3d upperOctMidpoint = mainUpperHalf.PointAtNormalizedLength(0.5);

            // In this three-point plane, X points from that origin to the midpoint of edge 6, and
            // the midpoint of edge 5 sets the XY plane.
            Plane plane = new Plane(curveMidpoint, lowerHalfMidpoint, upperOctMidpoint);

            Point3d table = b.Vertices[56].Location;
            Vector3d toTable = new Vector3d(table - plane.Origin);

            // Flip reverses the normal when the angle between it and the direction to vertex 56 is
            // below the model's absolute tolerance value.
            double angle = Vector3d.VectorAngle(plane.ZAxis, toTable);
            if (angle < doc.ModelAbsoluteTolerance)
            {
                plane.Flip();
            }

            Point3d widthMid = pavilionWidth.PointAtNormalizedLength(0.5);
            Point3d heightMid = crownHeight.PointAtNormalizedLength(0.5);
            // The single Round size is the distance between the midpoints of edges 128 and 196.
            double scale = widthMid.DistanceTo(heightMid);

            Point3d upperTip = pavilionWidth.PointAtNormalizedLength(0.5);
            // Moves the origin along the normal by the signed distance of edge 128's midpoint, so
            // the plane sits at that point's level.
            plane.Translate(plane.ZAxis * plane.DistanceTo(upperTip));

            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Round, GemCompound.None, scale);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }

        private bool TryConvertMatrixPearBrep(RhinoDoc doc, RhinoObject rhinoObject, Brep b)
        {
            if (b.Faces.Count != 74)
            {
                return false;
            }

            Point3d upperGirdle = b.Edges[67].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d lowerGirdle = b.Edges[79].ToNurbsCurve().PointAtNormalizedLength(0.5);

            Point3d bottomPoint = b.Edges[73].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d topPoint = b.Edges[92].ToNurbsCurve().PointAtNormalizedLength(0.5);

            Point3d centerPoint = CurveUtils.PointAtMidCompat(new LineCurve(upperGirdle, lowerGirdle));
            // X runs from the edge 92 midpoint toward the edge 73 midpoint. Y follows the girdle
            // from edge 67 to edge 79, made square to X. The origin lies midway between the girdle
            // points.
            Plane plane = new Plane(centerPoint, bottomPoint - topPoint, lowerGirdle - upperGirdle);

            Point3d tip = b.Vertices[54].Location;
            Point3d tableMid = b.Vertices[21].Location;
            // Height is the gap between vertices 54 and 21 measured along the normal. Abs keeps it
            // positive whichever side each point lies on, e.g. signed distances -3 and 1.5 give
            // 4.5.
            double height = Abs(plane.DistanceTo(tip) - plane.DistanceTo(tableMid));

            // Sizes are passed in this order: the edge 92 to edge 73 length, the girdle span, then
            // the height.
            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Pear, GemCompound.None, bottomPoint.DistanceTo(topPoint), upperGirdle.DistanceTo(lowerGirdle), height);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }

        private bool TryConvertMatrixEmeraldBrep(RhinoDoc doc, RhinoObject rhinoObject, Brep b)
        {
            if (b.Faces.Count != 65)
            {
                return false;
            }

            Point3d culetB = b.Edges[29].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d culetF = b.Edges[90].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d tableB = b.Edges[64].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d tableF = b.Edges[26].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d culetR = b.Edges[89].ToNurbsCurve().PointAtNormalizedLength(0.5);
            // The origin lies midway between the midpoints of edges 29 and 89. X follows the table
            // points, and Y points from the edge 29 midpoint toward the edge 90 midpoint.
            Point3d culet = CurveUtils.PointAtMidCompat(new LineCurve(culetB, culetR));
            Plane plane = new Plane(culet, tableB - tableF, culetF - culetB);

            Point3d tipTop = b.Vertices[3].Location;
            Point3d tipBottom = b.Vertices[36].Location;
            // Height uses the same signed-distance difference, here between vertices 3 and 36.
            double height = Abs(plane.DistanceTo(tipTop) - plane.DistanceTo(tipBottom));

            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Emerald, GemCompound.None, tableB.DistanceTo(tableF), culetB.DistanceTo(culetF), height);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }

        private bool TryConvertMatrixMarquiseBrep(RhinoDoc doc, RhinoObject rhinoObject, Brep b)
        {
            if (b.Faces.Count != 101)
            {
                return false;
            }

            Point3d upperCurve = b.Edges[29].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d bottomB = b.Edges[123].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d topPoint = b.Edges[92].ToNurbsCurve().PointAtNormalizedLength(0.5);
            Point3d bottomPoint = b.Edges[45].ToNurbsCurve().PointAtNormalizedLength(0.5);

            Point3d centerPoint = CurveUtils.PointAtMidCompat(new LineCurve(upperCurve, bottomB));
            Plane plane = new Plane(centerPoint, topPoint - bottomPoint, upperCurve - bottomB);

            // The plane is turned over when the upper tip lies below the tip along its normal.
            Point3d tip = b.Vertices[5].Location;
            Point3d upperTip = b.Vertices[14].Location;
            if (plane.DistanceTo(tip) > plane.DistanceTo(upperTip))
            {
                // Reversing the Y direction reverses the normal, since Z is X cross Y. Vertex 14
                // then lies higher than vertex 5 along it; with equal distances the plane is kept.
                plane = new Plane(centerPoint, topPoint - bottomPoint, bottomB - upperCurve);
            }

            double height = Abs(plane.DistanceTo(tip) - plane.DistanceTo(upperTip));

            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Marquise, GemCompound.None, topPoint.DistanceTo(bottomPoint), upperCurve.DistanceTo(bottomB), height);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }

        /// <summary>
        /// Mesh layouts are told apart only by exact face count. Each branch reads vertex indices
        /// fixed for that layout and returns true once the gem is stored; an unmatched count falls
        /// through to false.
        /// </summary>
        private bool TryConvertMatrixGoldMesh(RhinoDoc doc, RhinoObject rhinoObject)
        {
            if (rhinoObject.Geometry is not Mesh m)
            {
                return false;
            }

            if (m.Faces.Count == 254)
            {
                Point3d table = Mid(m, 459, 537);
                Point3d girdle = Mid(m, 168, 542);
                Point3d culet = V(m, 433);
                // Same steps as CulletTablePlane, written inline. The normal runs from vertex 537
                // toward 459, and the origin is lifted to the table midpoint's level. X then
                // points at that table midpoint, with the girdle midpoint setting the XY plane.
                var matrixPlane = new Plane(culet, V(m, 459) - V(m, 537));
                matrixPlane.Translate(matrixPlane.ZAxis * matrixPlane.DistanceTo(table));
                matrixPlane = new Plane(matrixPlane.Origin, table, girdle);

                double diameter = Abs(Dist(m, 459, 45));
                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Round, GemCompound.None, diameter);
                this.ReplaceWithGem(doc, rhinoObject, gemObject, matrixPlane);
                return true;
            }

            if (m.Faces.Count == 51)
            {
                Point3d upperCurve = Mid(m, 102, 129);
                Point3d bottomCurve = Mid(m, 94, 155);
                Point3d bottomVertex = Mid(m, 195, 188);
                Point3d topVertex = Mid(m, 10, 25);

                Plane plane = CulletTablePlane(bottomVertex, topVertex, upperCurve, bottomCurve);
                // This height is the straight distance between the two end midpoints, not a
                // distance measured along the normal.
                double height = topVertex.DistanceTo(bottomVertex);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Emerald, GemCompound.None, Dist(m, 113, 101), Dist(m, 108, 122), height);
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 209)
            {
                Point3d cutplaneB = Mid(m, 93, 77);
                Point3d cutplaneF = Mid(m, 275, 232);
                Point3d culet = V(m, 111);
                Point3d tableRing = Mid(m, 151, 355);

                Plane plane = CulletTablePlane(culet, tableRing, cutplaneB, cutplaneF);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Oval, GemCompound.None, Dist(m, 231, 411), Dist(m, 150, 365), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 154)
            {
                Point3d upperFront = Mid(m, 24, 25);
                Point3d upperBack = Mid(m, 186, 187);
                Point3d culet = V(m, 70);
                Point3d tableRing = Mid(m, 7, 3);
                Plane plane = CulletTablePlane(culet, tableRing, upperFront, upperBack);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.SquareEmerald, GemCompound.None, Dist(m, 24, 111), Dist(m, 12, 186), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 1410)
            {
                Point3d upperBack = Mid(m, 502, 174);
                Point3d lowerFront = Mid(m, 899, 100);
                Point3d culet = Mid(m, 1584, 1546);
                Point3d tableRing = Mid(m, 98, 95);
                Plane plane = CulletTablePlane(culet, tableRing, upperBack, lowerFront);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Pear, GemCompound.None, Dist(m, 502, 1188), Dist(m, 899, 578), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 21)
            {
                Point3d upperFront = Mid(m, 0, 31);
                Point3d upperBack = Mid(m, 9, 31);
                Point3d culet = Mid(m, 18, 25);
                Point3d tableRing = Mid(m, 7, 3);
                Plane plane = CulletTablePlane(culet, tableRing, upperFront, upperBack);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.HeartBaguette, GemCompound.None, Dist(m, 30, 31), Dist(m, 0, 1), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 146)
            {
                Point3d sideA = Mid(m, 91, 161);
                Point3d sideOther = Mid(m, 3, 43);
                Point3d culet = V(m, 32);
                Point3d tableRing = Mid(m, 184, 4);
                Plane plane = CulletTablePlane(culet, tableRing, sideA, sideOther);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Marquise, GemCompound.None, Dist(m, 1, 91), Dist(m, 183, 3), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 108)
            {
                Point3d upperLong = Mid(m, 222, 166);
                Point3d lowerLong = Mid(m, 154, 30);
                Point3d culet = V(m, 41);
                Point3d tableRing = Mid(m, 1, 14);

                Plane plane = CulletTablePlane(culet, tableRing, upperLong, lowerLong);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.TrapezoidBrilliant, GemCompound.None, Dist(m, 154, 18), Dist(m, 222, 154), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 976)
            {
                Point3d upperBack = Mid(m, 995, 191);
                Point3d lowerFront = Mid(m, 259, 398);
                Point3d culet = V(m, 1021);
                Point3d tableRing = Mid(m, 632, 575);

                Plane plane = CulletTablePlane(culet, tableRing, upperBack, lowerFront);
                // The second size comes from two edge midpoints rather than from single vertices.
                double height = Mid(m, 387, 270).DistanceTo(Mid(m, 93, 108));

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.CushionBrilliant, GemCompound.None, Dist(m, 415, 221), height, tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 92)
            {
                Point3d upperTip3A = Mid(m, 3, 35);
                Point3d upperTip3B = Mid(m, 48, 20);
                Point3d culet = V(m, 4);
                Point3d tableRing = Mid(m, 57, 53);

                Plane plane = CulletTablePlane(culet, tableRing, upperTip3A, upperTip3B);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.OvalBaguette, GemCompound.None, Dist(m, 45, 218), Dist(m, 1, 48), tableRing.DistanceTo(culet));
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            if (m.Faces.Count == 804)
            {
                Point3d cutplaneB = Mid(m, 1337, 634);
                Point3d cutplaneF = Mid(m, 858, 511);
                Point3d culet = V(m, 181);
                var axis = V(m, 74) - V(m, 94);
                var plane = new Plane(culet, axis);
                // Both distances are read from the plane still passing through the culet, before
                // Translate runs. tableY is therefore the height of vertex 643 above the culet;
                // read after the move, it would be measured from the cut-plane level instead.
                double depth = plane.DistanceTo(cutplaneB);
                double tableY = plane.DistanceTo(V(m, 643));
                plane.Translate(plane.ZAxis * depth);
                // X points at the midpoint of vertices 1337 and 634, and the midpoint of 858 and
                // 511 sets the XY plane.
                plane = new Plane(plane.Origin, cutplaneB, cutplaneF);

                double diameter = Dist(m, 423, 566);

                GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Heart, GemCompound.None, diameter, Dist(m, 74, 497), tableY);
                this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
                return true;
            }

            return false;
        }

        private bool TryConvertRhinoGoldMesh(RhinoDoc doc, RhinoObject rhinoObject)
        {
            if (rhinoObject.Geometry is not Mesh m || m.Faces.Count != 284)
            {
                return false;
            }

            Point3f p0 = m.Vertices[0];
            Point3f p1 = m.Vertices[1];
            Point3f p2 = m.Vertices[2];
            Point3f p3 = m.Vertices[3];
            Point3f p446 = m.Vertices[446];

            // The normal runs from vertex 1 toward vertex 0, and the origin is then lifted along
            // it to the level of vertex 2.
            var plane = new Plane(p0, new Vector3d(p0 - p1));
            plane.Translate(plane.ZAxis * plane.DistanceTo(p2));
            // The axes are the directions from vertices 2 and 3 toward the lifted origin, so X
            // points away from vertex 2.
            var v1 = new Vector3d(plane.Origin - p2);
            var v2 = new Vector3d(plane.Origin - p3);
            plane = new Plane(plane.Origin, v1, v2);

            // The Round size is the distance between vertices 446 and 3.
            double diameter = Abs(p446.DistanceTo(p3));

            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Round, GemCompound.None, diameter);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }

        private bool TryConvertTorteLorMesh(RhinoDoc doc, RhinoObject rhinoObject)
        {
            if (rhinoObject.Geometry is not Mesh m || m.Faces.Count != 302)
            {
                return false;
            }

            Point3f p130 = m.Vertices[130];
            Point3f p154 = m.Vertices[154];
            Point3f p534 = m.Vertices[534];
            Point3f p144 = m.Vertices[144];
            Point3f p465 = m.Vertices[465];
            Point3f p751 = m.Vertices[751];

            Point3d point1 = CurveUtils.PointAtMidCompat(new LineCurve(p130, p534));
            Point3d point2 = CurveUtils.PointAtMidCompat(new LineCurve(p154, p534));
            Point3d point3 = CurveUtils.PointAtMidCompat(new LineCurve(p144, p465));

            // Plane through three midpoints: the origin is the midpoint of vertices 130 and 534,
            // and X points toward the midpoint of 154 and 534.
            var plane = new Plane(point1, point2, point3);
            double diameter = p130.DistanceTo(p154);

            // IsParallelTo returns -1 only for antiparallel vectors. The normal is flipped when
            // the direction from vertex 751 to the origin points straight against it; parallel or
            // non-parallel directions leave the plane as it is.
            if ((point1 - p751).IsParallelTo(plane.ZAxis) == -1)
            {
                plane.Flip();
            }

            GemObject gemObject = this._gemGenerator.GetGemObject(GemShape.Round, GemCompound.None, diameter);
            this.ReplaceWithGem(doc, rhinoObject, gemObject, plane);
            return true;
        }
    }
}

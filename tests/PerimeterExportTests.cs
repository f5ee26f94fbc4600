using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using RalroTia.Contracts;
using RalroTia.Perimeter.Export;
using RalroTia.Project;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The perimeter DXF export through the program's services: the geometry model and u1
    /// of a position, written by ExportFactory and read back as text.
    /// </summary>
    public class PerimeterExportTests
    {
        /// <summary>
        /// The 300 × 400 column of GeometryTests (u1 at 2d = 416) with the slab edge 100 mm to its
        /// right and a 200 × 100 opening centred 383 mm to its left. u1 runs from the edge along
        /// y = ±616 to x = −150 (400 each), round the quarter arcs about (−150, ±200) and down the
        /// face x = −566, less the part between the tangents from the centre through the opening's
        /// near corners (−283, ±50), which cross that face at y = ±50·566/283 = ±100: 4 lines and
        /// 2 arcs, 1000 + π·416 = 2306.90 long. The slab edge is the line x = 150 + 100 = 250,
        /// 500 past the plan's extent y = ±616 each way. The tangents drawn from the centre end 100
        /// past those corners: (−283, ±50)·(1 + 100/√(283² + 50²)) = (−381.5, ±67.4).
        /// </summary>
        [Fact]
        public void EdgeColumnBesideAnOpeningIsExportedWithItsPerimeterEdgeAndOpening()
        {
            (ServiceContainer services, Position position) = GeometryTests.Column(EColumnLocation.Edge, EColumnEdge.Right, 100, 60);
            RectangularOpening opening = position.Openings.RectangularOpenings.AddNew();
            opening.Center.X[Linear.mm] = -383;
            opening.Center.Y[Linear.mm] = 0;
            opening.Width[Linear.mm] = 200;
            opening.Height[Linear.mm] = 100;
            IGeometryModel model = GeometryTests.Model(services, position);
            IPerimeter u1 = GeometryTests.U1(services, model);
            Assert.Equal(1000 + Math.PI * 416, u1.length, 6);
            string file = Path.GetTempFileName();

            ExportFactory.ExportToDXF(file, model, u1);

            List<Dictionary<int, string>> records = Records(File.ReadAllLines(file));
            File.Delete(file);
            Assert.Equal("EOF", records.Last()[0]);
            Assert.Equal(new[] { "Perimeter" }, records.Where(r => r[0] == "LAYER").Select(r => r[2]));
            List<string> entities = Entities(records.SkipWhile(r => r[0] != "SECTION" || r[2] != "ENTITIES").Skip(1).TakeWhile(r => r[0] != "ENDSEC"));
            Assert.Equal(new[]
            {
                "POLYLINE 5 -150 -200, 150 -200, 150 200, -150 200", // column
                "LINE 1 -150 616, 250 616",                          // u1
                "ARC 1 -150 200 r 416, 90 to 180",
                "LINE 1 -566 100, -566 200",
                "LINE 1 -566 -200, -566 -100",
                "ARC 1 -150 -200 r 416, 180 to 270",
                "LINE 1 -150 -616, 250 -616",
                "LINE 256 250 -1116, 250 1116",                     // slab edge, in the layer's colour
                "POLYLINE 6 -483 -50, -283 -50, -283 50, -483 50",  // opening
                "LINE 1 -381.5 -67.4, 0 0",                          // its tangents
                "LINE 3 -381.5 67.4, 0 0",
            }.OrderBy(e => e, StringComparer.Ordinal), entities.OrderBy(e => e, StringComparer.Ordinal));
        }

        /// <summary>
        /// The DXF's records: each group code 0 with the codes and values up to the next, the first
        /// value of each code kept.
        /// </summary>
        private static List<Dictionary<int, string>> Records(string[] lines)
        {
            var records = new List<Dictionary<int, string>>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                if (code == 0)
                {
                    records.Add(new Dictionary<int, string>());
                }
                if (!records.Last().ContainsKey(code))
                {
                    records.Last()[code] = lines[i + 1].Trim();
                }
            }
            return records;
        }

        /// <summary>
        /// Each entity on layer Perimeter as text: type, colour and points rounded to 0.1 mm, a
        /// line's ends in order of x, then y, a polyline's vertices.
        /// </summary>
        private static List<string> Entities(IEnumerable<Dictionary<int, string>> records)
        {
            var entities = new List<string>();
            string polyline = null;
            var vertices = new List<string>();
            foreach (Dictionary<int, string> r in records)
            {
                Assert.Equal("Perimeter", r[8]);
                switch (r[0])
                {
                    case "LINE":
                        string[] ends = { Point(r, 10), Point(r, 11) };
                        Func<string, int, double> value = (p, i) => double.Parse(p.Split(' ')[i], CultureInfo.InvariantCulture);
                        entities.Add($"LINE {r[62]} " + string.Join(", ", ends.OrderBy(p => value(p, 0)).ThenBy(p => value(p, 1))));
                        break;
                    case "ARC":
                        entities.Add($"ARC {r[62]} {Point(r, 10)} r {Number(r[40])}, {Number(r[50])} to {Number(r[51])}");
                        break;
                    case "POLYLINE":
                        Assert.Equal("1", r[70]); // closed
                        polyline = $"POLYLINE {r[62]} ";
                        vertices.Clear();
                        break;
                    case "VERTEX":
                        vertices.Add(Point(r, 10));
                        break;
                    case "SEQEND":
                        entities.Add(polyline + string.Join(", ", vertices));
                        break;
                    default:
                        entities.Add(r[0]);
                        break;
                }
            }
            return entities;
        }

        private static string Point(Dictionary<int, string> record, int code)
        {
            return Number(record[code]) + " " + Number(record[code + 10]);
        }

        /// <summary>The value rounded to 0.1; adding 0 turns a −0 into 0.</summary>
        private static string Number(string value)
        {
            return (Math.Round(double.Parse(value, CultureInfo.InvariantCulture), 1) + 0.0).ToString(CultureInfo.InvariantCulture);
        }
    }
}

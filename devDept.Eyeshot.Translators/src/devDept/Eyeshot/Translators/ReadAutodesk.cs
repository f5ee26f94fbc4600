/*
 * Converts entities from the DWG database into Eyeshot entities for the ReadAutodesk reader.
 * ApplyEntityProperties copies visibility, layer, lineweight, color, linetype and extended data
 * onto a converted entity, and each entity reader here calls it before returning an entity.
 * ReadSolid3d splits a four-corner solid into a triangle mesh. ReadModelerGeometry and
 * ReadFaceModelData walk a boundary representation's complexes, shells and faces and turn each
 * face into trimmed surfaces. They return either the single surface or a reference to a new block
 * stored in data.importedBlocks. The static helpers normalize dimension text codes, split
 * formatted text into lines with per-line width factors, and orient dimension and OCS planes.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Teigha.BoundaryRepresentation;
using Color = Teigha.Colors.Color;
using Ellipse = devDept.Eyeshot.Entities.Ellipse;

using U = devDept.Geometry.Utility;

namespace devDept.Eyeshot.Translators
{
	/// <summary>
	/// Represents a entry point to read ACAD files.
	/// </summary>
	public partial class ReadAutodesk : ReadFileAsyncWithBlocksAndLayers
	{
		#region Methods
		
		internal void ApplyEntityProperties(IEntity e, EntityAttributes dwgEnt, ReadEntityData data)
		{
			e.Visible = dwgEnt.Visible;

			// data.testLayer is reused as a probe: its Name is set, then Layers.IndexOf finds the
			// index. An unknown layer falls back to index 0, so LayerIndex is never negative.
			data.testLayer.Name = dwgEnt.LayerName;
			e.LayerIndex = Layers.IndexOf(data.testLayer);
			if (e.LayerIndex < 0)
				e.LayerIndex = 0;

			// The index is clamped above, so this read is in range as long as Layers is not empty.
			if (dwgEnt.LineweightEnumValue == Teigha.DatabaseServices.LineWeight.ByLayer)
				e.LineWeight = Layers[e.LayerIndex].LineWeight;
			else
			{
				// Every lineweight value other than ByLayer, including ByBlock, is stored as an
				// entity-level weight.
				e.LineWeightMethod= colorMethodType.byEntity;
                // converts the DWG linewight enum value to a lineweight in millimeters
                e.LineWeight = WriteAutodesk.AutocadEntLineWeigth(dwgEnt.LineweightEnumValue);
			}

			// Set Color			
			if (dwgEnt.Color.IsByBlock)
				e.ColorMethod = colorMethodType.byBlock;
			else if (dwgEnt.Color.IsByLayer)
				e.ColorMethod = colorMethodType.byLayer;
			else // byEntity
			{
				// Only red, green and blue are copied; FromArgb with three arguments gives a fully
				// opaque color.
				e.ColorMethod = colorMethodType.byEntity;
				Color col = dwgEnt.Color;
				e.Color = System.Drawing.Color.FromArgb(col.Red, col.Green, col.Blue);
			}

			// Set LineType
			string LineTypeUpper = dwgEnt.LinetypeName.ToUpper();
			// The name is upper-cased only for comparison against the three fixed names; the
			// imported-linetype lookup uses the original spelling. If nothing matches,
			// LineTypeMethod and LineTypeName keep their previous values.
			if (LineTypeUpper == StringLookup.di(1285109284))
				e.LineTypeMethod = colorMethodType.byBlock;
			else if (LineTypeUpper == StringLookup.di(1285109266))
				e.LineTypeMethod = colorMethodType.byLayer;
			else if (LineTypeUpper == StringLookup.di(1285109248))
			{
				e.LineTypeMethod = colorMethodType.byEntity;
				e.LineTypeName = null;
			}
			else if (data.importedLinetypes.ContainsKey(dwgEnt.LinetypeName))
			{
				e.LineTypeMethod = colorMethodType.byEntity;
				e.LineTypeName = dwgEnt.LinetypeName;
			}

            // The double scale is narrowed to float.
            e.LineTypeScale = (float)dwgEnt.LinetypeScale;

            if (dwgEnt.XData != null)
            {
				// Only the buffer returned for an empty application name is read. Each TypedValue
				// becomes a (TypeCode, Value) pair in order.
				Teigha.DatabaseServices.ResultBuffer rb = dwgEnt.GetXDataForApplication(string.Empty);
                e.XData = new List<KeyValuePair<short, object>>();
	             
				Teigha.DatabaseServices.ResultBufferEnumerator enumerator = rb.GetEnumerator();
                while (enumerator.MoveNext())
                {
					Teigha.DatabaseServices.TypedValue data1 = enumerator.Current;

                    ((List<KeyValuePair<short, object>>)e.XData).Add(new KeyValuePair<short, object>(data1.TypeCode, data1.Value));
                }
                // An empty pair list is replaced by null, so entities without data carry no list.
                if (((List<KeyValuePair<short, object>>)e.XData).Count == 0)
                    e.XData = null;
            }
		}

		/// <summary>
		/// Reads the four corner points of a Solid into a mesh and splits them into two triangles.
		/// A fifth vertex is added when a pair of opposite segments crosses.
		/// </summary>
		private Entity ReadSolid3d(Teigha.DatabaseServices.Entity ent, ReadEntityData data)
		{
			Point3D[] vertC;

			Teigha.DatabaseServices.Solid solid = ent as Teigha.DatabaseServices.Solid;

			Entities.Mesh mesh = new Entities.Mesh();
			mesh.Vertices = new Point3D[4];
			for (short i = 0; i < 4; i++)
				mesh.Vertices[i] = new Point3D(solid.GetPointAt(i).ToArray());

			// rettango stays true when the normal is parallel to world Z. In that case vertC is
			// the same array as mesh.Vertices and the 2D tests use the raw X and Y values.
			bool rettango = true;

			Plane plane = new Plane(mesh.Vertices[0], new Vector3D(solid.Normal.X, solid.Normal.Y, solid.Normal.Z));

			vertC = mesh.Vertices;

			if (!Vector3D.AreParallel(plane.AxisZ, Vector3D.AxisZ))
			{
				rettango = false;

				// For a tilted solid, the corners are aligned into world XY so the 2D segment
				// tests see their in-plane shape. mesh.Vertices keeps the original points.
				Align3D align = new Align3D(plane, Plane.XY);
				vertC = new Point3D[mesh.Vertices.Length];
				for (int j = 0; j < 4; j++)
					vertC[j] = align * mesh.Vertices[j];
			}

			Point2D inter;
			Segment2D seg1 = new Segment2D(vertC[0], vertC[2]);
			Segment2D seg2 = new Segment2D(vertC[1], vertC[3]);
			if (Segment2D.Intersection(seg1,seg2, out inter))
			{
				// Without rotation the crossing point takes the corners' height. With rotation it is placed
				// back on the solid's plane.
				Point3D newVert = rettango ? new Point3D(inter.X,inter.Y,vertC[0].Z) : plane.PointAt(inter);
				// Corners (0,0),(1,0),(1,1),(0,1) give crossing segments 0-2 and 1-3 at (0.5,0.5).
				// That point becomes vertex 4, and triangles (0,1,4) and (2,3,4) join it to sides
				// 0-1 and 2-3.
				mesh.Vertices = new Point3D[]{mesh.Vertices[0], mesh.Vertices[1], mesh.Vertices[2], mesh.Vertices[3], newVert};
				mesh.Triangles = new IndexTriangle[]{new IndexTriangle(0,1,4),new IndexTriangle(2,3,4)};
			}
			else
			{
				Segment2D seg3 = new Segment2D(vertC[0], vertC[1]);
				Segment2D seg4 = new Segment2D(vertC[2], vertC[3]);

				// Second check: sides 0-1 and 2-3 cross. The triangles then join the crossing
				// point to sides 0-2 and 1-3.
				if (Segment2D.Intersection(seg3, seg4, out inter))
				{
					Point3D newVert = rettango ? new Point3D(inter.X, inter.Y, vertC[0].Z) : plane.PointAt(inter);
					mesh.Vertices = new Point3D[] { mesh.Vertices[0], mesh.Vertices[1], mesh.Vertices[2], mesh.Vertices[3], newVert };
					mesh.Triangles = new IndexTriangle[] { new IndexTriangle(0, 2, 4), new IndexTriangle(1, 3, 4) };
				}
				else
				{
					// Neither pair crosses, as with corners (0,0),(1,0),(0,1),(1,1). The split is
					// chosen by whether any corner falls inside triangle (0,1,3) or (0,3,2).
					bool test = false;

					foreach(Point3D p in vertC)
					{
						if (U.PointInTriangle(p.X, p.Y, vertC[0].X, vertC[0].Y, vertC[1].X, vertC[1].Y, vertC[3].X, vertC[3].Y) ||
							U.PointInTriangle(p.X, p.Y, vertC[0].X, vertC[0].Y, vertC[3].X, vertC[3].Y, vertC[2].X, vertC[2].Y))
						{
							test = true;
							break;
						}
					}
					
					if (!test)
						mesh.Triangles = new IndexTriangle[]{new IndexTriangle(0,1,3), new IndexTriangle(0,3,2)};
					else
						mesh.Triangles = new IndexTriangle[]{new IndexTriangle(1,3,2), new IndexTriangle(0,1,2)};
				}
			}		

			ApplyEntityProperties(mesh, ent, data);

			return mesh;
		}

		/// <summary>
		/// An empty string leaves the matching dimension field unchanged. A null argument throws
		/// when Length is read.
		/// </summary>
		internal static void ApplyDimensionText(Entities.Dimension e, String textPrefix, String textOverride, String textSuffix)
		{
			if (textPrefix.Length > 0)
				e.TextPrefix = NormalizeTextCodes(textPrefix);
			if (textOverride.Length > 0)
				e.TextOverride = NormalizeTextCodes(textOverride);
			if (textSuffix.Length > 0)
				e.TextSuffix = NormalizeTextCodes(textSuffix);
		}

		/// <summary>
		/// Each replacement runs in sequence on the result of the previous one, so the order
		/// matters. Two pairs of codes map onto shared replacements, and four codes are removed
		/// outright.
		/// </summary>
		internal static string NormalizeTextCodes(string s)
		{
			if (s.Contains(StringLookup.di(1285109361)))
				s = s.Replace(StringLookup.di(1285109361), StringLookup.di(1285109371));
			if (s.Contains(StringLookup.di(1285109347)))
				s = s.Replace(StringLookup.di(1285109347), StringLookup.di(1285109371));

			if (s.Contains(StringLookup.di(1285109357)))
				s = s.Replace(StringLookup.di(1285109357), StringLookup.di(1285109335));
			if (s.Contains(StringLookup.di(1285109343)))
				s = s.Replace(StringLookup.di(1285109343), StringLookup.di(1285109335));

			if (s.Contains(StringLookup.di(1285109321)))
				s = s.Replace(StringLookup.di(1285109321), StringLookup.di(1285109171));
			if (s.Contains(StringLookup.di(1285109179)))
				s = s.Replace(StringLookup.di(1285109179), StringLookup.di(1285109171));

			if (s.Contains(StringLookup.di(1285109157)))
				s = s.Replace(StringLookup.di(1285109157), StringLookup.di(1285109167));

			if (s.Contains(StringLookup.di(1285109143)))
				s = s.Replace(StringLookup.di(1285109143), string.Empty);
			if (s.Contains(StringLookup.di(1285109121)))
				s = s.Replace(StringLookup.di(1285109121), string.Empty);
			if (s.Contains(StringLookup.di(1285109131)))
				s = s.Replace(StringLookup.di(1285109131), string.Empty);
			if (s.Contains(StringLookup.di(1285109237)))
				s = s.Replace(StringLookup.di(1285109237), string.Empty);

			// Only the first occurrence of this marker is examined. Its three characters starting
			// two past it are parsed, e.g. a marker at index 0 in a five-character string passes
			// the Length > 4 test and reads characters 2 to 4.
			int idx = s.IndexOf(StringLookup.di(1285109247));
			if (idx != -1 && s.Length > idx + 4)
			{
				string code = s.Substring(idx + 2, 3);
				int i;
				if (int.TryParse(code, out i))
				{
					// Only codes 131 and 223 are replaced, with every occurrence of marker plus
					// code swapped. Non-numeric codes and any other number leave s unchanged.
					switch (i)
					{
						case 131:
							s = s.Replace(StringLookup.di(1285109247) + code, StringLookup.di(1285109224));
							break;
						case 223:
							s = s.Replace(StringLookup.di(1285109247) + code, StringLookup.di(1285109200));
							break;
					}
				}
			}

			return s;
		}

		// returns the lines decoded into text, and a list of doubles which represent the value of the scaling factors for each line (width)
		internal static void ParseTextFormatting(String acString, out List<String> lines, out double[] widthFactors)
		{
			// Braces are dropped. A backslash code sets isCode, which suppresses every character
			// until the next ';'.
			lines = new List<String>();
			int i;
			char ch;
			bool isCode = false;
			// lineCount counts the lines still waiting for a width factor since the last \W code.
			int lineCount = 1; // at least one line

			string tempLine = string.Empty;
			List<double> wFactors = new List<double>();

			bool newLine = true; // this switch determines if we are in the beginning of a new line or are on the same line (using \P)
			for (i = 0; i < acString.Length; i++)
			{
				ch = (char)acString[i];
				switch (ch)
				{
					case '{':
						continue;
					case '}':
						continue;
					case '\\':
					{
						// if we have an escape sensitive character
						if ( i < acString.Length - 1)
						{
							ch = (char)acString[i+1];
							switch (ch)
							{
								case 'F':	// font
								case 'f':
									isCode = true;
									break;
								case 'H': //	text height
									isCode = true;
									break;
								case 'W': //	width factor
									isCode = true;
									
									// Worked case "A\PB\W2;C": \P raises lineCount to 2 and stores
									// "A". \W then drops it to 1 and pads one -1 for line "A",
									// resets it to 0 and adds 2. The result is lines "A","BC" with
									// factors -1, 2.
									int buffIdx = i + 2;
									if (buffIdx < acString.Length)
									{
										// The factor text runs from just after 'W' up to the next
										// ';'.
										string number = acString.Substring(buffIdx, acString.IndexOf(';', buffIdx) - buffIdx);
										
										// if is not a new line, we have to fix the position in the list of scale values
										if (!newLine)
										{
											// When earlier \P codes left lines without a factor,
											// all but the current line are padded with the
											// previous factor before the new one is added.
											lineCount--;
											FixListCount(wFactors, lineCount);
										}
										
										// update flags and stuff
										newLine = false;
										lineCount = 0;

										// some DWG files have this weird 'x' at the end of the line
										if (number[number.Length - 1] == 'x')
											number = number.Substring(0, number.Length - 1);

										wFactors.Add(U.DoubleParse(number));
									}
									break;
								case 'T': //	tracking aka character spacing
									isCode = true;
									break;
								case 'C': //	color
									isCode = true;
									break;
								case 'S': //	stacking
									isCode = true;
									break;
								case 'Q': //	slanting
									isCode = true;
									break;
								case 'A': //	alignment
									isCode = true;
									break;
								case 'L':
								case 'l':// underline
								case 'O':
								case 'o': // overline
									// Underline and overline toggles skip both the backslash and
									// the letter, and nothing is emitted.
									i++;
									continue;
								// A paragraph break closes the current line into lines. It also
								// counts one more line that needs a factor.
								case 'P': // new paragraph (new line)
									newLine = false;
									lineCount++;
									lines.Add(tempLine);
									tempLine = string.Empty;
									i++;
									continue;
								// If the previous character is also a backslash, this backslash is
								// skipped without being read as a paragraph code.
								case 'p':
									
									// if the previous character was a backslash, then this code should not be a format code
									if (i != 0 && acString[i -1] == '\\')
										continue;

									// The first three sequences skip four characters and the next
									// three skip three. Both then enter code mode, so text up to
									// the following ';' is dropped. Any other \p sequence only
									// drops the backslash.
									if (IsInside(i + 2, acString, StringLookup.di(1285109209)) || IsInside(i + 2, acString, StringLookup.di(1285109187)) || IsInside(i + 2, acString, StringLookup.di(1285109197)))
									{
										i = i + 4; // this formatting string usually comes with an extra ';' character
										isCode = true;
										continue;
									}
									else if (IsInside(i + 2, acString, StringLookup.di(1285109047)) || IsInside(i + 2, acString, StringLookup.di(1285109024)) || IsInside(i + 2, acString, StringLookup.di(1285109033)))
									{
										i = i + 3;
										isCode = true;
										continue;
									}
									continue;
							}
						}
						break;
					}
					// A ';' that closes a format code is swallowed; otherwise it is kept as text.
					case ';':
						if (isCode)
						{
							isCode = false;
							continue;
						}
						break;
				}
				if (!isCode)
				{
					
					if (acString[i] == '~')
						tempLine = tempLine.TrimEnd('\\') + StringLookup.di(1285109010); // if is a white space character carachter we have to check for a eventual previous backslash '\\' charater and trim it
					else
						tempLine += ch;
				}
			}

			// Lines after the last \W are padded with its value. With no \W at all, "A\PB" leaves
			// lineCount at 2 and yields two -1 factors.
			FixListCount(wFactors, lineCount);

			lines.Add(tempLine);

			if (wFactors.Count > 0)
				widthFactors = wFactors.ToArray();
			else
				widthFactors = null;
		}

		// returns true if the string 'inside' is withing the bounds of the string 'outside' - starts at the offset given by 'start'
		private static bool IsInside(int start, string outside, string inside)
		{
			// check if the characters in the string fit in the input string
			if (outside.Length - start <= inside.Length)
				return false;

			// More characters than inside's length must remain after start. For example, outside
			// length 10, start 6 and inside length 4 returns false before comparing.
			for (int j = 0; j < inside.Length; j++)
			{
				if (outside[start + j] != inside[j])
					return false;
			}

			return true;
		}

		// pads the list of factors by repeating its last value (or -1 when empty) the given number of times
		private static void FixListCount(List<double> factors, int lineCount)
		{
            // A zero or negative count adds nothing.
            if (lineCount <= 0)
                return;
            
			// -1 marks lines whose width factor is unknown, used when no factor has been read yet.
			double prevFactor = -1f;
			if (factors.Count > 0)
				prevFactor = factors.Last();

			// add the characters
			for (int i = 0; i < lineCount; i++)
				factors.Add(prevFactor);
		}

		// rotates the dimension plane so that it reads correctly once projected on to the XY plane
		static void FixInclinedPlane(Plane dimPlane, Point3D dimStart, Point3D second, Point3D first)
		{
			// align maps the dimension plane's axes onto world X, Y and Z so directions can be
			// measured as XY angles.
			Transformation align = new Transformation();
			align.Rotation(dimPlane.AxisX, dimPlane.AxisY, dimPlane.AxisZ, Plane.XY.AxisX, Plane.XY.AxisY, Plane.XY.AxisZ);
			
			// The in-plane perpendicular to second-first gives the reading direction. If the two
			// points coincide, the direction from dimStart to second is used instead.
			Vector3D direction = Vector3D.Subtract(second, first);
			Vector3D projected;
			if (!direction.IsZero)
			{
				direction.Normalize();
				Vector3D projection = Vector3D.Cross(direction, dimPlane.AxisZ);
				projected = align * projection;
			}
			else
			{
				Vector3D dimN = Vector3D.Subtract(second, dimStart);
				dimN.Normalize();
				projected = align * dimN;
			}

			// The angle is wrapped into 0..2π. For example, -π/2 gets 2π added once and becomes
			// 3π/2.
			double angle = projected.AngleInXY;
			if (angle < 0)
				angle += Math.Ceiling(Math.Abs(angle) / (Math.PI *2.0)) * (Math.PI * 2.0);

			if (angle > (Math.PI * 2.0))
				angle -= Math.Floor(angle / (Math.PI * 2.0)) * (Math.PI * 2.0);

			// Angles strictly between 3π/4 and 7π/4 rotate by angle+π, e.g. 3π/2 rotates by 5π/2.
			// Other nonzero angles rotate by the angle itself.
			if (angle > Math.PI / 4.0 * 3.0 && angle < Math.PI / 4.0 * 7.0 )
			{
				dimPlane.Rotate(angle + Math.PI, dimPlane.AxisZ, dimPlane.Origin);
			}
			else if (angle != 0)
				dimPlane.Rotate(angle, dimPlane.AxisZ, dimPlane.Origin);
		}

		
		/// <summary>
		/// Returns a plane at the world origin. Its X and Y axes come from
		/// Transformation.AutocadOCS for the given normal.
		/// </summary>
		internal static Plane PlaneFromOcsNormal(double[] normal)
		{
			Vector3D ax; Vector3D ay;
			Transformation.AutocadOCS(new Vector3D(normal), out ax, out ay);
			return new Plane(Point3D.Origin, ax, ay);
		}

		/// <summary>
		/// Converts every face through its NURBS form, whatever the face's surface type. The block
		/// name is reserved before the faces are read.
		/// </summary>
		Entity ReadModelerGeometry(Teigha.DatabaseServices.Entity ent, ReadEntityData data)
		{
			string txName = UtilityEx.GetUnusedBlockName(StringLookup.di(1285109018), data.importedBlocks);

			BlockEx txBlock = new BlockEx();
			bool transformed;
			Transformation matrix;
			Teigha.BoundaryRepresentation.Brep brep = GetBRepFromEntity(ent, out transformed, out matrix);
			foreach (Teigha.BoundaryRepresentation.Complex complex in brep.Complexes)
			{
				foreach (Teigha.BoundaryRepresentation.Shell shell in complex.Shells)
				{
					foreach (Teigha.BoundaryRepresentation.Face brFace in shell.Faces)
					{
						List<ICurve> trims = new List<ICurve>();
						// If the first parsed trim is open, the trims are dropped and the face
						// surface is built untrimmed.
						ParseFaceTrimsSimple(brFace, trims, Simplify, errorLog, GetEntityHandle(ent));
						
						if (!trims[0].IsClosed)
							trims = new List<ICurve>();

						Teigha.Geometry.Surface surf = brFace.GetSurfaceAsNurb();
						Surface[] ents = GetNurbSurface(surf, trims);

						if (ents != null)
						{
							// Surfaces are moved by the brep's own transformation when it has one.
							foreach (Entities.Surface s in ents)
								if (transformed)
									s.TransformBy(matrix);

							txBlock.Entities.AddRange(ents);
						}
					}
				}
			}

			// Several surfaces are stored as a new block, referenced at the origin with unit scale
			// and zero rotation. One surface is returned directly, and none gives null.
			if (txBlock.Entities.Count > 1)
			{
				data.importedBlocks.Add(txName, txBlock);
				BlockReference br = new BlockReference(0, 0, 0, txName, 1, 1, 1, 0);
				ApplyEntityProperties(br, ent, data);
				return br;
			}
            else if (txBlock.Entities.Count == 1)
            {
                ApplyEntityProperties(txBlock.Entities[0], ent, data);
                return txBlock.Entities[0];
            }
            else
                return null;
        }

		/// <summary>
		/// The 4x4 matrix is copied element by element. matrix stays null when there is no
		/// transformation, so callers test transformed first.
		/// </summary>
		static Teigha.BoundaryRepresentation.Brep GetBRepFromEntity(Teigha.DatabaseServices.Entity ent, out bool transformed, out Transformation matrix)
		{
			Teigha.BoundaryRepresentation.Brep brep = new Teigha.BoundaryRepresentation.Brep(ent);
			matrix = null;
			Teigha.Geometry.Matrix3d acMatrix;
			transformed = brep.HasTransformation(out acMatrix);

			if (transformed)
			{
				matrix = new Transformation();
				for (int col = 0; col < 4; col++)
					for (int row = 0; row < 4; row++)
						matrix[row, col] = acMatrix[row, col];
			}

			return brep;
		}

		/// <summary>
		/// Creates a Cone, Sphere, Torus, Plane, NURBS, based on the given data
		/// </summary>
		Entity ReadFaceModelData(Teigha.DatabaseServices.Entity ent, ReadEntityData data)
		{
			long entHandle = GetEntityHandle(ent);

			// The block name is a fixed prefix followed by the entity handle.
			string name = StringLookup.di(1285109006) + entHandle;
			BlockEx brBlock = new BlockEx();
			bool transformed;
			Transformation matrix;
			// The brep is disposed once all faces are converted and the result is chosen.
			using (Teigha.BoundaryRepresentation.Brep brep = GetBRepFromEntity(ent, out transformed, out matrix))
			{
				int i = 0;
				foreach (Teigha.BoundaryRepresentation.Complex complex in brep.Complexes)
				{
					try
					{
						int sh = 0;
						foreach (Teigha.BoundaryRepresentation.Shell shell in complex.Shells)
						{
							try
							{
								int c = 0;
								foreach (Teigha.BoundaryRepresentation.Face brFace in shell.Faces)
								{
									// Each nesting level has its own try. A failing face, shell or
									// complex is logged with the handle and its index, and the
									// loop moves on to the next one.
									try
									{
										List<ICurve> trims = new List<ICurve>();
										ParseFaceTrimsSimple(brFace, trims, Simplify, errorLog, entHandle);
										
										Teigha.Geometry.Surface surf = brFace.Surface;
										Surface[] ents = null;

										// Only faces whose surface is an ExternalBoundedSurface
										// are converted. Others are logged with their face index
										// and skipped.
										if (surf as Teigha.Geometry.ExternalBoundedSurface != null)
											ents = GetSurfaceEntities(surf, trims, brFace.IsOrientToSurface);
										else
			                                errorLog.AppendLine(string.Format(StringLookup.di(1285109117), entHandle, c));

										if (ents != null)
										{
											foreach (Entities.Surface s in ents)
											{
												if (transformed)
													s.TransformBy(matrix);

												// byBlock color makes the surfaces take the color
												// set on the block reference, or on the entity
												// itself when it is returned alone.
												s.ColorMethod = colorMethodType.byBlock;
											}

											brBlock.Entities.AddRange(ents);
										}
									}
									catch (Exception)
									{
			                            errorLog.AppendLine(string.Format(StringLookup.di(1285109070), entHandle, c));
			                        }
									c++;
								}
							}
							catch (Exception)
							{
								errorLog.AppendLine(string.Format(StringLookup.di(1285108890), entHandle, sh));
							}
							sh++;
						}
					}
					catch (Exception)
					{
						errorLog.AppendLine(string.Format(StringLookup.di(1285108967), entHandle, i));
					}
					i++;
				}

				if (brBlock.Entities.Count > 1)
				{
					data.importedBlocks.Add(name, brBlock);
					BlockReference br = new BlockReference(0, 0, 0, name, 1, 1, 1, 0);
					ApplyEntityProperties(br, ent, data);
					return br;
				}
				else if (brBlock.Entities.Count == 1)
				{
					ApplyEntityProperties(brBlock.Entities[0], ent, data);
					return brBlock.Entities[0];
				}
			}

			return null;
		}

		// converts a NURBS surface definition into Eyeshot surfaces trimmed by the given curves
		private Surface[] GetNurbSurface(Teigha.Geometry.Surface surf, List<ICurve> trims)
		{
			// surf must be a NurbSurface; the cast throws otherwise. Weights default to 1 when the
			// definition has none.
			Teigha.Geometry.NurbSurfaceDefinition def = ((Teigha.Geometry.NurbSurface)surf).GetDefinition();

			Point4D[,] controlPoints = new Point4D[def.NumberOfControlPointsInU, def.NumberOfControlPointsInV];

			int row = 0;
			int col = 0;
			int count = def.NumberOfControlPointsInU * def.NumberOfControlPointsInV;
			for (int i = 0; i < count; i++)
			{
				Teigha.Geometry.Point3d pt = def.ControlPoints[i];
				double w = def.Weights.Count > 0 ? def.Weights[i] : 1;
				// Points are stored in homogeneous form (x·w, y·w, z·w, w).
				controlPoints[row, col] = new Point4D(pt.X * w, pt.Y * w, pt.Z * w, w);

				// moves to the next row of control points
				if (col > def.NumberOfControlPointsInV - 2)
				{
					col = -1;
					row++;
				}
				col++;
			}

			double[] uKnots = new double[def.UKnots.Count];
			for (int k = 0; k < def.UKnots.Count; k++)
				uKnots[k] = def.UKnots[k];

			double[] vKnots = new double[def.VKnots.Count];
			for (int k = 0; k < def.VKnots.Count; k++)
				vKnots[k] = def.VKnots[k];

			return new NurbsSurf(def.DegreeInU, uKnots, def.DegreeInV, vKnots, controlPoints, 0).GetSurface(trims.ToArray(), false);
		}

		private Surface[] GetSurfaceEntities(Teigha.Geometry.Surface surf, List<ICurve> trims, bool orientToSurface)
		{
			Teigha.Geometry.ExternalBoundedSurface efSurf = (Teigha.Geometry.ExternalBoundedSurface)surf;

			if (efSurf == null)
				return null;

			// Types are tested in this order and the first match wins: plane, cylinder, cone,
			// sphere, torus, elliptical cylinder, elliptical cone, then NURBS.
			if (efSurf.IsPlane)
				return GetPlaneSurface(efSurf.BaseSurface, trims);
			if (efSurf.IsCylinder)
				return GetCylinderSurface(efSurf.BaseSurface, trims, orientToSurface);
			if (efSurf.IsCone)
				return GetConeSurface(efSurf.BaseSurface, trims, orientToSurface);
			if (efSurf.IsSphere)
				return GetSphereSurface(efSurf.BaseSurface, trims, orientToSurface);
			if (efSurf.IsTorus)
				return GetToroidalSurfaceSurface(efSurf.BaseSurface, trims, orientToSurface);
			if (efSurf.IsEllipCylinder)
			{
				Teigha.Geometry.EllipticalCylinder cyl = (Teigha.Geometry.EllipticalCylinder)efSurf.BaseSurface;

				Point3D center = new Point3D(cyl.Origin.ToArray());
				Vector3D normal = new Vector3D(cyl.MajorAxis.ToArray());

				Plane pl = new Plane(center, normal, new Vector3D(cyl.MinorAxis.ToArray()));
				// The elliptical cylinder is extruded along its axis by the height interval's
				// length. It is then shifted to the interval's lower bound. Trims are not applied.
				Entities.Surface[] els = new Ellipse(pl, Point2D.Origin, cyl.MajorRadius, cyl.MinorRadius).ExtrudeAsSurface(pl.AxisZ * cyl.Height.Length);
				foreach (Entities.Surface st in els) st.Translate(pl.AxisZ * cyl.Height.LowerBound);
				return els;
			}
			if (efSurf.IsEllipCone)
			{
				Teigha.Geometry.EllipticalCone cono = (Teigha.Geometry.EllipticalCone)efSurf.BaseSurface;
				Point3D p = new Point3D(cono.BaseCenter.ToArray());
				Vector3D n = new Vector3D(cono.MajorAxis.ToArray());
				Plane pl = new Plane(p, n, new Vector3D(cono.MinorAxis.ToArray()));
				Ellipse e = new Ellipse(pl, Point2D.Origin, cono.MajorRadius, cono.MinorRadius);
				// The top ellipse is offset by tan(halfAngle) times the height. For example, a 45°
				// half angle and height 2 offset it by 2. The two ellipses are moved to the
				// interval bounds and joined by a ruled surface, with trims ignored.
				double conicity = Math.Tan(cono.HalfAngle) * cono.Height.Length;
				Curve off = (Curve)e.Offset(conicity, pl.AxisZ);
				e.Translate(pl.AxisZ * cono.Height.LowerBound);
				off.Translate(pl.AxisZ * cono.Height.UpperBound);
				return new Entities.Surface[] { Entities.Surface.Ruled(e, off) };
			}

			if (efSurf.BaseSurface as Teigha.Geometry.NurbSurface != null)
				return GetNurbSurface(efSurf.BaseSurface, trims);

            // Any other base surface is logged, and null means no surface is added for the face.
            errorLog.AppendLine(string.Format(StringLookup.di(1285108790), efSurf.BaseSurface));
			return null;
		}
		#endregion

	}
}

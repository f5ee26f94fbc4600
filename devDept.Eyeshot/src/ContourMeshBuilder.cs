/*
 * Builds one polygon per mesh point from the center points of the triangles around it, and cuts
 * that polygon back wherever a mesh segment separates a triangle's center from one of its corners.
 * The constructor runs the whole build. It first stores one center per triangle in vertices at the
 * triangle's brx index. It then flood-fills outward from every segment to flag the triangles whose
 * center is cut off, remembering which segment did it. Finally it walks the triangle fan around
 * each point. Points whose azf is ve.Flat or whose eqh() is zero get the interior walk; the rest
 * get the boundary walk, and only when buildBoundaryPolygons is true. Every crossing or midpoint
 * created along the way is collected in addedVertices and appended to vertices at the end, so each
 * point's eqa equals its index in that array.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;

internal sealed class ContourMeshBuilder : acs
{
	private tc mesh;
	/// <summary>
	/// Centers are indexed by each triangle's brx, followed by the points appended at the end of
	/// Build.
	/// </summary>
	private wh[] vertices;
	private List<ly> polygons;
	/// <summary>
	/// Points created during the walks, in creation order; the list is set to null once Build has
	/// copied them into vertices.
	/// </summary>
	private List<wh> addedVertices;
	/// <summary>
	/// Running count of created points. count + addedCount gives the next free index after the
	/// centers; with 10 triangles, the third created point gets eqa 12.
	/// </summary>
	private int addedCount;
	/// <summary>
	/// Maps a flagged triangle's brw to the segment that cut off its center. The walks look it up
	/// for each triangle whose bsd is true, so such a triangle must have an entry.
	/// </summary>
	private Dictionary<int, ai> blockingSegments;
	private bool buildBoundaryPolygons = true;

	public ContourMeshBuilder(tc mesh) : this(mesh, true)
	{
	}

	/// <summary>
	/// Runs Build at once, so Vertices, Polygons and Edges return finished results right after
	/// construction.
	/// </summary>
	public ContourMeshBuilder(tc mesh, bool buildBoundaryPolygons)
	{
		this.mesh = mesh;
		this.buildBoundaryPolygons = buildBoundaryPolygons;
		Build();
	}

	public wh[] Vertices()
	{
		return vertices;
	}

	public ICollection<ly> Polygons()
	{
		return polygons;
	}

	/// <summary>
	/// Builds a new edge list on every call.
	/// </summary>
	public IEnumerable<qj> Edges()
	{
		return BuildEdges();
	}

	private void Build()
	{
		mesh.__n50be2516932dfc4612ee70c0();
		mesh.ece();
		polygons = new List<ly>(mesh.eaw.Count);
		vertices = new wh[mesh.eau.Count];
		addedVertices = new List<wh>(mesh.eav.Count * 4);
		// The order matters: MarkBlockedTriangles tests segments against the stored centers, and
		// both walks read the centers and the bsd flags.
		ComputeCircumcenters();
		MarkBlockedTriangles();
		foreach (bz current in mesh.eaw.Values)
		{
			if (current.azf == ve.Flat || current.eqh() == 0)
			{
				BuildInteriorPolygon(current);
			}
			else if (buildBoundaryPolygons)
			{
				BuildBoundaryPolygon(current);
			}
		}
		// Appending after the walks keeps each created point at index eqa, because eqa was
		// assigned as eau.Count plus the point's position in addedVertices.
		int num = vertices.Length;
		Array.Resize<wh>(ref this.vertices, num + addedVertices.Count);
		for (int i = 0; i < addedVertices.Count; i++)
		{
			vertices[num + i] = addedVertices[i];
		}
		addedVertices.Clear();
		addedVertices = null;
	}

	/// <summary>
	/// For every triangle, stores the point uh.eir returns for its three corners at index brx, and
	/// tags that point's eqa with the same index.
	/// </summary>
	private void ComputeCircumcenters()
	{
		ack triangle = default(ack);
		double xi = 0.0;
		double eta = 0.0;
		foreach (gx current in mesh.eau.Values)
		{
			triangle.fzb = current;
			wh center = uh.eir(triangle.fzp(), triangle.fzq(), triangle.fzr(), ref xi, ref eta);
			center.eqa = current.brx;
			vertices[current.brx] = center;
		}
	}

	/// <summary>
	/// Clears every triangle's bsd flag, then seeds a stack for each segment and spreads outward. A
	/// popped triangle that IsBlocked reports gets bsd set, is mapped to the segment, and pushes
	/// its unflagged real neighbors across sides whose ffj.apt is -1. A triangle that is not
	/// blocked ends the spread on its branch. Seeding and pushing both skip flagged triangles, so a
	/// triangle flagged by one segment is not taken up again by a later one.
	/// </summary>
	private void MarkBlockedTriangles()
	{
		blockingSegments = new Dictionary<int, ai>();
		ack triangle = default(ack);
		ack neighbor = default(ack);
		yz segment = default(yz);
		yz side = default(yz);
		foreach (gx current in mesh.eau.Values)
		{
			current.bsd = false;
		}
		foreach (ai current2 in mesh.eav.Values)
		{
			Stack<gx> stack = new Stack<gx>();
			segment.ffj = current2;
			segment.ffk = 0;
			// The segment is queried before and after segment.ffm(), and the triangle found each
			// time is pushed if it is real (brx not -1) and unflagged.
			segment.ffl(ref triangle);
			if (triangle.fzb.brx != -1 && !triangle.fzb.bsd)
			{
				stack.Push(triangle.fzb);
			}
			segment.ffm();
			segment.ffl(ref triangle);
			if (triangle.fzb.brx != -1 && !triangle.fzb.bsd)
			{
				stack.Push(triangle.fzb);
			}
			while (stack.Count > 0)
			{
				triangle.fzb = stack.Pop();
				triangle.fzc = 0;
				if (IsBlocked(ref triangle, ref segment))
				{
					triangle.fzb.bsd = true;
					blockingSegments.Add(triangle.fzb.brw, segment.ffj);
					triangle.fzc = 0;
					while (triangle.fzc < 3)
					{
						triangle.fzf(ref neighbor);
						neighbor.fzf(ref side);
						if (neighbor.fzb.brx != -1 && !neighbor.fzb.bsd && side.ffj.apt == -1)
						{
							stack.Push(neighbor.fzb);
						}
						triangle.fzc++;
					}
				}
			}
		}
	}

	/// <summary>
	/// True when the segment crosses the straight path from the triangle's stored center to any of
	/// its three corners. Contacts at exact endpoints do not count, since TryIntersect rejects
	/// shared endpoints.
	/// </summary>
	private bool IsBlocked(ref ack triangle, ref yz segment)
	{
		bz first = triangle.fzp();
		bz second = triangle.fzq();
		bz third = triangle.fzr();
		bz segmentStart = segment.ffo();
		bz segmentEnd = segment.ffp();
		wh center = vertices[triangle.fzb.brx];
		wh crossing;
		return this.TryIntersect(segmentStart, segmentEnd, center, first, out crossing, true) || this.TryIntersect(segmentStart, segmentEnd, center, second, out crossing, true) || this.TryIntersect(segmentStart, segmentEnd, center, third, out crossing, true);
	}

	/// <summary>
	/// Walks the triangles around point from start, taking each consecutive pair (current, next)
	/// until current comes back to start. An unflagged current contributes its center. Where the
	/// link between the two centers is cut by a flagged triangle's segment, the crossing is created
	/// and inserted, so flagged centers are replaced by points on their cutting segments.
	/// </summary>
	private void BuildInteriorPolygon(bz point)
	{
		ly polygon = new ly(point);
		polygons.Add(polygon);
		int count = mesh.eau.Count;
		List<wh> list = new List<wh>();
		ack start = default(ack);
		ack current = default(ack);
		ack next = default(ack);
		yz currentSegment = default(yz);
		yz nextSegment = default(yz);
		point.azg.fzo(ref start);
		// The walk needs start to have point as its first corner; otherwise it throws rather than
		// walk around a different point.
		if (start.fzp() != point)
		{
			throw new Exception("Path.Quadrilaterals");
		}
		start.fzo(ref current);
		start.fzi(ref next);
		do
		{
			wh currentCenter = vertices[current.fzb.brx];
			wh nextCenter = vertices[next.fzb.brx];
			wh crossing;
			if (!current.fzb.bsd)
			{
				list.Add(currentCenter);
				if (next.fzb.bsd)
				{
					nextSegment.ffj = blockingSegments[next.fzb.brw];
					if (this.TryIntersect(nextSegment.ffo(), nextSegment.ffp(), currentCenter, nextCenter, out crossing, true))
					{
						crossing.eqa = count + addedCount++;
						addedVertices.Add(crossing);
						list.Add(crossing);
					}
				}
			}
			else
			{
				currentSegment.ffj = blockingSegments[current.fzb.brw];
				if (!next.fzb.bsd)
				{
					if (this.TryIntersect(currentSegment.ffo(), currentSegment.ffp(), currentCenter, nextCenter, out crossing, true))
					{
						crossing.eqa = count + addedCount++;
						addedVertices.Add(crossing);
						list.Add(crossing);
					}
				}
				else
				{
					nextSegment.ffj = blockingSegments[next.fzb.brw];
					// When both triangles are flagged and ffl reports their segments as not
					// matching, the link is crossed with each segment, adding up to two points.
					// When ffl is true, this step adds nothing.
					if (!currentSegment.ffl(nextSegment))
					{
						if (this.TryIntersect(currentSegment.ffo(), currentSegment.ffp(), currentCenter, nextCenter, out crossing, true))
						{
							crossing.eqa = count + addedCount++;
							addedVertices.Add(crossing);
							list.Add(crossing);
						}
						if (this.TryIntersect(nextSegment.ffo(), nextSegment.ffp(), currentCenter, nextCenter, out crossing, true))
						{
							crossing.eqa = count + addedCount++;
							addedVertices.Add(crossing);
							list.Add(crossing);
						}
					}
				}
			}
			// Advances one step: next becomes current, then next moves on with fzj.
			next.fzo(ref current);
			next.fzj();
		}
		while (!current.fzf(start));
		polygon.cwg(list);
	}

	/// <summary>
	/// Follows the same scheme as BuildInteriorPolygon, but the fan around point may be broken by a
	/// triangle with brx -1. The walk therefore first rotates back to the triangle just after that
	/// gap, and it ends when the next triangle has brx -1.
	/// </summary>
	private void BuildBoundaryPolygon(bz point)
	{
		ly polygon = new ly(point);
		polygons.Add(polygon);
		int count = mesh.eau.Count;
		List<wh> list = new List<wh>();
		ack start = default(ack);
		ack current = default(ack);
		ack next = default(ack);
		ack previous = default(ack);
		yz currentSegment = default(yz);
		yz nextSegment = default(yz);
		point.azg.fzo(ref start);
		if (start.fzp() != point)
		{
			throw new Exception("Path.Hexahedrons");
		}
		start.fzo(ref current);
		start.fzi(ref next);
		start.fzj(ref previous);
		// Rotates backwards with fzk until previous has brx -1 or is back at start. If it returns
		// to start without finding such a triangle, previous stays real and point itself is not
		// added.
		if (previous.fzb.brx != -1)
		{
			while (previous.fzb.brx != -1 && !previous.fzf(start))
			{
				previous.fzo(ref current);
				previous.fzk();
			}
			current.fzo(ref start);
			current.fzi(ref next);
		}
		wh added;
		// Only when a gap was found does point itself become the first corner, copied from its eqb
		// and eqc.
		if (previous.fzb.brx == -1)
		{
			added = new wh(point.eqb, point.eqc);
			added.eqa = count + addedCount++;
			addedVertices.Add(added);
			list.Add(added);
		}
		bz first = current.fzp();
		bz second = current.fzq();
		bz third;
		// The chain opens at the midpoint of current's first two corners; for example, corners
		// (0,0) and (2,4) give (1,2).
		added = new wh((first.eqf() + second.eqf()) / 2.0, (first.eqg() + second.eqg()) / 2.0);
		added.eqa = count + addedCount++;
		addedVertices.Add(added);
		list.Add(added);
		do
		{
			wh currentCenter = vertices[current.fzb.brx];
			// Reaching a triangle with brx -1 ends the chain. The last center (if unflagged) and
			// the midpoint of current's first and third corners are added, and the loop breaks
			// instead of waiting for current to return to start.
			if (next.fzb.brx == -1)
			{
				if (!current.fzb.bsd)
				{
					list.Add(currentCenter);
				}
				first = current.fzp();
				third = current.fzr();
				added = new wh((first.eqf() + third.eqf()) / 2.0, (first.eqg() + third.eqg()) / 2.0);
				added.eqa = count + addedCount++;
				addedVertices.Add(added);
				list.Add(added);
				break;
			}
			wh nextCenter = vertices[next.fzb.brx];
			if (!current.fzb.bsd)
			{
				list.Add(currentCenter);
				if (next.fzb.bsd)
				{
					nextSegment.ffj = blockingSegments[next.fzb.brw];
					if (this.TryIntersect(nextSegment.ffo(), nextSegment.ffp(), currentCenter, nextCenter, out added, true))
					{
						added.eqa = count + addedCount++;
						addedVertices.Add(added);
						list.Add(added);
					}
				}
			}
			else
			{
				currentSegment.ffj = blockingSegments[current.fzb.brw];
				bz segmentStart = currentSegment.ffo();
				bz segmentEnd = currentSegment.ffp();
				if (!next.fzb.bsd)
				{
					// When current is flagged but next is not, the segment is first crossed with
					// the unbounded line from the midpoint of current's second and third corners
					// through its center, and then with the link between the two centers.
					second = current.fzq();
					third = current.fzr();
					wh middle = new wh((second.eqf() + third.eqf()) / 2.0, (second.eqg() + third.eqg()) / 2.0);
					if (this.TryIntersect(segmentStart, segmentEnd, middle, currentCenter, out added, false))
					{
						added.eqa = count + addedCount++;
						addedVertices.Add(added);
						list.Add(added);
					}
					if (this.TryIntersect(segmentStart, segmentEnd, currentCenter, nextCenter, out added, true))
					{
						added.eqa = count + addedCount++;
						addedVertices.Add(added);
						list.Add(added);
					}
				}
				else
				{
					nextSegment.ffj = blockingSegments[next.fzb.brw];
					if (!currentSegment.ffl(nextSegment))
					{
						if (this.TryIntersect(segmentStart, segmentEnd, currentCenter, nextCenter, out added, true))
						{
							added.eqa = count + addedCount++;
							addedVertices.Add(added);
							list.Add(added);
						}
						if (this.TryIntersect(nextSegment.ffo(), nextSegment.ffp(), currentCenter, nextCenter, out added, true))
						{
							added.eqa = count + addedCount++;
							addedVertices.Add(added);
							list.Add(added);
						}
					}
					else
					{
						// Both triangles are flagged and ffl matches their segments, so at most
						// one crossing is added. It comes from the unbounded line from the
						// midpoint of first and second to next's center, where first and second
						// hold whichever corners were last assigned to them.
						wh middle = new wh((first.eqf() + second.eqf()) / 2.0, (first.eqg() + second.eqg()) / 2.0);
						if (this.TryIntersect(segmentStart, segmentEnd, middle, nextCenter, out added, false))
						{
							added.eqa = count + addedCount++;
							addedVertices.Add(added);
							list.Add(added);
						}
					}
				}
			}
			next.fzo(ref current);
			next.fzj();
		}
		while (!current.fzf(start));
		polygon.cwg(list);
	}

	/// <summary>
	/// Translates so that lineStart is the origin, then rotates so that lineStart-to-lineEnd lies
	/// on the positive x axis. After that, y4 and y5 are the signed distances of from and to from
	/// that line, and num3 is where the line through from and to meets it.
	/// </summary>
	private bool TryIntersect(wh lineStart, wh lineEnd, wh from, wh to, out wh crossing, bool bounded)
	{
		crossing = null;
		double x;
		double y;
		double x2 = lineStart.eqf();
		double y2 = lineStart.eqg();
		double x3 = lineEnd.eqf();
		double y3 = lineEnd.eqg();
		double x4 = from.eqf();
		double y4 = from.eqg();
		double x5 = to.eqf();
		double y5 = to.eqg();
		// Zero-length inputs and exactly shared endpoints report no crossing.
		if ((x2 == x3 && y2 == y3) || (x4 == x5 && y4 == y5))
		{
			return false;
		}
		if ((x2 == x4 && y2 == y4) || (x3 == x4 && y3 == y4) || (x2 == x5 && y2 == y5) || (x3 == x5 && y3 == y5))
		{
			return false;
		}
		x3 -= x2;
		y3 -= y2;
		x4 -= x2;
		y4 -= y2;
		x5 -= x2;
		y5 -= y2;
		double num = Math.Sqrt(x3 * x3 + y3 * y3);
		x = x3 / num;
		y = y3 / num;
		double num2 = x4 * x + y4 * y;
		y4 = y4 * x - x4 * y;
		x4 = num2;
		num2 = x5 * x + y5 * y;
		y5 = y5 * x - x5 * y;
		x5 = num2;
		// Two points below the line return false. With bounded, two points on or above it also
		// return false, so a crossing needs from and to on opposite sides; without bounded, the
		// line through from and to may be extended past its ends.
		if ((y4 < 0.0 && y5 < 0.0) || (y4 >= 0.0 && y5 >= 0.0 && bounded))
		{
			return false;
		}
		// For example, lineStart (0,0), lineEnd (4,0), from (1,-1) and to (3,1) give num 4, y4 -1,
		// y5 1 and num3 = 3 + (1-3)*1/2 = 2, so the crossing is (2,0).
		double num3 = x5 + (x4 - x5) * y5 / (y5 - y4);
		// A crossing behind lineStart always fails; one beyond lineEnd fails only when bounded is
		// true.
		if (num3 < 0.0 || (num3 > num && bounded))
		{
			return false;
		}
		crossing = new wh(x2 + num3 * x, y2 + num3 * y);
		return true;
	}

	/// <summary>
	/// For each polygon, joins consecutive corners by their eqe() values, and adds the edge from
	/// the last corner back to the first only when cwj() is true. Four corners yield three edges,
	/// or four with the closing edge; an empty polygon adds nothing.
	/// </summary>
	private IEnumerable<qj> BuildEdges()
	{
		List<qj> list = new List<qj>(Polygons().Count * 2);
		foreach (ly current in Polygons())
		{
			wh first = null;
			wh last = null;
			foreach (wh current2 in current.cwi())
			{
				if (first == null)
				{
					first = current2;
					last = current2;
				}
				else
				{
					list.Add(new zw(last.eqe(), current2.eqe()));
					last = current2;
				}
			}
			if (current.cwj() && first != null)
			{
				list.Add(new zw(last.eqe(), first.eqe()));
			}
		}
		return list;
	}
}

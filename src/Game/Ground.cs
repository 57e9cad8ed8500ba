/*
 * Builds the ground from the edge collider's points. The line renderer traces the edge, the
 * optional polygon collider takes the same outline, and a mesh filled by Triangulator draws the
 * solid surface. ExecuteInEditMode makes Awake and Start run in the editor as well.
 */
using UnityEngine;
using System;

namespace Game
{
	[ExecuteInEditMode]
	public class Ground : MonoBehaviour
	{
		EdgeCollider2D lineCollider;
		PolygonCollider2D polyCollider;
		LineRenderer line;
		
		void Awake ()
		{
			lineCollider = GetComponent<EdgeCollider2D> ();
			polyCollider = GetComponent<PolygonCollider2D> ();
			line = GetComponent<LineRenderer> ();
		}
		
		void Start ()
		{
			RedrawGround ();
		}
		
		void RedrawGround ()
		{
			line.positionCount = lineCollider.pointCount;
			line.SetPositions (toVector3Array (lineCollider.points));

            if (polyCollider != null)
                polyCollider.SetPath(0, lineCollider.points);

			// Triangulator returns indices into this same point array, so the vertices must keep
			// the collider's point order.
			Triangulator tr = new Triangulator (lineCollider.points);
			int[] indices = tr.Triangulate ();
			Vector3[] vertices = toVector3Array (lineCollider.points);
			
			
			Mesh msh = new Mesh ();
			msh.vertices = vertices;
			msh.triangles = indices;
			msh.RecalculateNormals ();
			msh.RecalculateBounds ();
			
			MeshFilter filter = GetComponent<MeshFilter> ();
			if (filter != null) {
				filter.mesh = msh;
				
			}
		}
		
		public static Vector3[] toVector3Array(Vector2[] vectors)
		{
			return Array.ConvertAll<Vector2, Vector3>(vectors, getV3fromV2);
		}

		public static Vector3 getV3fromV2(Vector2 v2)
		{
			return new Vector3(v2.x, v2.y, 0);
		}
	}
}

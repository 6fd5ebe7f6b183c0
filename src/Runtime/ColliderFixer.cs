using UnityEngine;

/// <summary>
/// Straightens the PolygonCollider2D on its GameObject: an edge that is almost upright or almost level
/// becomes exactly so.
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
public class ColliderFixer : MonoBehaviour
{
    public float threshold = 0.1f;

    public void ReAlignVerts()
    {
        PolygonCollider2D polygon = GetComponent<PolygonCollider2D>();

        for (int p = 0; p < polygon.pathCount; p++)
        {
            Vector2[] path = polygon.GetPath(p);

            //a point within threshold of the previous point takes its x or y
            for (int i = 1; i < path.Length; i++)
            {
                if (Mathf.Abs(path[i].x - path[i - 1].x) <= threshold)
                    path[i].x = path[i - 1].x;
                if (Mathf.Abs(path[i].y - path[i - 1].y) <= threshold)
                    path[i].y = path[i - 1].y;
            }

            polygon.SetPath(p, path);
        }
    }
}

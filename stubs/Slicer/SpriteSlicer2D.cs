// Small working replacement for the Sprite Slicer 2D asset: cuts sprites with a box or polygon collider along a line.
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSlicer2D
{
    public static void SliceAllSprites(Vector3 worldStartPoint, Vector3 worldEndPoint)
    {
        List<SpriteSlicer2DSliceInfo> sliceInfo = new List<SpriteSlicer2DSliceInfo>();
        SliceAllSprites(worldStartPoint, worldEndPoint, true, ref sliceInfo);
    }

    public static void SliceAllSprites(Vector3 worldStartPoint, Vector3 worldEndPoint, bool destroySliced, ref List<SpriteSlicer2DSliceInfo> sliceInfo)
    {
        SpriteSlicer2DDemoManager manager = SpriteSlicer2DDemoManager.Instance;
        // The cut is stopped by the game's demo manager and RodScript.CantCut; the Sprite Slicer
        // 2D asset knows neither class.
        if (manager && !manager.isCutEnable)
        {
            return;
        }

        Vector2 s = worldStartPoint;
        Vector2 e = worldEndPoint;
        Vector2 d = e - s;
        if (d.sqrMagnitude < 1e-8f)
        {
            return;
        }

        foreach (SpriteRenderer sr in Object.FindObjectsOfType<SpriteRenderer>())
        {
            GameObject obj = sr.gameObject;
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            RodScript rod = obj.GetComponent<RodScript>();
            if (rod && rod.CantCut)
            {
                continue;
            }

            Collider2D shape = obj.GetComponent<PolygonCollider2D>();
            if (!shape)
            {
                shape = obj.GetComponent<BoxCollider2D>();
            }
            List<Vector2> poly = WorldShape(shape);
            // The line must go right through: both ends outside, and crossing the outline twice.
            if (poly == null || shape.OverlapPoint(s) || shape.OverlapPoint(e))
            {
                continue;
            }

            int n = poly.Count;
            float tMin = float.MaxValue, tMax = float.MinValue;
            for (int i = 0; i < n; i++)
            {
                float t;
                if (Crosses(s, d, poly[i], poly[(i + 1) % n], out t))
                {
                    tMin = Mathf.Min(tMin, t);
                    tMax = Mathf.Max(tMax, t);
                }
            }
            if (tMax - tMin < 1e-6f)
            {
                continue;
            }

            List<Vector2> a = new List<Vector2>();
            List<Vector2> b = new List<Vector2>();
            for (int i = 0; i < n; i++)
            {
                Vector2 p = poly[i], q = poly[(i + 1) % n];
                float sp = Side(d, p - s), sq = Side(d, q - s);
                if (sp >= 0) a.Add(p);
                if (sp <= 0) b.Add(p);
                if (sp * sq < 0)
                {
                    Vector2 x = p + (q - p) * (sp / (sp - sq));
                    a.Add(x);
                    b.Add(x);
                }
            }
            if (a.Count < 3 || b.Count < 3)
            {
                continue;
            }

            SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo();
            info.SlicedObject = obj;
            info.SliceEnterWorldPosition = s + d * tMin;
            info.SliceExitWorldPosition = s + d * tMax;
            // Each half is a full copy of the original and still draws the whole sprite; only its
            // collider is cut, whereas the asset cuts the sprite itself.
            info.ChildObjects.Add(MakeHalf(obj, body, a, "1"));
            info.ChildObjects.Add(MakeHalf(obj, body, b, "2"));
            sliceInfo.Add(info);

            if (destroySliced)
            {
                Object.Destroy(obj);
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }

    // The collider's outline in world space, or null when it has no box or polygon collider.
    static List<Vector2> WorldShape(Collider2D shape)
    {
        Vector2[] pts;
        Vector2 offset;
        PolygonCollider2D pc = shape as PolygonCollider2D;
        BoxCollider2D box = shape as BoxCollider2D;
        if (pc)
        {
            pts = pc.points;
            offset = pc.offset;
        }
        else if (box)
        {
            Vector2 h = box.size / 2;
            pts = new Vector2[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            offset = box.offset;
        }
        else
        {
            return null;
        }

        List<Vector2> world = new List<Vector2>();
        foreach (Vector2 p in pts)
        {
            world.Add(shape.transform.TransformPoint(p + offset));
        }
        return world.Count >= 3 ? world : null;
    }

    static float Side(Vector2 d, Vector2 v)
    {
        return d.x * v.y - d.y * v.x;
    }

    // Whether segment s..s+d meets edge p..q; t is where along the segment (0..1).
    static bool Crosses(Vector2 s, Vector2 d, Vector2 p, Vector2 q, out float t)
    {
        Vector2 r = q - p;
        float den = Side(d, r);
        t = 0;
        if (Mathf.Abs(den) < 1e-10f)
        {
            return false;
        }
        t = Side(p - s, r) / den;
        float u = Side(p - s, d) / den;
        return t >= 0 && t <= 1 && u >= 0 && u <= 1;
    }

    // A copy of the original (same parent, transform, layer, components) whose only collider is its part of the outline.
    static GameObject MakeHalf(GameObject obj, Rigidbody2D body, List<Vector2> worldPoints, string suffix)
    {
        Transform tra = obj.transform;
        GameObject half = Object.Instantiate(obj, tra.parent);
        half.name = obj.name + suffix;

        foreach (Collider2D col in half.GetComponents<Collider2D>())
        {
            Object.DestroyImmediate(col);
        }

        Vector2[] local = new Vector2[worldPoints.Count];
        for (int i = 0; i < local.Length; i++)
        {
            local[i] = tra.InverseTransformPoint(worldPoints[i]);
        }
        PolygonCollider2D part = half.AddComponent<PolygonCollider2D>();
        part.points = local;

        // A half keeps only the hinges whose anchor lies on its own part.
        foreach (HingeJoint2D joint in half.GetComponents<HingeJoint2D>())
        {
            if (!part.OverlapPoint(tra.TransformPoint(joint.anchor)))
            {
                Object.DestroyImmediate(joint);
            }
        }

        // A part without a body falls as a dynamic one; a part with a body keeps its kind and motion.
        Rigidbody2D rb = half.GetComponent<Rigidbody2D>() ?? half.AddComponent<Rigidbody2D>();
        if (body)
        {
            rb.velocity = body.velocity;
            rb.angularVelocity = body.angularVelocity;
        }
        return half;
    }
}

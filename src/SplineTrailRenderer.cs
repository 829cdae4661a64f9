/*
 * Builds a camera-facing ribbon mesh behind the moving object while the mouse button or a single
 * touch is held. LateUpdate records control points from the object's position. discretiseSpline
 * turns them into samples spaced width apart along a Catmull-Rom curve, and one of the two render
 * methods rebuilds the MeshFilter's mesh from those samples each frame. Samples from segments well
 * behind the head are cached between frames, so clear must reset that cache along with the points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class SplineTrailRenderer : MonoBehaviour {
 
    public enum MeshDisposition {
        Continuous,
        Fragmented
    }
 
    public enum ShrinkingTilingMode {
        Proportional,
        Fixed
    }
 
    public MeshDisposition meshDisposition = MeshDisposition.Continuous;
    public ShrinkingTilingMode shrinkingTilingMode;
 
    /// <summary>
    /// When the moving head is farther than this from the previous point, a new head point is
    /// appended.
    /// </summary>
    public float distanceMax = 1f;
 
    public float height = 0.5f; //height of the trail
    public float width = 0.1f; //width of one particle
 
    /// <summary>
    /// Taper lengths: thickness grows by 1 per this many units away from the tail (Begin) and from
    /// the head (End), capped at height. With height 0.5 and a length of 5, full thickness comes
    /// 2.5 units in.
    /// </summary>
    public float shrinkingLengthBegin = 5f;
    public float shrinkingLengthEnd = 5f;
    public Vector3 normal = new Vector3();
    public float splinePrecision = 0.01f;
    /// <summary>
    /// Samples more than this far behind the head are dropped from the mesh, and the tail taper
    /// then starts at that cut-off.
    /// </summary>
    public float fadeDistance = 50f;
 
    /// <summary>
    /// Cache for discretiseSpline: the first control segment still to recompute, the number of
    /// samples kept, and the arc length into that segment where the next sample is due.
    /// </summary>
    private int startPoint;
    private int splinePoint;
    private float lastDistance;
 
    private List<Vector3> points = new List<Vector3>();
    /// <summary>
    /// Parallel per-sample lists kept at the same length: position, unit tangent, unit normal and
    /// distance.
    /// </summary>
    private List<Vector3> positions = new List<Vector3>();
    private List<Vector3> tangents = new List<Vector3>();
    private List<Vector3> normals = new List<Vector3>();
    private List<float> distances = new List<float>();
 
    // Use this for initialization
    void Start () {
    }
 
    void LateUpdate () {
        // Only sampling needs input; rendering still runs every frame, so the trail stays visible
        // after release.
        if (Input.GetMouseButton(0) || Input.touchCount == 1) {
            if (points.Count == 0) {
                // Two copies give one fixed point and one moving head, the minimum for a segment.
                points.Add(transform.position);
                points.Add(transform.position);
            }
            else {
                // The head tracks the object, so with distanceMax 1 a point is left behind about
                // every unit of travel.
                points [points.Count - 1] = transform.position;
                float distance = Vector3.Distance(points[points.Count - 1], points[points.Count - 2]);
                if (distance > distanceMax)
                {
                    points.Add(transform.position);
                }
            }
        }
 
        if (this.meshDisposition == MeshDisposition.Continuous)
        {
            this.renderContinuousSpline();
        }
        else
        {
            this.renderFragmentedSpline();
        }
    }
 
    /// <summary>
    /// Resets the cache too, because otherwise startPoint and splinePoint would index past the
    /// shortened lists.
    /// </summary>
    public void clear () {
        points.Clear();
        positions.Clear();
        tangents.Clear();
        normals.Clear();
        distances.Clear();
        startPoint = 0;
        splinePoint = 0;
        lastDistance = 0;
 
        Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        mesh.Clear();
    }
 
    // Number of leading samples more than fadeDistance behind the head (never drawn, given no quad).
    private int samplesBeyondFade()
    {
        int skipped = 0;
        while (skipped < this.positions.Count - 1 && this.distances[this.positions.Count - 1] - this.distances[skipped] > this.fadeDistance) skipped++;
        return skipped;
    }

    private void renderContinuousSpline()
    {
        discretiseSpline(width, Camera.main.transform.position, splinePrecision);
        // Samples more than fadeDistance behind the head are not drawn and get no quad, so a long
        // trail keeps the mesh within Unity's 16-bit vertex indices.
        int skipped = samplesBeyondFade();
        int particleAmount = this.positions.Count - skipped;
        // The unused last quad keeps zeroed entries, so its triangles all use vertex 0 and cover
        // no area.
        Vector3[] vertices = new Vector3[particleAmount * 4];
        int[] triangles = new int[particleAmount * 6];
        Vector2[] uvs = new Vector2[particleAmount * 4];
 
        int pCount = positions.Count;
 
        for (int i = 0; i < pCount - 1; i++)
        {
            // This is the same test as samplesBeyondFade, so the skipped samples are exactly the
            // first skipped ones and particleIndex starts at 0.
            if (this.distances[pCount - 1] - this.distances[i] > this.fadeDistance)
            {
                continue;
            }
            // 1 Particle - 4 Vertices, 2 Triangles, 6 Indices
            int particleIndex = i - skipped;
            // Tail taper. Once the trail reaches fadeDistance, it is measured from the cut-off
            // (head minus fadeDistance), so the new tail is also thin. For example, head 60, fade
            // 50 and sample 12 give (12-10)/5 = 0.4.
            float currentScalingBegin = this.distances[i] / this.shrinkingLengthBegin;
            if (this.distances[pCount - 1] >= this.fadeDistance) {
                currentScalingBegin = (this.distances[i] - this.distances[pCount - 1] + this.fadeDistance) / this.shrinkingLengthBegin;
            }
            // Takes the smaller of the tail and head tapers, clamped to 0..height, so the head
            // sample gets 0.
            float currentScaling = Mathf.Clamp(Mathf.Min(currentScalingBegin, (this.distances[pCount - 1] - this.distances[i]) / this.shrinkingLengthEnd), 0f, this.height);
            // The same is done for sample i+1, so neighbouring quads share edge widths and the
            // strip has no steps.
            float nextScalingBegin = this.distances[i + 1] / this.shrinkingLengthBegin;
            if (this.distances[pCount - 1] >= this.fadeDistance) {
                nextScalingBegin = (this.distances[i + 1] - this.distances[pCount - 1] + this.fadeDistance) / this.shrinkingLengthBegin;
            }
            float nextScaling = Mathf.Clamp(Mathf.Min(nextScalingBegin, (this.distances[pCount - 1] - this.distances[i + 1]) / this.shrinkingLengthEnd), 0f, this.height);
 
            // Vertices
            vertices[particleIndex * 4] = this.positions[i] - transform.position + this.normals[i] * currentScaling * 0.5f;
            vertices[particleIndex * 4 + 1] = this.positions[i] - transform.position - this.normals[i] * currentScaling * 0.5f;
            vertices[particleIndex * 4 + 2] = this.positions[i + 1] - transform.position + this.normals[i + 1] * nextScaling * 0.5f;
            vertices[particleIndex * 4 + 3] = this.positions[i + 1] - transform.position - this.normals[i + 1] * nextScaling * 0.5f;
 
            // Triangles
            triangles[particleIndex * 6] = particleIndex * 4;
            triangles[particleIndex * 6 + 1] = particleIndex * 4 + 1;
            triangles[particleIndex * 6 + 2] = particleIndex * 4 + 2;
            triangles[particleIndex * 6 + 3] = particleIndex * 4 + 2;
            triangles[particleIndex * 6 + 4] = particleIndex * 4 + 1;
            triangles[particleIndex * 6 + 5] = particleIndex * 4 + 3;
 
            // UVs
            uvs[particleIndex * 4] = new Vector2(this.distances[i], 1);
            uvs[particleIndex * 4 + 1] = new Vector2(this.distances[i], 0);
            uvs[particleIndex * 4 + 2] = new Vector2(this.distances[i + 1], 1);
            uvs[particleIndex * 4 + 3] = new Vector2(this.distances[i + 1], 0);
 
            Debug.DrawLine(this.positions[i], this.positions[i + 1], Color.clear);
        }
 
        Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        // Clearing first keeps the old triangles from indexing past a shorter new vertex array;
        // vertices are set before triangles for the same reason.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
    }
 
    private void renderFragmentedSpline()
    {
        this.discretiseSpline(this.width, Camera.main.transform.position, this.splinePrecision);
        int skipped = samplesBeyondFade();
        int particleAmount = this.positions.Count - skipped;
        Vector3[] vertices = new Vector3[particleAmount * 4];
        int[] triangles = new int[particleAmount * 6];
        Vector2[] uvs = new Vector2[particleAmount * 4];
 
        int pCount = positions.Count;
 
        for (int i = 0; i < pCount - 1; i++)
        {
            if (this.distances[pCount - 1] - this.distances[i] > this.fadeDistance)
            {
                continue;
            }
            // 1 Particle - 4 Vertices, 2 Triangles, 6 Indices
            int particleIndex = i - skipped;
            float currentScalingBegin = this.distances[i] / this.shrinkingLengthBegin;
            if (this.distances[pCount - 1] >= this.fadeDistance) {
                currentScalingBegin = (this.distances[i] - this.distances[pCount - 1] + this.fadeDistance) / this.shrinkingLengthBegin;
            }
            float currentScaling = Mathf.Clamp(Mathf.Min(currentScalingBegin, (this.distances[pCount - 1] - this.distances[i]) / this.shrinkingLengthEnd), 0f, this.height);
            // Each quad is centred on its sample and is width long along the tangent, matching the
            // sample spacing, so neighbouring quads meet end to end.
            Vector3 offset = this.positions[i] + this.tangents[i] * this.width * -0.5f - transform.position;
 
            // Vertices
            vertices[particleIndex * 4] = offset + this.normals[i] * currentScaling * 0.5f;
            vertices[particleIndex * 4 + 1] = offset - this.normals[i] * currentScaling * 0.5f;
            vertices[particleIndex * 4 + 2] = offset + this.tangents[i] * this.width + this.normals[i] * currentScaling * 0.5f;
            vertices[particleIndex * 4 + 3] = offset + this.tangents[i] * this.width - this.normals[i] * currentScaling * 0.5f;
 
            // Triangles
            triangles[particleIndex * 6] = particleIndex * 4;
            triangles[particleIndex * 6 + 1] = particleIndex * 4 + 1;
            triangles[particleIndex * 6 + 2] = particleIndex * 4 + 2;
            triangles[particleIndex * 6 + 3] = particleIndex * 4 + 2;
            triangles[particleIndex * 6 + 4] = particleIndex * 4 + 1;
            triangles[particleIndex * 6 + 5] = particleIndex * 4 + 3;
 
            // UVs
            uvs[particleIndex * 4] = new Vector2(0, 1);
            uvs[particleIndex * 4 + 1] = new Vector2(0, 0);
            uvs[particleIndex * 4 + 2] = new Vector2(1, 1);
            uvs[particleIndex * 4 + 3] = new Vector2(1, 0);
 
            Debug.DrawLine(this.positions[i], this.positions[i + 1], Color.clear);
        }
 
        Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
    }
 
    /// <summary>
    /// Drops samples past the cached count, then walks segments from startPoint in t steps of
    /// epsilon. A sample is added each time the running arc length passes the next threshold, which
    /// then moves on by width. camPos orients the normals.
    /// </summary>
    public void discretiseSpline(float width, Vector3 camPos , float epsilon = 0.01f) {
        positions.RemoveRange(splinePoint, positions.Count - splinePoint);
        tangents.RemoveRange(splinePoint, tangents.Count - splinePoint);
        normals.RemoveRange(splinePoint, normals.Count - splinePoint);
        distances.RemoveRange(splinePoint, distances.Count - splinePoint);
 
        float length = 0f;
        float lastSplinePoint = 0f;
        if (distances.Count > 0)
        {
            lastSplinePoint = lastDistance;
        }
 
        int pCount = points.Count;
        for (int i = startPoint; i < pCount - 1; i++) {
            // Checkpoint ten points before the end: earlier segments read only points that no
            // longer change, so their samples are kept. lastDistance is the next threshold
            // relative to this segment's start; for example, length 3.95 and threshold 4.0 give
            // 0.05, so the resumed walk samples at the same spot.
            if (i == points.Count - 10) {
                startPoint = i;
                splinePoint = positions.Count;
                lastDistance = (lastSplinePoint - length);
            }
 
            Vector3 p0 = points[i];
            // i+1 is always in range; missing neighbours repeat the last point, so the curve still
            // ends at the head.
            Vector3 p1 = (i + 1 >= pCount ? p0 : points[i + 1]);
            Vector3 p2 = (i + 2 >= pCount ? p1 : points[i + 2]);
            Vector3 p3 = (i + 3 >= pCount ? p2 : points[i + 3]);
 
            Vector3 lastPoint = findSplinePoint(p0, p1, p2, p3, 0);
 
            for (float t = 0; t <= 1; t += epsilon) {
                Vector3 newPoint = findSplinePoint(p0, p1, p2, p3, t);
                length += Mathf.Abs((newPoint - lastPoint).magnitude);
                // At most one sample is taken per t step, so a step longer than width lets the
                // samples lag behind the true arc length.
                if (length >= lastSplinePoint) {
                    Vector3 newTangent = findSplineTangent(p0, p1, p2, p3, t).normalized;
                    // The normal is perpendicular to both the tangent and the view ray, so the
                    // ribbon's width faces the camera; it is zero when the trail points along the
                    // view ray.
                    Vector3 newNormal = Vector3.Cross(newTangent, (newPoint - camPos).normalized);
                    newNormal.Normalize();
                    positions.Add(newPoint);
                    tangents.Add(newTangent);
                    normals.Add(newNormal);
                    // Distance counts samples times width: 0, width, 2*width, and so on.
                    distances.Add(distances.Count > 0 ? distances[distances.Count - 1] + width : 0);
                    lastSplinePoint += width;
                }
                lastPoint = newPoint;
            }
        }
    }
 
 
    /// <summary>
    /// Uniform Catmull-Rom running from p1 at t=0 to p2 at t=1, with p0 and p3 shaping the ends; at
    /// t=0 only 0.5*2*p1 = p1 remains.
    /// </summary>
    public static Vector3 findSplinePoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        Vector3 vec = new Vector3();
        float newT = t * t;
        float newT2 = newT * t;
 
        vec.x = 0.5f * ((2 * p1.x) + (-p0.x + p2.x) * t + (2 * p0.x - 5 * p1.x + 4 * p2.x - p3.x) * newT
            + (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) * newT2);
 
            vec.y = 0.5f * ((2 * p1.y) + (-p0.y + p2.y) * t + (2 * p0.y - 5 * p1.y + 4 * p2.y - p3.y) * newT
                + (-p0.y + 3 * p1.y - 3 * p2.y + p3.y) * newT2);
 
                vec.z = 0.5f * ((2 * p1.z) + (-p0.z + p2.z) * t + (2 * p0.z - 5 * p1.z + 4 * p2.z - p3.z) * newT
                    + (-p0.z + 3 * p1.z - 3 * p2.z + p3.z) * newT2);
 
                    return vec;
                }
 
                /// <summary>
                /// Unnormalised derivative of findSplinePoint in t, where the cubic coefficients
                /// times 0.5*3 give 1.5; at t=0 it equals (p2-p0)/2.
                /// </summary>
                public static Vector3 findSplineTangent (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
                    Vector3 vec = new Vector3();
                    float newT = t * t;
 
                    vec.x = 0.5f * (-p0.x + p2.x) + (2 * p0.x - 5 * p1.x + 4 * p2.x - p3.x) * t + (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) * newT * 1.5f;
 
                    vec.y = 0.5f * (-p0.y + p2.y) + (2 * p0.y - 5 * p1.y + 4 * p2.y - p3.y) * t + (-p0.y + 3 * p1.y - 3 * p2.y + p3.y) * newT * 1.5f;
 
                    vec.z = 0.5f * (-p0.z + p2.z) + (2 * p0.z - 5 * p1.z + 4 * p2.z - p3.z) * t + (-p0.z + 3 * p1.z - 3 * p2.z + p3.z) * newT * 1.5f;
 
                    return vec;
                }
}

/*
 * Builds a Catmull-Rom style curve through control points that are added one at a time, and keeps
 * a sampled polyline of it for lookups and gizmo drawing. Each AddSplinePoint call resets the
 * segment width _Delta to 1 / count. From the second point on, it calls RePlot, which samples only
 * the newest segment, appends those samples to Spline and records the segment's summed length in
 * _Distance. GetInterpolatedSplinePoint maps a global parameter t to a segment and a local
 * parameter. GetYSpline reads a y value by linear interpolation over the stored samples.
 */
using UnityEngine;
using System.Collections.Generic;

public class mtaSpline {
    private mtaSpline() { }

    /// <summary>
    /// The parameterless constructor is private, so this one must be used; it seeds _Distance with
    /// a zero entry before any control point exists.
    /// </summary>
    public mtaSpline(int iPlotResolution) {
        Spline = new List<Vector3>();
        Direction = new List<Vector3>();

        PlotResolution = iPlotResolution;
        _Distance.Add(0f);
    }

    /// <summary>
    /// Share of the 0..1 parameter range given to one control point, 1 / control point count; for
    /// example, 4 points give 0.25.
    /// </summary>
    float _Delta;
    List<Vector3> _ControlPoints = new List<Vector3>();
    List<float> _Distance = new List<float>();

    public int PlotResolution {
        get;
        set;
    }

    public List<Vector3> Spline {
        get;
        private set;
    }

    public List<Vector3> Direction {
        get;
        private set;
    }

    // Cardinal equation
    static Vector3 Eq(float t, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
        float t2 = t * t;
        float t3 = t2 * t;

        // The four weights sum to 1 for every t. At t = 0 the result is p2 and at t = 1 it is p3,
        // so the curve passes through the two middle points.
        float b1 = 0.5f * (-t3 + 2f * t2 - t);
        float b2 = 0.5f * (3f * t3 - 5f * t2 + 2f);
        float b3 = 0.5f * (-3f * t3 + 4f * t2 + t);
        float b4 = 0.5f * (t3 - t2);

        return (p1 * b1 + p2 * b2 + p3 * b3 + p4 * b4);
    }

    public bool IsValid(int index) {
        // Checks against the sampled Spline list, not the control points, so it stays false until
        // a second control point triggers the first RePlot.
        if (Spline.Count == 0) return false;
        if (index > Spline.Count - 1) return false;

        return true;
    }

    public void AddSplinePoint(Vector3 v) {
        _ControlPoints.Add(v);

        // Samples already stored are not resampled when _Delta shrinks; only the newest segment is
        // sampled with the new width.
        _Delta = 1f / (_ControlPoints.Count);

        // A single point cannot form a segment, so only a zero distance is recorded.
        if (_ControlPoints.Count == 1) _Distance.Add(0);
        else RePlot();
    }

    public Vector3 GetInterpolatedSplinePoint(float t) {
        // With 4 control points _Delta is 0.25, so t = 0.6 gives p = 2, neighbour indices 1, 2, 3,
        // 3 after clamping, and a local parameter of (0.6 - 0.5) / 0.25 = 0.4.
        int p = (int)(t / _Delta);

        int p0 = BOUNDS(p - 1);
        int p1 = BOUNDS(p + 0);
        int p2 = BOUNDS(p + 1);
        int p3 = BOUNDS(p + 2);

        float lt = (t - _Delta * (float)(p)) / _Delta;

        return Eq(lt, _ControlPoints[p0], _ControlPoints[p1], _ControlPoints[p2], _ControlPoints[p3]);
    }

    public float GetYSpline(float x) {
        Vector3 refP = Vector3.zero;
        int refIndex = -1;

        // The backward scan finds the last sample whose x is below the query, then interpolates y
        // toward the next sample. For example, samples (1,2) and (3,6) with x = 2 give l = 0.5 and
        // y = 4.
        for (int i = Spline.Count - 1; i >= 0; i--) {
            if (Spline[i].x < x) {
                refP = Spline[i];
                refIndex = i;
                break;
            }
        }

        // Stays -1 when no sample lies left of x, when the found sample is the last one, or when
        // it equals Vector3.zero.
        float ret = -1;

        if (refP != Vector3.zero && (refP != Spline[Spline.Count - 1])) {
            Vector3 p2 = Spline[refIndex + 1];

            float l = (x - refP.x) / (p2.x - refP.x);

            ret = refP.y + l * (p2.y - refP.y);
        }

        return ret;
    }

    /// <summary>
    /// Clamps into 0..Count-1, so the end segments reuse their edge control point as the missing
    /// neighbour.
    /// </summary>
    private int BOUNDS(int pp) {
        if (pp < 0) pp = 0;
        else if (pp >= _ControlPoints.Count - 1) pp = _ControlPoints.Count - 1;

        return pp;
    }

    public int GetNumPoints() {
        return _ControlPoints.Count;
    }

    public Vector3 GetNthPoint(int n) {
        return _ControlPoints[n];
    }

    void RePlot() {
        int num = GetNumPoints();

        if (num < 2)
            return;

        // With num = 3 and PlotResolution = 10, newRes is 30 and the new segment T = 1 samples tt
        // 10..20, so fl runs 0.333..0.667, which lands in segment p = 1.
        int newRes = (num) * PlotResolution;

        for (int T = num - 2; T < num - 1; T++) {
            // Init distance at iteration to 0
            float fD = 0f;

            for (int t = 0; t <= PlotResolution; t++) {
                // tt places the point along the whole curve; the distance is taken from the point
                // added just before it.
                int tt = T * PlotResolution + t;

                float fl = (float)tt / (float)newRes;

                Vector3 vPos = GetInterpolatedSplinePoint(fl);

                Spline.Add(vPos);

                // The first sample of a segment adds no length, because Spline[Count-2] would then
                // belong to the previous segment.
                if (t > 0) {
                    fD += Vector3.Distance(vPos, Spline[Spline.Count - 2]);
                }
            }

            // One entry per segment, after the seeded zero and the zero added for the first point.
            _Distance.Add(fD);
        }
    }

    /// <summary>
    /// Draws lines and small spheres on the samples, then larger red spheres on the control points,
    /// and restores the Gizmos colour to white at the end.
    /// </summary>
    public void GizmoDraw() {
        Gizmos.color = Color.green;
        for (int i = 1; i < Spline.Count; i++) {
            Gizmos.DrawLine(Spline[i - 1], Spline[i]);
            Gizmos.DrawSphere(Spline[i], 0.05f);
        }

        Gizmos.color = Color.blue;
        for (int i = 0; i < Spline.Count; i++) {
            Gizmos.DrawSphere(Spline[i], 0.05f);
        }

        Gizmos.color = Color.red;
        for (int i = 0; i < _ControlPoints.Count; i++) {
            Gizmos.DrawSphere(_ControlPoints[i], 0.2f);
        }

        Gizmos.color = Color.white;
    }
}

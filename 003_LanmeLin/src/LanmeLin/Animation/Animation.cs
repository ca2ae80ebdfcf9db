#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace LanmeLin.Animation
{
    public class Path
    {
        private List<Vector3> pathPoints;

        public Path()
        {
            pathPoints = new List<Vector3>();
            CreateTestPath();
        }

        public void CreateTestPath()
        {
            AddPoint(new Vector3(0.1f, 0.1f, 0.1f));
            AddPoint(new Vector3(0.5f, 0.1f, 0.5f));
            AddPoint(new Vector3(0.5f, 0.5f, 0.5f));
            AddPoint(new Vector3(0.9f, 0.5f, 0.9f));
        }

        public void AddPoint(Vector3 point)
        {
            pathPoints.Add(point);
        }

        public Vector3 GetPosition(float t)
        {
            if (pathPoints.Count == 0) { return Vector3.Zero; }
            if (pathPoints.Count == 1) { return pathPoints[0]; }
            // If clamping needed, do it outside.
            if (t <= 0f) { return pathPoints[0]; }      // First point at start.
            if (t >= 1f) { return pathPoints[pathPoints.Count - 1]; }    // Last point at end.

            // Number of total intervals between points on path.
            int numIntervals = pathPoints.Count - 1;        // E.g. 3 points, = 2 intervals.
            // Get the starting point found by multiplying (n - 1) to be a 0-based index.
            int index = (int)(numIntervals * t);
            int indexPlusOne = index + 1;
            // The target of t passed in converted back into the range within this interval.
            float normalisedBeginningPointOfCurrentInterval = index * (1f / numIntervals);
            float desiredPointInInterval = (t - normalisedBeginningPointOfCurrentInterval) / (1f/numIntervals);     // The inverse, i.e. dividing by the step size.

            // Get the point required.
            return Vector3.Lerp(pathPoints[index], pathPoints[indexPlusOne], desiredPointInInterval);
        }

        public Vector3 GetPositionHermite(float t)
        {
            if (pathPoints.Count == 0) { return Vector3.Zero; }
            if (pathPoints.Count == 1) { return pathPoints[0]; }
            // If clamping needed, do it outside.
            if (t <= 0f) { return pathPoints[0]; }      // First point at start.
            if (t >= 1f) { return pathPoints[pathPoints.Count - 1]; }    // Last point at end.

            Vector3 positionToReturn = new Vector3();
            Vector3 start = new Vector3();
            Vector3 end = new Vector3();
            // Number of total intervals between points on path.
            int numIntervals = pathPoints.Count - 1;        // E.g. 3 points, = 2 intervals.
            // Get the starting point found by multiplying (n - 1) to be a 0-based index.
            int index = (int)(numIntervals * t);
            int indexPlusOne = index + 1;
            // The target of t passed in converted back into the range within this interval.
            float normalisedBeginningPointOfCurrentInterval = index * (1f / numIntervals);
            float desiredPointInInterval = (t - normalisedBeginningPointOfCurrentInterval) / (1f / numIntervals);     // The inverse, i.e. dividing by the step size.
            start = Vector3.Normalize(pathPoints[indexPlusOne] - pathPoints[index]);
            if (indexPlusOne + 1 < pathPoints.Count)
            {
                end = Vector3.Normalize(pathPoints[indexPlusOne + 1] - pathPoints[indexPlusOne]);
            }
            else
            {
                end = start;
            }
            // Get the point required.
            positionToReturn = Vector3.Hermite(pathPoints[index], start, pathPoints[indexPlusOne], end, desiredPointInInterval);

            return positionToReturn;
        }

    }
}

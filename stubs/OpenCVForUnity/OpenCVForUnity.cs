// Stand-in for OpenCV for Unity: the members the scripts call, each handing the image work on to
// OpenCvSharp4. Utils moves pixels between Unity's textures (bottom row first) and Mats (top row first).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public class Point
    {
        public double x, y;
        public Point(double x, double y) { this.x = x; this.y = y; }
        internal Cv.Point Cv => new Cv.Point(x, y);
    }

    public class Size
    {
        public double width, height;
        public Size(double width, double height) { this.width = width; this.height = height; }
        internal Cv.Size Cv => new Cv.Size(width, height);
    }

    public class Scalar
    {
        public double[] val;
        public Scalar(double v0, double v1, double v2, double v3) { val = new[] { v0, v1, v2, v3 }; }
        internal Cv.Scalar Cv => new Cv.Scalar(val[0], val[1], val[2], val[3]);
    }

    public class Rect
    {
        public int x, y, width, height;
        public Rect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Point p, Size s) : this((int)p.x, (int)p.y, (int)s.width, (int)s.height) { }
    }

    public static class CvType
    {
        public const int CV_8UC4 = 24;
    }

    public class Mat : IDisposable
    {
        internal Cv.Mat m;

        public Mat() { m = new Cv.Mat(); }
        public Mat(int rows, int cols, int type) { m = new Cv.Mat(rows, cols, type); }
        internal Mat(Cv.Mat m) { this.m = m; }

        public void Dispose() => m.Dispose();
        public void copyTo(Mat dst) => m.CopyTo(dst.m);
        public Size size() => new Size(m.Cols, m.Rows);
        public int width() => m.Cols;
        public int height() => m.Rows;
        public int cols() => m.Cols;
        public int rows() => m.Rows;
        public long total() => m.Total();
        public Mat submat(Rect r) => new Mat(new Cv.Mat(m, new Cv.Rect(r.x, r.y, r.width, r.height)));

        /// <summary>The channels of one 8-bit pixel, or null outside the Mat.</summary>
        public double[] get(int row, int col)
        {
            if (row < 0 || col < 0 || row >= m.Rows || col >= m.Cols) return null;
            IntPtr p = m.Ptr(row, col);
            double[] v = new double[m.Channels()];
            // Each channel is read as one byte, so only 8-bit Mats give right values here; OpenCV
            // for Unity reads the element at the Mat's own depth.
            for (int i = 0; i < v.Length; i++) v[i] = System.Runtime.InteropServices.Marshal.ReadByte(p, i);
            return v;
        }
    }

    public class MatOfPoint : Mat
    {
        public MatOfPoint() { }
        internal MatOfPoint(Cv.Mat m) : base(m) { }
        public MatOfPoint(params Point[] a) : base(Cv.Mat.FromArray(a.Select(p => p.Cv).ToArray())) { }

        public Point[] toArray()
        {
            m.GetArray(out Cv.Point[] a);
            return a.Select(p => new Point(p.X, p.Y)).ToArray();
        }
    }

    public class MatOfPoint2f : Mat
    {
        public MatOfPoint2f() { }
        public MatOfPoint2f(params Point[] a) : base(Cv.Mat.FromArray(a.Select(p => new Cv.Point2f((float)p.x, (float)p.y)).ToArray())) { }

        public Point[] toArray()
        {
            m.GetArray(out Cv.Point2f[] a);
            return a.Select(p => new Point(p.X, p.Y)).ToArray();
        }
    }

    public class MatOfByte : Mat { }
    public class MatOfFloat : Mat { }

    public static class Converters
    {
        public static Mat vector_Point2f_to_Mat(List<Point> pts) => new MatOfPoint2f(pts.ToArray());
    }

    public static class Core
    {
        public static void flip(Mat src, Mat dst, int flipCode) => Cv.Cv2.Flip(src.m, dst.m, (Cv.FlipMode)flipCode);
        public static void transpose(Mat src, Mat dst) => Cv.Cv2.Transpose(src.m, dst.m);
    }

    public static class Imgproc
    {
        public const int COLOR_RGBA2GRAY = 11, THRESH_BINARY = 0, RETR_LIST = 1, CHAIN_APPROX_SIMPLE = 2;

        public static void rectangle(Mat img, Point pt1, Point pt2, Scalar color, int thickness) =>
            Cv.Cv2.Rectangle(img.m, pt1.Cv, pt2.Cv, color.Cv, thickness);
        public static void circle(Mat img, Point center, int radius, Scalar color, int thickness) =>
            Cv.Cv2.Circle(img.m, center.Cv, radius, color.Cv, thickness);
        public static void cvtColor(Mat src, Mat dst, int code) => Cv.Cv2.CvtColor(src.m, dst.m, (Cv.ColorConversionCodes)code);
        public static void adaptiveThreshold(Mat src, Mat dst, double maxValue, int adaptiveMethod, int thresholdType, int blockSize, double C) =>
            Cv.Cv2.AdaptiveThreshold(src.m, dst.m, maxValue, (Cv.AdaptiveThresholdTypes)adaptiveMethod, (Cv.ThresholdTypes)thresholdType, blockSize, C);
        public static void Canny(Mat image, Mat edges, double threshold1, double threshold2, int apertureSize, bool L2gradient) =>
            Cv.Cv2.Canny(image.m, edges.m, threshold1, threshold2, apertureSize, L2gradient);
        public static void GaussianBlur(Mat src, Mat dst, Size ksize, double sigmaX, double sigmaY) =>
            Cv.Cv2.GaussianBlur(src.m, dst.m, ksize.Cv, sigmaX, sigmaY);

        public static void findContours(Mat image, List<MatOfPoint> contours, Mat hierarchy, int mode, int method)
        {
            Cv.Cv2.FindContours(image.m, out Cv.Mat[] found, hierarchy.m, (Cv.RetrievalModes)mode, (Cv.ContourApproximationModes)method);
            contours.AddRange(found.Select(c => new MatOfPoint(c)));
        }

        public static void approxPolyDP(MatOfPoint2f curve, MatOfPoint2f approxCurve, double epsilon, bool closed) =>
            Cv.Cv2.ApproxPolyDP(curve.m, approxCurve.m, epsilon, closed);

        public static Rect boundingRect(MatOfPoint points)
        {
            Cv.Rect r = Cv.Cv2.BoundingRect(points.m);
            return new Rect(r.X, r.Y, r.Width, r.Height);
        }

        public static Mat getPerspectiveTransform(Mat src, Mat dst) => new Mat(Cv.Cv2.GetPerspectiveTransform(src.m, dst.m));
        public static void warpPerspective(Mat src, Mat dst, Mat M, Size dsize) => Cv.Cv2.WarpPerspective(src.m, dst.m, M.m, dsize.Cv);
    }

    public static class Utils
    {
        /// <summary>Copies the camera's current picture into the RGBA Mat.</summary>
        public static void webCamTextureToMat(WebCamTexture webCamTexture, Mat mat, Color32[] bufferColors)
        {
            using Cv.Mat picture = Texture2D.ToMat(webCamTexture.GetPixels32(), webCamTexture.width, webCamTexture.height);
            // CopyTo gives the Mat the picture's size whatever size it had; OpenCV for Unity
            // throws when the Mat's size differs from the camera's.
            picture.CopyTo(mat.m);
        }

        /// <summary>Copies the Mat's pixels into the texture, which must be of the Mat's size.</summary>
        public static void matToTexture2D(Mat mat, Texture2D texture2D, Color32[] bufferColors = null)
        {
            if (mat.cols() != texture2D.width || mat.rows() != texture2D.height)
                throw new ArgumentException("The Texture2D object must have the same size as the Mat.");
            using Cv.Mat rgba = new Cv.Mat();
            switch (mat.m.Channels())
            {
                case 1: Cv.Cv2.CvtColor(mat.m, rgba, Cv.ColorConversionCodes.GRAY2RGBA); break;
                case 3: Cv.Cv2.CvtColor(mat.m, rgba, Cv.ColorConversionCodes.RGB2RGBA); break;
                default: mat.m.CopyTo(rgba); break;
            }
            texture2D.pixels = Texture2D.FromMat(rgba);
        }
    }
}

using FoVSetupSetup.Mvvm.ViewExecutors;
using OpenCvSharp;

namespace FoVSetup.Utils
{
    public static class MirrorHelperFunctions
    {
        /// <summary>
        /// Shared static state filled on each conversion call; concurrent calls with different
        /// configs overwrite each other.
        /// </summary>
        static double[] _mtxData;
        static double[] _distData;
        static double _cameraMirrorOffsetX;
        static double _cameraMirrorOffsetY;
        static double _nextRotationAngle;


        /// <summary>
        /// Maps a point into a letterboxed fit of the source inside the destination. Example:
        /// 100x50 into 200x200 gives scale 2 and offsetY 50, so (10,10) maps to (20,70).
        /// </summary>
        public static (double normalizedX, double normalizedY) MapOriginalToUniform(double srcX, double srcY, double srcWidth, double srcHeight, double dstWidth, double dstHeight)
        {
            double rx = dstWidth / srcWidth;
            double ry = dstHeight / srcHeight;
            double scale = Math.Min(rx, ry);
            double newWidth = srcWidth * scale;
            double newHeight = srcHeight * scale;
            double offsetX = (dstWidth - newWidth) / 2;
            double offsetY = (dstHeight - newHeight) / 2;
            double transformedX = srcX * scale + offsetX;
            double transformedY = srcY * scale + offsetY;

            return (transformedX, transformedY);
        }

        //Mirror to Pixel
        public static (float pixelX, float pixelY) MirrorToPixel(float x, float y, IMirrorCalibrationConfigHolder config)
        {
            
            // Throws if no config has been loaded or set, since GetFoVSetupConfig can return null.
            _mtxData = config.GetFoVSetupConfig().CameraCalibration.Mtx;
            _distData = config.GetFoVSetupConfig().CameraCalibration.Dist;
            _cameraMirrorOffsetX = config.GetFoVSetupConfig().MirrorCalibration.CameraMirrorOffsetX;
            _cameraMirrorOffsetY = config.GetFoVSetupConfig().MirrorCalibration.CameraMirrorOffsetY;

            
            // Order matters: the normal vector feeds both the target point and the stored rotation
            // angle.
            Vec3 nM = GetNormalVectorFromMirrorXY(x, y);

            (double xT, double yT) = GetTargetXYFromNormalVector(nM);
            
            // get angle
            SetRotationAngleGenIcam(nM);

            (double x_pixel, double y_pixel) = GetPixelFromTargetXY(xT, yT);
            return ((float)x_pixel, (float)y_pixel);
        }

        /// <summary>
        /// Takes out the mirror offsets that GetCoordinates adds, so a pixel taken to the mirror and
        /// back lands where it started.
        /// </summary>
        private static (double, double) GetPixelFromTargetXY(double xT, double yT)
        {
            
            (xT, yT) = RemoveCoordinateDeltas(xT, yT, _cameraMirrorOffsetX, _cameraMirrorOffsetY);

            double xC = xT;
            // Button plane faces upwards, negative y of mirror coordinates = negative z of spot-on-target-plane coordinates(height)
            // Camera faces downwards
            // Negate to match opencv coordinates
            double yC = -yT;
            
            // compute pixel coordinates
            Mat cameraMatrix = Mat.FromPixelData(3, 3, MatType.CV_64FC1, _mtxData);
            Mat distCoeffs = Mat.FromPixelData(1, 5, MatType.CV_64FC1, _distData);
            return DistortNormalizedToPixel(xC, yC, cameraMatrix, distCoeffs);
        }

        /// <summary>
        /// Forward Brown-Conrady model, the inverse of Cv2.UndistortPoints. Example: with zero
        /// distortion, x=0.1, fx=1000, cx=700 gives u=800.
        /// </summary>
        private static (double x, double y) DistortNormalizedToPixel(double x, double y, Mat cameraMatrix, Mat distCoeffs)
        {
            // get variables
            double fx = cameraMatrix.At<double>(0, 0);
            double fy = cameraMatrix.At<double>(1, 1);
            double cx = cameraMatrix.At<double>(0, 2);
            double cy = cameraMatrix.At<double>(1, 2);
            double k1 = distCoeffs.At<double>(0, 0);
            double k2 = distCoeffs.At<double>(0, 1);
            double p1 = distCoeffs.At<double>(0, 2);
            double p2 = distCoeffs.At<double>(0, 3);
            double k3 = distCoeffs.At<double>(0, 4);

            // Apply distortion from OpenCV's undistortPoints
            double r2 = x * x + y * y;
            double r4 = r2 * r2;
            double r6 = r4 * r2;
            double radial = 1 + k1 * r2 + k2 * r4 + k3 * r6;

            double xDistorted = x * radial + 2 * p1 * x * y + p2 * (r2 + 2 * x * x);
            double yDistorted = y * radial + p1 * (r2 + 2 * y * y) + 2 * p2 * x * y;

            // Convert normalized points to pixel coordinates
            double u = fx * xDistorted + cx;
            double v = fy * yDistorted + cy;

            return (u, v);
        }

        private static (double, double) RemoveCoordinateDeltas(double xT, double yT, double offsetX, double offsetY) //Hardware to Logical
        {

            xT = xT - offsetX;
            yT = yT - offsetY;

            return (xT, yT);
        }

        private static (double xT, double yT) GetTargetXYFromNormalVector(Vec3 nM)
        {
            /*
               * Due to different definitions of tilt angle and normal vector, 
               * other formulas are used to calculate coordinates on target plane,
               * than on paper: https://arxiv.org/pdf/1908.09203.pdf (function: xy_for_nMnr_d0).
               * Tilt angle a is now pointing up, resulting in transposed tilt-matrix (swapped signs), 
               * which is used for the impact point of the ray and to get reflection vector.
               * LaserPointer reflection is then used, instead of reversing the reflection direction,
               * which equals some matrix calculation.
               * Therefore new xy_for_nMnr_d0-function is used.
               */

            const double tanA = 0.7853981633974483;
            // Mirror-to-target distance; results scale with it.
            const float D = 1;
            // Incoming ray direction at 45 degrees in the y-z plane, matching the pi/4 tilt below.
            Vec3 n0 = new Vec3(0, -1, 1).Normalize();

            // Matrices
            double[,] aE =
            {
                {
                    1, 0, 0
                },
                {
                    0, Math.Cos(tanA), -Math.Sin(tanA)
                },
                {
                    0, Math.Sin(tanA), Math.Cos(tanA)
                },
            };
            // Inverse of rotation matrix is transposed
            double[,] aIt = Transpose(aE);

            // Target plane origin expressed in the tilted frame.
            Vec3 rOp0 = MatrixVectorMultiply(aIt, new Vec3(0, 0, -D));

            // Mirror reflection
            var vDotN = n0.Dot(nM);
            // Reflection of n0 about the mirror normal; nM must be unit length for this formula.
            var rM = n0 - 2 * vDotN * nM;

            double a11 = aIt[0, 0];
            double a12 = aIt[0, 1];
            double a13 = -rM.X;
            double a21 = aIt[1, 0];
            double a22 = aIt[1, 1];
            double a23 = -rM.Y;
            double a31 = aIt[2, 0];
            double a32 = aIt[2, 1];
            double a33 = -rM.Z;
            double b1 = -rOp0.X;
            double b2 = -rOp0.Y;
            double b3 = -rOp0.Z;

            // Solve system
            var (xT, yT, _) = Solve3x3(a11, a12, a13, a21, a22, a23, a31, a32, a33, b1, b2, b3);

            return (xT, yT);
        }

        private static Vec3 GetNormalVectorFromMirrorXY(double x, double y)
        {
            // Scales normalized input so that 1 corresponds to tan(50 degrees), about 1.19.
            double tanA = 1 * Math.Tan(50 * Math.PI / 180);
            double mX = tanA * x;
            double mY = tanA * y;
            double mZt2 = mX * mX + mY * mY;
            double mZt = Math.Sqrt(1 + mZt2);

            // Half-angle construction keeps the normal's z negative; input (0,0) gives (0,0,-1).
            double c = Math.Sqrt((1 + 1 / mZt) / 2);
            double c2 = 2 * c * mZt;

            double nMx = mX / c2;
            double nMy = mY / c2;
            double nMz = -c;

            return new Vec3(nMx, nMy, nMz).Normalize();
        }

        private static (double x, double y, double z) Solve3x3(
            double a11, double a12, double a13,
            double a21, double a22, double a23,
            double a31, double a32, double a33,
            double b1, double b2, double b3)
        {
            // Determinant of the coefficient matrix
            double det = a11 * (a22 * a33 - a23 * a32) - a12 * (a21 * a33 - a23 * a31) + a13 * (a21 * a32 - a22 * a31);

            // Near-singular systems throw rather than return huge values; callers do not catch
            // this.
            if (Math.Abs(det) < 1e-12)
                throw new InvalidOperationException("Singular matrix in Solve3x3.");

            // Cofactor matrix
            double c11 = (a22 * a33 - a23 * a32) / det;
            double c12 = (a13 * a32 - a12 * a33) / det;
            double c13 = (a12 * a23 - a13 * a22) / det;

            double c21 = (a23 * a31 - a21 * a33) / det;
            double c22 = (a11 * a33 - a13 * a31) / det;
            double c23 = (a13 * a21 - a11 * a23) / det;

            double c31 = (a21 * a32 - a22 * a31) / det;
            double c32 = (a12 * a31 - a11 * a32) / det;
            double c33 = (a11 * a22 - a12 * a21) / det;

            // Solution vector
            double x = c11 * b1 + c12 * b2 + c13 * b3;
            double y = c21 * b1 + c22 * b2 + c23 * b3;
            double z = c31 * b1 + c32 * b2 + c33 * b3;

            return (x, y, z);
        }

        //Pixel to Mirror
        public static (float mirrorX, float mirrorY) GetCoordinates(double px, double py, IMirrorCalibrationConfigHolder config)
        {
            _mtxData = config.GetFoVSetupConfig().CameraCalibration.Mtx;
            _distData = config.GetFoVSetupConfig().CameraCalibration.Dist;
            _cameraMirrorOffsetX = config.GetFoVSetupConfig().MirrorCalibration.CameraMirrorOffsetX;
            _cameraMirrorOffsetY = config.GetFoVSetupConfig().MirrorCalibration.CameraMirrorOffsetY;
            // UndistortPoints needs a two-channel point array, so the pixel is stored as one
            // CV_64FC2 element.
            Mat src = Mat.FromPixelData(1, 1, MatType.CV_64FC2, new double[] { px, py });

            double[,] K = new double[3, 3]
            {
                {_mtxData[0], _mtxData[1], _mtxData[2]},
                {_mtxData[3], _mtxData[4], _mtxData[5]},
                {_mtxData[6], _mtxData[7], _mtxData[8]}
            };
            double[] d = _distData;

            Mat cameraMatrix = Mat.FromPixelData(3, 3, MatType.CV_64FC1, K.Cast<double>().ToArray());
            Mat distCoeffs = Mat.FromPixelData(1, 5, MatType.CV_64FC1, d.Cast<double>().ToArray());

            // Undistort the point to get normalized coordinates (relative to camera optical axis)
            Mat undistorted = new Mat();
            // Without P and R arguments the output is normalized camera coordinates, not pixels.
            Cv2.UndistortPoints(src, undistorted, cameraMatrix, distCoeffs);

            // The undistorted points are normalized coordinates (not in pixel space)
            Vec2d normalized = undistorted.At<Vec2d>(0);
            double xC = normalized.Item0;
            double yC = normalized.Item1;

            // Negate yC to convert from camera coordinate system (where down is positive)
            // to mirror coordinate system (where up is positive for y)
            // Negate to return to right-handed coordinate system.
            yC *= -1;

            // Add delta to put mirror plane origin into middle of camera picture
            (xC, yC) = AddCoordinateDeltas(xC, yC, _cameraMirrorOffsetX, _cameraMirrorOffsetY);

            return ((float)xC, (float)yC);
        }

        private static (double, double) AddCoordinateDeltas(double xT, double yT, double offsetX, double offsetY) //Logical to Hardware
        {
            
            xT += offsetX;
            yT += offsetY;

            return (xT, yT);
        }

        /// <summary>
        /// Uses no calibration data and never reads the static camera fields.
        /// </summary>
        public static (float xM, float yM) GetMirrorCoordinates(float xT, float yT)
        {
            // pi/4 radians despite the name; the same tilt as in GetTargetXYFromNormalVector.
            const double tanA = 0.7853981633974483;
            const float n = 1f;
            const float D = 1f;

            // Matrices
            double[,] aE =
            {
                {
                    1, 0, 0
                },
                {
                    0, Math.Cos(tanA), -Math.Sin(tanA)
                },
                {
                    0, Math.Sin(tanA), Math.Cos(tanA)
                }
            };
            // Inverse of rotation matrix is transposed
            double[,] aIt = Transpose(aE);

            Vec3 n0 = new Vec3(0, -n, n).Normalize();

            Vec3 nM = GetNormalVectorFromTargetXY_d0(xT, yT, aIt, n0, D);

            (double xM, double yM) = GetXyFromNormalVector(nM, 0, D);

            SetRotationAngleGenIcam(nM);
            return ((float)xM, (float)yM);
        }

        private static Vec3 GetNormalVectorFromTargetXY_d0(float x_t, float y_t, double[,] aIt, Vec3 n0, float D)
        {
            Vec3 rOp0 = MatrixVectorMultiply(aIt, new Vec3(0, 0, -D));
            Vec3 rT = new Vec3(x_t, y_t, 0);
            Vec3 rOt = MatrixVectorMultiply(aIt, rT);

            Vec3 v = rOp0 + rOt;

            // Mirror normal is the bisector between the outgoing direction and the incoming ray
            // n0.
            var nM = v.Normalize() - n0;
            nM = nM.Normalize();

            return nM;
        }
        // Getting rotation angle for function GetSpotOnTargetPlane, based on paper: https://arxiv.org/pdf/1908.09203.pdf
        private static void SetRotationAngleGenIcam(Vec3 normalVector)
        {
            // Result is stored only in _nextRotationAngle, in degrees, sign flipped.
            double divider = 1 - 2 * Math.Pow(normalVector.X, 2);

            _nextRotationAngle = (Math.Atan2(-Math.Sqrt(2) * normalVector.X * (normalVector.Y + normalVector.Z), divider) * 180 / Math.PI) * -1;
        }

        private static double[,] Transpose(double[,] matrix)
        {
            double[,] result =
            {
                {
                    matrix[0, 0], matrix[1, 0], matrix[2, 0]
                },
                {
                    matrix[0, 1], matrix[1, 1], matrix[2, 1]
                },
                {
                    matrix[0, 2], matrix[1, 2], matrix[2, 2]
                }
            };
            return result;
        }

        private static Vec3 MatrixVectorMultiply(double[,] matrix3, Vec3 vector3)
        {
            Vec3 result = new Vec3(
                matrix3[0, 0] * vector3.X + matrix3[0, 1] * vector3.Y + matrix3[0, 2] * vector3.Z,
                matrix3[1, 0] * vector3.X + matrix3[1, 1] * vector3.Y + matrix3[1, 2] * vector3.Z,
                matrix3[2, 0] * vector3.X + matrix3[2, 1] * vector3.Y + matrix3[2, 2] * vector3.Z
            );
            return result;
        }

        private static (double xM, double yM) GetXyFromNormalVector(Vec3 n, float d, float D)
        {
            Vec3 rC = new Vec3(0, 0, d);
            Vec3 nT = new Vec3(0, 0, 1).Normalize();
            Vec3 rOp0 = new Vec3(0, 0, -1);
            Vec3 n0 = new Vec3(0, 0, 1);
            Vec3 rOt = new Vec3(0, 0, -D);

            double tanA = D * Math.Tan(50 * Math.PI / 180);

            Vec3 spotOtP = GetSpotOnTargetPlane(n, rC, d, n0, rOp0, rOt, nT);
            return (spotOtP.X / tanA, spotOtP.Y / tanA);
        }

        private static Vec3 GetSpotOnTargetPlane(Vec3 nM, Vec3 rC, float d, Vec3 n0, Vec3 rOp0, Vec3 rOt, Vec3 nT)
        {
            /*
             * Calculates the impact point of the laser ray on the target plane with vector equation and then sets its x and y coordinate.
             * Code for function: https://arxiv.org/pdf/1908.09203.pdf (function: xy_for nMnr_d0)
             */

            // Vector Beam
            double t1 = ((rC - rOp0).Dot(nM) + d) / n0.Dot(nM);
            Vec3 l = rOp0 + t1 * n0;

            Vec3 r0 = n0 - 2 * n0.Dot(nM) * nM;

            double t2 = (rOt - l).Dot(nT) / r0.Dot(nT);
            var spotOnTargetPlane = l + t2 * r0;

            return spotOnTargetPlane;
        }
        /// <summary>
        /// Rotates an opencv image by angle. Positive values rotate clockwise (y-axis down)
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="angle">Rotation angle</param>
        /// <returns>Rotated Image</returns>
        public static Mat RotateMat(Mat src, float angle)
        {
            // Angles below 0.01 degrees skip warping; a clone is returned so the caller always
            // owns a new Mat.
            if (Math.Abs(angle) < 0.01f)
                return src.Clone();

            // Rotation about the image centre with scale 1; OpenCV treats a positive angle as
            // counter-clockwise in its convention.
            Mat rot = Cv2.GetRotationMatrix2D(new Point2f(src.Cols / 2f, src.Rows / 2f), angle, 1);

            using (Mat dst = new Mat())
            {
                // Rotate image with black background
                Cv2.WarpAffine(src, dst, rot, new OpenCvSharp.Size(src.Cols, src.Rows));

                // Calculate rectangle in rotated image with only the original image content (no black fill)
                var (rectW, rectH) = LargestRotatedRect(src.Cols, src.Rows, angle);

                // Clamp rectangle to rotated image, in case of numeric inaccuracies
                rectW = Math.Min(rectW, dst.Cols);
                rectH = Math.Min(rectH, dst.Rows);

                // Determine center rectangle in rotated image
                var rectX = (dst.Cols - rectW) / 2;
                var rectY = (dst.Rows - rectH) / 2;

                // Create rectangle in rotatet image
                Rect cropRect = new Rect(rectX, rectY, rectW, rectH);

                // Return requested part from rotated image
                return new Mat(dst, cropRect).Clone();
            }
        }

        // Code from StackOverflow: https://stackoverflow.com/a/16778797
        // Assumes original dimensions of w x h with no aspect ratio distortion
        private static (int, int) LargestRotatedRect(float w, float h, float angle)
        {
            // Converts degrees to radians; quadrant folding then maps any angle into 0 to pi.
            angle = (float)(angle * (Math.PI / 180));
            var quadrant = (int)Math.Floor(angle / (Math.PI / 2)) & 3;
            var sign_alpha = (quadrant & 1) == 0 ? angle : Math.PI - angle;
            var alpha = (sign_alpha % Math.PI + Math.PI) % Math.PI;

            var bb_w = w * Math.Cos(alpha) + h * Math.Sin(alpha);
            var bb_h = w * Math.Sin(alpha) + h * Math.Cos(alpha);

            var gamma = w < h ? Math.Atan2(bb_w, bb_h) : Math.Atan2(bb_h, bb_w);

            var delta = Math.PI - alpha - gamma;

            var length = (w < h ? h : w) * Math.Cos(alpha) * Math.Sin(alpha) / Math.Sin(delta) * Math.Cos(gamma);

            var y = length * Math.Tan(gamma);
            var x = length;

            double wr = bb_w - 2 * y;

            double hr = bb_h - 2 * x;

            double wd = (w - wr) / w;
            double hd = (h - hr) / h;

            // Shrinks the other dimension to keep the source aspect ratio in the crop.
            if (wd > hd)
            {
                hr = wr / w * h;
            }
            else
            {
                wr = hr / h * w;
            }

            return ((int)wr, (int)hr);
        }

        private readonly struct Vec3
        {
            public Vec3(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public double X { get; }
            public double Y { get; }
            public double Z { get; }

            public double Dot(Vec3 other)
            {
                return this.X * other.X + this.Y * other.Y + this.Z * other.Z;
            }

            public Vec3 Normalize()
            {
                var mag = Math.Sqrt(this.Dot(this));

                // A zero vector is returned unchanged, so callers must not assume unit length.
                if (mag != 0)
                {
                    return new Vec3(X / mag, Y / mag, Z / mag);
                }
                else
                {
                    return this;
                }
            }

            public static Vec3 operator +(Vec3 left, Vec3 right) =>
                new Vec3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);

            public static Vec3 operator -(Vec3 left, Vec3 right) =>
                new Vec3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);

            public static Vec3 operator *(double scalar, Vec3 vector) =>
                new Vec3(scalar * vector.X, scalar * vector.Y, scalar * vector.Z);
        }
    }
}

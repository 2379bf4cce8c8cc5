/*
 * Fits a rational curve with a given numerator and denominator degree to time and voltage samples,
 * keeps the fitted result, and writes the fitted coefficients out as a text formula.
 * PerformRationalFit must run and converge before DeriveCurveExpression returns anything, because
 * it sets both CurveFitValid and the Fitter whose parameters the formula reads.
 * RationalCurveEventArgs carries a numerator index, a denominator index and two flags to event
 * handlers, and has a copy constructor for passing them on.
 */
using System;
using System.Windows.Forms;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;

namespace Argon.DesignCurves
{
    public class ArgonCurveFit
    {
        #region Internal Fields

        private int myNumerator;
        private int myDenominator;
        /// <summary>
        /// Sets the length of the fit vectors built from the time and voltage arrays in
        /// PerformRationalFit.
        /// </summary>
        private int myNumDataPoints;

        private NonlinearCurveFitter myFitter;
        private double[] myCurveFitDataY;
        private double myStandardError;
        private bool myCurveFitValid;

        #endregion

        #region Public Properties

        public int Denominator
        {
            get { return myDenominator; }
            set { myDenominator = value; }
        }
        public NonlinearCurveFitter Fitter
        {
            get { return myFitter; }
            set { myFitter = value; }
        }
        public int Numerator
        {
            get { return myNumerator; }
            set { myNumerator = value; }
        }
        public double[] CurveFitDataY
        {
            get { return myCurveFitDataY; }
            set { myCurveFitDataY = value; }
        }
        public double StandardError
        {
            get { return myStandardError; }
            set { myStandardError = value; }
        }
        public bool CurveFitValid
        {
            get { return myCurveFitValid; }
            set { myCurveFitValid = value; }
        }

        #endregion

        #region Constructors

        public ArgonCurveFit(int numerator, int denominator, int numDataPoints)
        {
            myNumerator = numerator;
            myDenominator = denominator;
            myNumDataPoints = numDataPoints;
            myFitter = null;
            myCurveFitDataY = null;
            // Double.MaxValue marks an instance that has not converged, so any converged fit
            // reports a smaller error than an unfitted one.
            myStandardError = Double.MaxValue;
            myCurveFitValid = false;
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Formats the error to four decimals: numerator 3, denominator 2 and error 0.012345
            // give "[3/2] Std Err=0.0123".
            return "[" + Numerator + "/" + Denominator + "] Std Err=" + StandardError.ToString("F4");
        }//ToString

        /// <summary>
        /// Creates a new fitter on every call, so Fitter always refers to the latest attempt, even
        /// one that failed.
        /// </summary>
        public bool PerformRationalFit(double[] timeData, double[] voltageData, double[] curveFitDataX)
        {
            bool returnBool = false;

            //Fit using a rational curve.
            myFitter = new NonlinearCurveFitter();
            myFitter.Optimizer.MaxIterations = 4096;
            RationalCurve rationalCurve = new RationalCurve(myNumerator, myDenominator);

            myFitter.Curve = rationalCurve;

            myFitter.XValues = Vector.Create(myNumDataPoints, timeData, true);
            myFitter.YValues = Vector.Create(myNumDataPoints, voltageData, true);
            // Seeds the curve parameters from the data, giving the optimizer its starting point
            // before Fit runs.
            rationalCurve.GetInitialFitParameters(myFitter.XValues, myFitter.YValues);

            myFitter.Fit();
            // Only a converged fit updates the error and the sampled curve. Otherwise those keep
            // their earlier values, and CurveFitValid is set false.
            if (myFitter.Optimizer.Status == AlgorithmStatus.Converged)
            {
                myStandardError = myFitter.StandardError;
                // Evaluates the fitted curve at each requested x, so CurveFitDataY has one entry
                // per element of curveFitDataX, whatever the input sample count.
                myCurveFitDataY = new double[curveFitDataX.Length];
                for (int i = 0; i < curveFitDataX.Length; i++)
                {
                    myCurveFitDataY[i] = myFitter.Curve.ValueAt(curveFitDataX[i]);
                }
                returnBool = true;
            }

            myCurveFitValid = returnBool;

            return returnBool;
        }//PerformRationalFit

        /// <summary>
        /// Walks the parameters in order. Index 0 starts the numerator, indices up to
        /// numCoefficientsTop are numerator powers, and index numCoefficientsTop+1 opens the
        /// denominator after an implicit 1. Later indices are denominator powers counted from
        /// numCoefficientsTop. With numCoefficientsTop 2 and parameters a to e, the result is "(a +
        /// b*x + c*x^2) / (1 + d*x + e*x^2)". Returns an empty string when no fit has converged.
        /// </summary>
        public string DeriveCurveExpression(string variableName, int numCoefficientsTop)
        {
            const string NUMBER_FORMAT = "G8";
            String returnString = String.Empty;

            if (myCurveFitValid)
            {
                for (int i = 0; i < Fitter.Curve.Parameters.Count; i++)
                {
                    //Calculate the terms of the curve.
                    double fitParameter = Fitter.Curve.Parameters[i];
                    // A negative value prints its own minus sign, so the plus separator is
                    // dropped: -3.5 gives " -3.5*x".
                    string operatorString = " + ";
                    if (fitParameter < 0)
                    {
                        operatorString = " ";
                    }
                    // The denominator test runs before the i == 1 test, so with numCoefficientsTop
                    // 0 the second parameter opens the denominator rather than extending the
                    // numerator.
                    if (i == 0)
                    {
                        returnString = "(" + fitParameter.ToString(NUMBER_FORMAT);
                    }
                    else if (i == (numCoefficientsTop + 1))
                    {
                        returnString = returnString + ") / (1" + operatorString + fitParameter.ToString(NUMBER_FORMAT) + "*" + variableName;
                    }
                    else if (i == 1)
                    {
                        returnString = returnString + operatorString + fitParameter.ToString(NUMBER_FORMAT) + "*" + variableName;
                    }
                    else
                    {
                        int powerInt = i;
                        if (i > numCoefficientsTop)
                        {
                            powerInt = i - numCoefficientsTop;
                        }
                        returnString = returnString + operatorString + fitParameter.ToString(NUMBER_FORMAT) + "*" + variableName + "^" + powerInt.ToString();
                    }
                }//for
                returnString = returnString + ")";
            }//if

            return returnString;
        }//DeriveCurveExpression

        #endregion
    }//ArgonCurveFit

    public class RationalCurveEventArgs : EventArgs
    {
        public int myNumIndex;
        public int myDenomIndex;
        public bool myUpdateChart;
        public bool myValidCurveFit;

        public RationalCurveEventArgs(int numIndex, int denomIndex, bool updateChart, bool validCurveFit)
        {
            myNumIndex = numIndex;
            myDenomIndex = denomIndex;
            myUpdateChart = updateChart;
            myValidCurveFit = validCurveFit;
        }//RationalCurveEventArgs

        /// <summary>
        /// Copies all four fields, so a handler can forward an independent instance.
        /// </summary>
        public RationalCurveEventArgs(RationalCurveEventArgs e)
        {
            myNumIndex = e.myNumIndex;
            myDenomIndex = e.myDenomIndex;
            myUpdateChart = e.myUpdateChart;
            myValidCurveFit = e.myValidCurveFit;
        }//RationalCurveEventArgs
    }//RationalCurveEventArgs
}//Argon.DesignCurves

/*
 * Holds the voltage and clearing-time ranges for a calculation, plus a derived log10 start index
 * for the voltage sweep. Setting VoltageMin recomputes that index, while the setter for points per
 * decade leaves it unchanged. The class writes and reads six doubles in a fixed order; the index
 * itself is never stored and is rebuilt on load.
 */
namespace Argon.CalculatorDataStructures
{
    using System;

    public class HazardLimits
    {
        // Class memebers
        private double myVoltageMin;
        private double myVoltageMax;
        private double myVoltageNumPointsPerDecade;
        private double myVoltageMinPowerIndex;
        private double myClearingTimeMin;
        private double myClearingTimeMax;
        private double myClearingTimeResolution;

        /// <summary>
        /// Defaults are voltage 25 to 1000 at 100 points per decade, and clearing time 0.2 to 1.0
        /// in steps of 0.2.
        /// </summary>
        public HazardLimits()
        {
            
            myVoltageMin = 25.0;
            myVoltageMax = 1000.0;
            myVoltageNumPointsPerDecade = 100;
            // Must follow the assignments of voltage min and points per decade, because the index
            // is computed from both.
            myVoltageMinPowerIndex = CalculateVoltageMinPowerIndex();
            myClearingTimeMin = 0.2;
            myClearingTimeMax = 1.0;
            myClearingTimeResolution = 0.2;
        }

        private double CalculateVoltageMinPowerIndex()
        {
            // Places the index one log step below the minimum. With the defaults, log10(25) is
            // 1.39794, minus 1/100 gives 1.38794.
            return Math.Log10(myVoltageMin) - 1.0 / myVoltageNumPointsPerDecade;
        }

        public double VoltageMin
        {
            get
            {
                return myVoltageMin;
            }

            set
            {
                myVoltageMin = value;
                myVoltageMinPowerIndex = CalculateVoltageMinPowerIndex();
            }
        }

        public double VoltageMax
        {
            get { return myVoltageMax; }
            set { myVoltageMax = value; }
        }

        public double VoltageNumPointsPerDecade
        {
            get { return myVoltageNumPointsPerDecade; }
            set { myVoltageNumPointsPerDecade = value; }
        }

        public double VoltageMinPowerIndex
        {
            get { return myVoltageMinPowerIndex; }
            // Lets callers override the derived index directly; the next VoltageMin assignment
            // replaces it with the computed value.
            set { myVoltageMinPowerIndex = value; }
        }

        public double ClearingTimeMin
        {
            get { return myClearingTimeMin; }
            set { myClearingTimeMin = value; }
        }

        public double ClearingTimeMax
        {
            get { return myClearingTimeMax; }
            set { myClearingTimeMax = value; }
        }

        public double ClearingTimeResolution
        {
            get { return myClearingTimeResolution; }
            set { myClearingTimeResolution = value; }
        }

        /// <summary>
        /// Copies the index as stored rather than recomputing it, so the copy matches the source
        /// even if the index was set by hand.
        /// </summary>
        public void Copy(HazardLimits _copy)
        {
            myVoltageMin = _copy.myVoltageMin;
            myVoltageMax = _copy.myVoltageMax;
            myVoltageNumPointsPerDecade = _copy.myVoltageNumPointsPerDecade;
            myVoltageMinPowerIndex = _copy.myVoltageMinPowerIndex;
            myClearingTimeMin = _copy.myClearingTimeMin;
            myClearingTimeMax = _copy.myClearingTimeMax;
            myClearingTimeResolution = _copy.myClearingTimeResolution;
        }

        /// <summary>
        /// Writes six doubles (48 bytes) in this order; FromBinaryStream must read them in the same
        /// order, and the start index is not written.
        /// </summary>
        public void ToBinaryStream(System.IO.BinaryWriter binaryWriter)
        {
            binaryWriter.Write(myVoltageMin);
            binaryWriter.Write(myVoltageMax);
            binaryWriter.Write(myVoltageNumPointsPerDecade);
            binaryWriter.Write(myClearingTimeMin);
            binaryWriter.Write(myClearingTimeMax);
            binaryWriter.Write(myClearingTimeResolution);
        }

        public void FromBinaryStream(System.IO.BinaryReader binaryReader)
        {
            myVoltageMin = binaryReader.ReadDouble();
            myVoltageMax = binaryReader.ReadDouble();

            // Reads the stored number of voltage points per decade - no longer used.
            binaryReader.ReadDouble();

            // The stored points-per-decade value is replaced by the constant 100; the index is
            // then recomputed from the loaded minimum.
            myVoltageNumPointsPerDecade = NUM_VOLTAGE_POINTS_PER_DECADE;
            myVoltageMinPowerIndex = CalculateVoltageMinPowerIndex();
            myClearingTimeMin = binaryReader.ReadDouble();
            myClearingTimeMax = binaryReader.ReadDouble();
            myClearingTimeResolution = binaryReader.ReadDouble();
        }

        /// <summary>
        /// Convenience constant for 100
        /// </summary>
        public const int NUM_VOLTAGE_POINTS_PER_DECADE = 100;
    }
}

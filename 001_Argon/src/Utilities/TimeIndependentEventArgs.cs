using System;

namespace Argon.Utilities
{
	/// <summary>
	/// Carries one event's coincidence results to handlers; every field is set by the constructor
	/// and can be replaced through its property.
	/// </summary>
	internal class TimeIndependentEventArgs : EventArgs
	{
		private double myIndividualCoincidenceProbability;
		//maintenance duration used for the calculation of coincidence probability produced by the TimeIndependenEvent (Fault or 
		//Asset), hours.
		private double myFaultDuration;
        //auxiliary array contains additional coincidence probability values computed up to N-2 contiguous sets of the current TimeIndependent Event (fault, asset, etc.), 
        //identified by its order, where N - age of the network.
        private double[] myProbabilityCoincidenceGeneralisedIndividualArray;

        //This array contains coincidence probability values computed up to N-2 contiguous sets of the current TimeIndependent Event (fault, asset, etc.), 
        //identified by its order, where N - age of the network.
        public double[] ProbabilityCoincidenceGeneralisedIndividualArray
        {
            get { return myProbabilityCoincidenceGeneralisedIndividualArray; }
            set { myProbabilityCoincidenceGeneralisedIndividualArray = value; }
        }

		public double FaultDuration
		{
			get{ return myFaultDuration;}
			set{ myFaultDuration = value;}
		}


		public double IndividualCoincidenceProbability
		{
			get{ return myIndividualCoincidenceProbability;}
			set{ myIndividualCoincidenceProbability = value;}
		}

		/// <summary>
		/// The array reference is stored as given, so changes made by the caller later are seen by
		/// handlers.
		/// </summary>
		public TimeIndependentEventArgs(double coincidenceProbability, double faultDuration,double[] coincidenceArray) 
		{
			myIndividualCoincidenceProbability = coincidenceProbability;
			myFaultDuration = faultDuration;
            myProbabilityCoincidenceGeneralisedIndividualArray = coincidenceArray;
	    }
	}
}

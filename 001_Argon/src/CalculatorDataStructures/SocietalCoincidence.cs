/*
 * Estimates the yearly chance that a fault coincides with people being in contact, and from it the
 * chance of a given number of fatalities in a group. The constructor converts fault and contact
 * durations from seconds to years and sizes two per-count arrays to the number of people.
 * Initialise must run before CalculateProbability; until it does, both coincidence probabilities
 * stay 0.0 and every result is 0. CalculateProbability must then be called with 1, then 2, 3 and
 * so on, because each later count reads array entries written by the call before it.
 */
using System;
using System.Windows.Forms;
using Argon.Utilities;

namespace Argon.CalculatorDataStructures
{
    public class SocietalCoincidence
    {
        // Input parameters
        double myFaultDurationYears;
        double myFaultFrequencyPerYear;
        double myContactDurationYears;
        double myExposureDurationYears;
        double myNumberOfContactsPerYear;
        double[] myProbabilityAtLeastI;
        double[] myProbabilityEqualToI;
        int myNumberOfPeople;
        double myProbCoinc_1_Presence;
        double myProbCoinc_n_Presences;
        /// <summary>
        /// Seconds in a year of 365.25 days, used to turn durations given in seconds into years.
        /// </summary>
        readonly double SecondsToYearsDivisionFactor = 24.0 * 60.0 * 60.0 * 365.25;

        const double MinimumThresholdProbability = 1.0E-12;

        public SocietalCoincidence(
            double faultDurationSeconds,
            double contactDurationSeconds,
            double exposureDurationYears,
            int numberOfPeople,
            double numberOfContactsPerYear,
            double faultFrequencyPerYear)
        {
            myFaultDurationYears        = faultDurationSeconds/SecondsToYearsDivisionFactor;
            myContactDurationYears      = contactDurationSeconds/SecondsToYearsDivisionFactor;
            myExposureDurationYears     = exposureDurationYears;
            myNumberOfPeople            = numberOfPeople;
            myNumberOfContactsPerYear   = numberOfContactsPerYear;
            myFaultFrequencyPerYear     = faultFrequencyPerYear;
            // Index i holds the value for i+1 fatalities.
            myProbabilityAtLeastI       = new double[myNumberOfPeople];
            myProbabilityEqualToI       = new double[myNumberOfPeople];

            for ( int i = 0; i < myNumberOfPeople; i++ )
            {
                myProbabilityAtLeastI[i] = 0.0;
                myProbabilityEqualToI[i] = 0.0;
            }

            myProbCoinc_1_Presence      = 0.0;
            myProbCoinc_n_Presences     = 0.0;
        }

        public double FaultDurationYears
        {
            get { return myFaultDurationYears; }
            set { myFaultDurationYears = value; }
        }

        public double ContactDurationYears
        {
            get { return myContactDurationYears; }
            set { myContactDurationYears = value; }
        }

        public double ExposureDurationYears
        {
            get { return myExposureDurationYears; }
            set { myExposureDurationYears = value; }
        }

        public int NumberOfPeople
        {
            get { return myNumberOfPeople; }
            set
            {
                myNumberOfPeople = value;
                // Array.Resize keeps existing entries up to the new length and zero-fills any
                // added slots.
                Array.Resize(ref myProbabilityAtLeastI, myNumberOfPeople);
                Array.Resize(ref myProbabilityEqualToI, myNumberOfPeople);
            }
        }

        public double NumberOfContactsPerYear
        {
            get { return myNumberOfContactsPerYear; }
            set { myNumberOfContactsPerYear = value; }
        }

        public void Initialise()
        {
            // Example: fault and contact durations of 0.1 years over 1 exposure year give part1
            // 0.2 and part2 (0.01+0.01)/2 = 0.01, so a single-presence probability of 0.19.
            double part1 = (myFaultDurationYears + myContactDurationYears)/myExposureDurationYears;
            double part2 = (Math.Pow(myFaultDurationYears,2) + Math.Pow(myContactDurationYears,2))/(2.0 * Math.Pow(myExposureDurationYears,2));
            // The many-presence value treats contacts per year times exposure years as independent
            // trials, so 10 trials at 0.19 give 1 - 0.81^10.
            myProbCoinc_1_Presence = part1 - part2; // P(Coinc/1 presence)
            
            // Get probability of coincidence for n people present - ie equivalent to failure rate per number of people.
            myProbCoinc_n_Presences = 1.0 - Math.Pow((1.0 - myProbCoinc_1_Presence),(myNumberOfContactsPerYear*myExposureDurationYears));
        }

        private double CalculateProbabilitiesForN_People_i_Touch(int numTouching)
        {
            double prob = 0.0;
            // Binomial chance that exactly numTouching people are involved, e.g. 3 people, p 0.1
            // and one touching give 3 × 0.1 × 0.9² = 0.243.
            double probOfInvolvedGroup =  Math.Pow(myProbCoinc_n_Presences,numTouching);
            // A zero power means the term is zero, so the combination is not computed.
            if (probOfInvolvedGroup > 0.0 )
            {
                prob = MathUtility.Combination(myNumberOfPeople,numTouching) * probOfInvolvedGroup * Math.Pow( 1.0 - myProbCoinc_n_Presences,(myNumberOfPeople - numTouching));
            }
            return prob;
        }
                
        public double CalculateProbability( int numFatalities)
        {
            double probability = 0.0;
            // Counts above the number of people return 0.0 and write nothing to the arrays.
            if ( numFatalities <= myNumberOfPeople)
            {
                if (numFatalities == 1)
                {
                    // Calculate P(>=1) and save P(=1) to the arrays.
                    // ie the probability of 1 or more fatalities and the probability of exactly 1 fatality.
        
                    double prevProb = 0.0;
                    for (int i = numFatalities; i <= myNumberOfPeople; i++)
                    {
                        // Fault frequency times exposure years is used as the number of
                        // independent faults, turning the per-fault chance of exactly i involved
                        // into a chance over the whole exposure.
                        double probNothappens = Math.Pow((1.0 - CalculateProbabilitiesForN_People_i_Touch(i)),myFaultFrequencyPerYear * myExposureDurationYears);
                        double prob = 1.0 - probNothappens;

                        myProbabilityEqualToI[i-1] = prob;
                        probability += prob;

                        // Test to terminate early
                        if ((prob < prevProb) && (prob < MinimumThresholdProbability ))
                        {
                            break;
                        }

                        prevProb = prob;
                    }

                    myProbabilityAtLeastI[numFatalities-1] = probability;
                
                }
                else
                {
                    // Example: exact values 0.2, 0.05 and 0.01 give at-least-1 of 0.26, then
                    // at-least-2 of 0.06 and at-least-3 of 0.01.
                    probability = (myProbabilityAtLeastI[numFatalities-2] - myProbabilityEqualToI[numFatalities-2]); // remove probability of exactly one fewer fatality.
                    myProbabilityAtLeastI[numFatalities-1] = probability; // Save off probability in array.
                }
            }
            return probability;
        }
    }
}

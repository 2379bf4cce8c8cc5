/*
 * Defines the fixed set of current pathways (touch, step and hand to hand), each pairing a display
 * name with a one-letter code used in file names. GetAllCurrentPaths builds new instances on every
 * call. GetCurrentPathwayByName scans that list for a case-insensitive name match, so callers can
 * store the name and resolve it to an object when needed.
 */
using System;
using System.Collections.Generic;

namespace Argon.Inputs
{
    public class CurrentPathway
    {
        /// <summary>
        /// Random per instance unless overwritten; only the hand-to-hand list entry gets a fixed
        /// value, through HandToHandID.
        /// </summary>
        private Guid myID;
        private string myName;
        /// <summary>
        /// One-letter code ("T", "S" or "H") on the list entries; null on a bare instance.
        /// </summary>
        private string myFilenameComponent;


        public const string TouchVoltageString    = "Touch Voltage";
        public const string StepVoltageString     = "Step Voltage";
        public const string HandToHandString      = "Hand to Hand";

        // Default name.
        private const string DEFAULT_NAME = TouchVoltageString;

        #region Constructor

        // Default Constructor
        public CurrentPathway()
        {
            myID = Guid.NewGuid();
            myName = null;  // This needs to match one of the ToString() in the getList
            myFilenameComponent = null;
        }
        #endregion

        #region Properties (main)

        public Guid ID
        {
            get { return myID; }
            set { myID = value; }
        }
 
        public String Name
        {
            get { return myName; }
            set { myName = value; }
        }

        public String FilenameComponent
        {
            get { return myFilenameComponent; }
            set { myFilenameComponent = value; }
        }

        #endregion

        #region Overiddes and Statics

        /// <summary>
        /// Returns null for an instance whose Name was never set.
        /// </summary>
        public override string ToString() { return myName; }

        public static string GetDefaultName()
        {
            return DEFAULT_NAME;   
        }

        /// <summary>
        /// Parsed again on each access, so every call yields an equal value; this is the only
        /// pathway ID that stays the same across calls to GetAllCurrentPaths.
        /// </summary>
        public static Guid HandToHandID
        {
            get { return new Guid("9C66573B-A8DB-444f-B432-1F6FAAD55349"); }
        }

        /// <summary>
        /// Builds new objects on each call, so the touch and step entries get different random IDs
        /// every time, and changes to returned objects never reach later calls.
        /// </summary>
        public static List<CurrentPathway> GetAllCurrentPaths()
        {
            List<CurrentPathway> currentPaths = new List<CurrentPathway>();
            CurrentPathway curPath;

            // Touch Voltage
            curPath = new CurrentPathway();
            curPath.Name = TouchVoltageString;
            curPath.FilenameComponent = "T";
            currentPaths.Add(curPath);

            // Step Voltage
            curPath = new CurrentPathway();
            curPath.Name = StepVoltageString;
            curPath.FilenameComponent = "S";
            currentPaths.Add(curPath);

            // Hand to Hand Voltage
            curPath = new CurrentPathway();
            curPath.ID = HandToHandID;
            curPath.Name = HandToHandString;
            curPath.FilenameComponent = "H";
            currentPaths.Add(curPath);

            return currentPaths;
        }


        /// <summary>
        /// Case-insensitive scan, so "step voltage" matches "Step Voltage". Returns a new instance,
        /// or null when nothing matches; a null name also gives null, because every listed name is
        /// set.
        /// </summary>
        public static CurrentPathway GetCurrentPathwayByName(String name)
        {
            CurrentPathway result = null;

            foreach (CurrentPathway currentPath in GetAllCurrentPaths())
            {
                if (String.Compare(currentPath.Name, name, true) == 0)
                {
                    result = currentPath;
                    break;
                }
            }

            return result;
        }

        #endregion

    }
}

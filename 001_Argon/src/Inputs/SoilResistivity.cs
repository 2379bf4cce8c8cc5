/*
 * Defines the selectable soil resistivity values, each named by its numeric text, which also
 * serves as its file-name code, plus a ScenariosLimited flag. GetAllSoilResistivity builds the
 * full list of eight values, and GetSoilResistivityByName finds one by its text.
 * GetSoilResistivityLimitedRange builds only the 5 and 50 entries. Every call creates new
 * instances with new random IDs.
 */
using System;
using System.Collections.Generic;


namespace Argon.Inputs
{
    public class SoilResistivity
    {
        /// <summary>
        /// Serves as both the name and the file-name code of the 50 entry, and is the default name
        /// that FibrillationInputs stores.
        /// </summary>
        private const string DEFAULT_NAME = "50";

        /// <summary>
        /// Random per instance, so the IDs of list entries differ between calls.
        /// </summary>
        private Guid myID;
        private string myName;
        private string myFilenameComponent;
        /// <summary>
        /// True on a bare instance; the list builders set it explicitly for each entry.
        /// </summary>
        private bool myScenariosLimited;

        #region Constructor

        // Constructor
        public SoilResistivity()
        {
            myID = Guid.NewGuid();
            myName = null;
            myFilenameComponent = null;
            myScenariosLimited = true;
        }

        #endregion

        #region Properties (content)

        public Guid ID
        {
            get
            {
                return myID;
            }
            set
            {
                myID = value;
            }
        }

        public String Name
        {
            get
            {
                return myName;
            }
            set
            {
                myName = value;
            }
        }

        public String FilenameComponent
        {
            get
            {
                return myFilenameComponent;
            }
            set
            {
                myFilenameComponent = value;
            }
        }

        public bool ScenariosLimited
        {
            get
            {
                return myScenariosLimited;
            }
            set
            {
                myScenariosLimited = value;
            }
        }

        #endregion


        #region Overiddes and Statics

        /// <summary>
        /// Null for an instance whose Name was never set.
        /// </summary>
        public override string ToString() { return myName; }

        public static string GetDefaultName()
        {
            return DEFAULT_NAME;
        }

        /// <summary>
        /// Order runs from low to high: 5 and 50 first, then 100 through 5000.
        /// </summary>
        public static List<SoilResistivity> GetAllSoilResistivity()
        {
            List<SoilResistivity> soilResistivities = new List<SoilResistivity>();
            SoilResistivity soilResistivity;

            // Full range (ie scenarios not limited)

            // 5 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "5";
            soilResistivity.FilenameComponent = "5";
            // The 5 and 50 entries are the only ones in this list with the flag false.
            soilResistivity.ScenariosLimited = false;
            soilResistivities.Add(soilResistivity);

            //50 Ohms
            soilResistivity = new SoilResistivity();
            // Built from DEFAULT_NAME, so a lookup by the default name always lands on this entry.
            soilResistivity.Name = DEFAULT_NAME;
            soilResistivity.FilenameComponent = DEFAULT_NAME;
            soilResistivity.ScenariosLimited = false;
            soilResistivities.Add(soilResistivity);

            // Limited range (ie scenarios are limited)

            // 100 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "100";
            soilResistivity.FilenameComponent = "100";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            // 200 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "200";
            soilResistivity.FilenameComponent = "200";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            // 500 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "500";
            soilResistivity.FilenameComponent = "500";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            // 1000 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "1000";
            soilResistivity.FilenameComponent = "1000";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            // 2000 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "2000";
            soilResistivity.FilenameComponent = "2000";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            // 5000 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "5000";
            soilResistivity.FilenameComponent = "5000";
            soilResistivity.ScenariosLimited = true;
            soilResistivities.Add(soilResistivity);

            return soilResistivities;
        }


        /// <summary>
        /// Compares text, not numbers, ignoring case: "50" matches, but "50.0" or " 50" returns
        /// null, and so does a null name.
        /// </summary>
        public static SoilResistivity GetSoilResistivityByName(String name)
        {
            SoilResistivity result = null;
            foreach (SoilResistivity soilResistivity in GetAllSoilResistivity())
            {
                if (String.Compare(soilResistivity.Name, name, true) == 0)
                {
                    result = soilResistivity;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Return list of Soil Resistivities that are available when
        /// scenarios are limited, ie only 5 and 50 ohms.
        /// </summary>
        /// <returns>List of Soil Resistivities available in the limited range.</returns>
        public static List<SoilResistivity> GetSoilResistivityLimitedRange()
        {
            List<SoilResistivity> soilResistivities = new List<SoilResistivity>();
            SoilResistivity soilResistivity;

            // 5 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = "5";
            soilResistivity.FilenameComponent = "5";
            soilResistivity.ScenariosLimited = false;
            soilResistivities.Add(soilResistivity);

            //50 Ohms
            soilResistivity = new SoilResistivity();
            soilResistivity.Name = DEFAULT_NAME;
            soilResistivity.FilenameComponent = DEFAULT_NAME;
            soilResistivity.ScenariosLimited = false;
            soilResistivities.Add(soilResistivity);

            return soilResistivities;
        }

        #endregion
    }
}

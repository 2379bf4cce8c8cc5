/*
 * Defines the four footwear types, each with a long description, a short description and a
 * file-name code. GetAllFootwearTypes builds new instances on every call. GetFootwearTypeByName
 * matches either the long or the short description, chosen by a flag and ignoring case. Callers
 * that store the short form, as FibrillationInputs can, must pass true when resolving.
 */
using System;
using System.Collections.Generic;

namespace Argon.Inputs
{
    public class FootwearType
    {
        /// <summary>
        /// Short names, compared by GetFootwearTypeByName when useShortVersion is true.
        /// </summary>
        public const string NO_FOOTWEAR_NAME_SHORT = "None";
        public const string STD_FOOTWEAR_NAME_SHORT = "Standard";
        public const string ELECTRICAL_FOOTWEAR_NAME_SHORT = "Electrical";
        public const string SAFETY_GUMBOOT_NAME_SHORT = "Gumboot";


        private const string NO_FOOTWEAR_NAME = "No Footwear (Barefeet)";
        private const string STD_FOOTWEAR_NAME = "Standard Footwear";
        private const string ELECTRICAL_FOOTWEAR_NAME = "Electrical Footwear";
        public const string SAFETY_GUMBOOT_NAME = "Safety Gumboot";
        /// <summary>
        /// Same text as STD_FOOTWEAR_NAME, so the default matches only in a lookup by long name.
        /// </summary>
        private const string DEFAULT_NAME = "Standard Footwear";

        /// <summary>
        /// Random per instance, so the same footwear type gets a new ID on every call to
        /// GetAllFootwearTypes.
        /// </summary>
        private Guid myID;
        private string myDescription;
        private string myDescriptionShort;
        private string myFilenameComponent;

        #region Constructor

        // Constructor
        public FootwearType()
        {
            myID = Guid.NewGuid();
            myDescription = null;       // No Footwear (Barefeet) / Standard Footwear / Electrical Footwear / Safety Gumboot
            myDescriptionShort = null;  // None / Standard / Electrical / Gumboot
            myFilenameComponent = null; // FWN / FWY / FWE / FWG
        }

        #endregion

        #region Properties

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

        public String Description
        {
            get
            {
                return myDescription;
            }
            set
            {
                myDescription = value;
            }
        }

        public String DescriptionShort
        {
            get
            {
                return myDescriptionShort;
            }
            set
            {
                myDescriptionShort = value;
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

        #endregion

        #region Overiddes and Statics

        /// <summary>
        /// Gives the long description, never the short one.
        /// </summary>
        public override string ToString() 
        { 
            return myDescription; 
        }

        public static string GetDefaultName()
        {
            return DEFAULT_NAME;
        }

        /// <summary>
        /// Returns the long form; the short form is NO_FOOTWEAR_NAME_SHORT.
        /// </summary>
        public static string GetNoFootwearName()
        {
            return NO_FOOTWEAR_NAME;
        }


        /// <summary>
        /// Order is none, standard, electrical, gumboot. New objects are built on each call, so
        /// edits to returned items do not carry over to later calls.
        /// </summary>
        public static List<FootwearType> GetAllFootwearTypes()
        {
            List<FootwearType> footwears = new List<FootwearType>();
            FootwearType footwear;

            // No Footwear
            footwear = new FootwearType();
            footwear.Description = NO_FOOTWEAR_NAME;
            footwear.DescriptionShort = FootwearType.NO_FOOTWEAR_NAME_SHORT;
            footwear.FilenameComponent = "FWN";
            footwears.Add(footwear);

            // Standard Footwear
            footwear = new FootwearType();
            footwear.Description = STD_FOOTWEAR_NAME;
            footwear.DescriptionShort = FootwearType.STD_FOOTWEAR_NAME_SHORT;
            footwear.FilenameComponent = "FWY";
            footwears.Add(footwear);

            // Electrical Footwear
            footwear = new FootwearType();
            footwear.Description = ELECTRICAL_FOOTWEAR_NAME;
            footwear.DescriptionShort = FootwearType.ELECTRICAL_FOOTWEAR_NAME_SHORT;
            footwear.FilenameComponent = "FWE";
            footwears.Add(footwear);

            // Safety Gumboot
            footwear = new FootwearType();
            footwear.Description = SAFETY_GUMBOOT_NAME;
            footwear.DescriptionShort = FootwearType.SAFETY_GUMBOOT_NAME_SHORT;
            footwear.FilenameComponent = "FWG";
            footwears.Add(footwear);

            return footwears;
        }

        /// <summary>
        /// Only one form is compared per call: ("gumboot", true) matches the last entry, while
        /// ("Gumboot", false) returns null. A null name also returns null, because no listed
        /// description is null.
        /// </summary>
        public static FootwearType GetFootwearTypeByName(String name, bool useShortVersion)
        {
            FootwearType result = null;

            foreach (FootwearType footwear in GetAllFootwearTypes())
            {
                string footwearName = footwear.Description;
                // The flag chooses which field is compared; without it the long description is
                // used.
                if (useShortVersion)
                {
                    footwearName = footwear.DescriptionShort;
                }

                if (String.Compare(footwearName, name, true) == 0)
                {
                    result = footwear;
                    break;
                }
            }

            return result;
        }

        #endregion
    }
}

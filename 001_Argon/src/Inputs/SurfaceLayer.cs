/*
 * Defines the four surface layer choices. Each carries a name, a file-name code, a resistivity, a
 * depth, a flashover voltage as text and a SurfaceLayerEnum value. GetAllSurfaceLayers builds new
 * instances on every call. GetSurfaceLayerByName picks one by case-insensitive name, which is how
 * FibrillationInputs turns its stored name into an object.
 */
using System;
using System.Collections.Generic;

using Argon.Enumerations;

namespace Argon.Inputs
{
    public class SurfaceLayer
    {

        public const string NoSurfaceLayerString    = "None";
        public const string CrushedRockString       = "Crushed Rock";
        public const string AsphaltString           = "Asphalt";
        public const string ConcreteSlabString      = "Concrete Slab"; 

        /// <summary>
        /// "None", so a default FibrillationInputs resolves to the entry with zero resistivity and
        /// depth.
        /// </summary>
        private const string DEFAULT_NAME = NoSurfaceLayerString;


        #region Member Variables (7)

        /// <summary>
        /// Random per instance, so list entries get new IDs on every call and cannot be matched by
        /// ID across calls.
        /// </summary>
        private Guid myID;
        private string myName;
        private string myFilenameComponent;

        private double myResistivity;   // Units = [Ohms Metre]
        private double myDepth;         // Units = [metres]
        /// <summary>
        /// Kept as text because it can hold either a number such as "3000" or "Not Specified"; code
        /// that reads it as a number must handle the second case.
        /// </summary>
        private string myFlashoverVoltage;

        /// <summary>
        /// Set on the list entries; a bare instance keeps SurfaceLayerEnum.None.
        /// </summary>
        private SurfaceLayerEnum mySurfaceLayerEnumeration;

        #endregion Member Variables

        #region Constructor

        // Constructor
        public SurfaceLayer()
        {
            myID = Guid.NewGuid();
            myName = null;  // This needs to match one of the ToString() in the getList
            myFilenameComponent = null;
            myResistivity = 0.0;
            myDepth = 0.0;
            // The same placeholder text that the list entries use when no value is given.
            myFlashoverVoltage = "Not Specified";
            mySurfaceLayerEnumeration = SurfaceLayerEnum.None;
        }

        #endregion

        #region Properties (7)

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

        public double Resistivity
        {
            get
            {
                return myResistivity;
            }
            set
            {
                myResistivity = value;
            }
        }

        public double Depth
        {
            get
            {
                return myDepth;
            }
            set
            {
                myDepth = value;
            }
        }

        /// <summary>
        /// No parsing or checking on set; any string is stored as given.
        /// </summary>
        public String FlashoverVoltage
        {
            get
            {
                return myFlashoverVoltage;
            }
            set
            {
                myFlashoverVoltage = value;
            }
        }

        public SurfaceLayerEnum SurfaceLayerEnumeration
        {
            get
            {
                return mySurfaceLayerEnumeration;
            }
            set
            {
                mySurfaceLayerEnumeration = value;
            }
        }

        #endregion Properties

        #region Overiddes and Statics

        public override string ToString()
        {
            return myName;
        }

        public static string GetDefaultName()
        {
            return DEFAULT_NAME;
        }

        /// <summary>
        /// Order is none, crushed rock, asphalt, concrete slab. Crushed rock and concrete slab
        /// share resistivity 3000 and depth 0.1, and differ in name and SurfaceLayerEnum value.
        /// </summary>
        public static List<SurfaceLayer> GetAllSurfaceLayers()
        {
            List<SurfaceLayer> surfacelayers = new List<SurfaceLayer>();
            SurfaceLayer surfacelayer;

            // None
            surfacelayer = new SurfaceLayer();
            surfacelayer.Name = NoSurfaceLayerString;
            surfacelayer.FilenameComponent = "N";
            // The none entry has zero resistivity and depth, matching the constructor defaults.
            surfacelayer.Resistivity = 0;
            surfacelayer.Depth = 0.0;
            surfacelayer.FlashoverVoltage = "Not Specified";
            surfacelayer.SurfaceLayerEnumeration = SurfaceLayerEnum.None;
            surfacelayers.Add(surfacelayer);

            // Crushed Rock
            surfacelayer = new SurfaceLayer();
            surfacelayer.Name = CrushedRockString;
            surfacelayer.FilenameComponent = "C";
            surfacelayer.Resistivity = 3000;
            surfacelayer.Depth = 0.1;
            surfacelayer.FlashoverVoltage = "Not Specified";
            surfacelayer.SurfaceLayerEnumeration = SurfaceLayerEnum.CrushedRock;
            surfacelayers.Add(surfacelayer);

            // Asphalt
            surfacelayer = new SurfaceLayer();
            surfacelayer.Name = AsphaltString;
            surfacelayer.FilenameComponent = "A";
            // Asphalt is the only entry with a numeric flashover voltage.
            surfacelayer.Resistivity = 10000;
            surfacelayer.Depth = 0.1;
            surfacelayer.FlashoverVoltage = "3000";
            surfacelayer.SurfaceLayerEnumeration = SurfaceLayerEnum.Asphalt;
            surfacelayers.Add(surfacelayer);

            // Concrete Slab
            surfacelayer = new SurfaceLayer();
            surfacelayer.Name = ConcreteSlabString;
            surfacelayer.FilenameComponent = "C";
            surfacelayer.Resistivity = 3000;
            surfacelayer.Depth = 0.1;
            surfacelayer.FlashoverVoltage = "Not Specified";
            surfacelayer.SurfaceLayerEnumeration = SurfaceLayerEnum.Slab;
            surfacelayers.Add(surfacelayer);

            return surfacelayers;
        }

        /// <summary>
        /// Returns a new instance, or null when nothing matches; a null name gives null, because
        /// every listed name is set.
        /// </summary>
        public static SurfaceLayer GetSurfaceLayerByName(String name)
        {
            SurfaceLayer result = null;

            foreach (SurfaceLayer surfacelayer in GetAllSurfaceLayers())
            {
                if (String.Compare(surfacelayer.Name, name, true) == 0)
                {
                    result = surfacelayer;
                    break;
                }
            }

            return result;
        }

        #endregion
    }
}

/*
 * Describes one coincidence reduction measure, made up of a name and a reduction factor, plus a
 * fixed catalogue of measures that is rebuilt on every request. Catalogue entries are identified
 * by name. Only the "Other ..." entry saves its factor to XML, and equality compares factors only
 * for that entry. Loading restores just the name and, for "Other ...", the factor, so other
 * entries recover their factor by a name lookup against the catalogue.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Argon.Inputs
{
    public class CoincidenceReduction
    {
        private const string DEFAULT_NAME = "None";
        public const string ClassXmlID = "CoincidenceReduction";
        public static string OtherString = "Other ...";

        /// <summary>
        /// New objects get a fresh GUID and the copy constructor keeps the source's. Neither saving
        /// nor Equals uses it.
        /// </summary>
        private Guid myID;
        private string myName;
        private double myReductionFactor;

        public CoincidenceReduction()
        {
            myID = System.Guid.NewGuid();
            myName = null;
            myReductionFactor = 0d;
        }

        /// <summary>
        /// copy must not be null.
        /// </summary>
        public CoincidenceReduction(CoincidenceReduction copy)
        {
            myID = copy.myID;
            myName = copy.myName;
            myReductionFactor = copy.myReductionFactor;
        }

        public Guid ID
        {
            get { return myID; }
            set { myID = value; }
        }

        public string Name
        {
            get { return myName; }
            set { myName = value; }
        }

        public double ReductionFactor
        {
            get { return myReductionFactor; }
            set { myReductionFactor = value; }
        }

        public override string ToString()
        {
            return myName;
        }

        #region Access     
        /// <summary>
        /// Returns the string to be set as a selected item if currently editing an new object.
        /// </summary>
        public static string GetDefaultName()
        {
            // This name matches the first entry of GetAllCoincidenceReductions, whose factor is 1.
            return CoincidenceReduction.DEFAULT_NAME;            
        }
                
        /// <summary>
        /// Get all coincidence reductions.
        /// </summary>
        public static List<CoincidenceReduction> GetAllCoincidenceReductions()
        {
            // Every call builds six new objects, each with a new GUID, so callers can change them
            // without affecting later calls. The list order here is the order callers see, and
            // both "None" and "Other ..." carry a factor of 1.
            List<CoincidenceReduction> tempCoincidenceReductions = new List<CoincidenceReduction>();

            CoincidenceReduction tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = CoincidenceReduction.DEFAULT_NAME;
            tempReductionFactor.ReductionFactor = 1d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = "Install fence";
            tempReductionFactor.ReductionFactor = 0.01d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = "Install insulation paint";
            tempReductionFactor.ReductionFactor = 0.4d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = "Install deterrent (barbed) wire";
            tempReductionFactor.ReductionFactor = 0.7d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = "Install sign";
            tempReductionFactor.ReductionFactor = 0.8d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            tempReductionFactor = new CoincidenceReduction();
            tempReductionFactor.Name = CoincidenceReduction.OtherString;
            tempReductionFactor.ReductionFactor = 1d;
            tempCoincidenceReductions.Add(tempReductionFactor);

            return tempCoincidenceReductions;
        }

        /// <summary>
        /// The name is always written but the factor only for "Other ...", so other entries depend
        /// on their name to recover the factor. The ID is not saved.
        /// </summary>
        public void SaveToXmlFile(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);
            writer.WriteStartElement("Name");
            writer.WriteValue(myName);
            writer.WriteEndElement();
            if (myName == CoincidenceReduction.OtherString)
            {
                writer.WriteStartElement("ReductionFactor");
                writer.WriteValue(myReductionFactor);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush(); 
        }

        /// <summary>
        /// Reads until EOF, so it needs a reader scoped to this element, such as the subtree reader
        /// CoincidenceInputs passes in. Fields are not reset first, so a missing element leaves the
        /// current value in place.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {                
                switch (reader.Name)
                {                    
                    case "Name":
                        this.Name = reader.ReadElementContentAsString();
                        break;
                    case "ReductionFactor":
                        this.ReductionFactor = (double)reader.ReadElementContentAsDouble();
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }
                
        /// <summary>
        /// string.Compare is case-sensitive here and treats two null names as equal, and IDs are
        /// ignored. For example, two "Install fence" objects with factors 0.01 and 0.5 are equal,
        /// while two "Other ..." objects with those factors are not. copy must not be null.
        /// </summary>
        public bool Equals(CoincidenceReduction copy)
        {
            bool areTheyEqual = true;        
            if (string.Compare(myName, copy.myName) != 0)
            {
                areTheyEqual = false;
            }
            else if(string.Compare(myName, CoincidenceReduction.OtherString) == 0 &&
                     myReductionFactor != copy.myReductionFactor)
            {
                areTheyEqual = false;
            }
            return areTheyEqual;                             
        }

        /// <summary>
        /// Get coincidence reduction BY Name.
        /// </summary>                
        public static CoincidenceReduction GetCoincidenceReductionByName(string name)
        {
            // Matching ignores case, so "install SIGN" finds "Install sign". The first match wins,
            // null is returned when nothing matches, and each call returns a newly built object.
            CoincidenceReduction returnedObject = null;
            foreach (CoincidenceReduction tempObject in CoincidenceReduction.GetAllCoincidenceReductions())                
            {                
                if (string.Compare(tempObject.Name, name, true) == 0)
                {
                    // Found match.
                    returnedObject = tempObject;
                    break;
                }
            }
            return returnedObject;
        }
       #endregion Access       
    }
}

/*
 * Holds a named, fixed-capacity array of coincidence categories together with a fault duration in
 * seconds. The array is filled in order through AddCatgeory and written to XML under the element
 * names given by the attributes.
 */
using System;
using System.Xml.Serialization;

namespace Argon.CalculatorDataStructures
{
    [XmlRoot("categoryList")]
    public class TimeDependentCoincidenceCategoryList
    {
        [XmlElement("listName")]
        public System.String myListName;
        [XmlElement("faultDuration")] // time in seconds
        double myFaultDuration;
        [XmlArray("coincidenceCategories"),
            XmlArrayItem("coincidenceCategory")]
        public TimeDependentCoincidenceCategory[] myCoincidenceCategories;
        
        int myCurrentIndex;
        int myNumCategories;

        public double FaultDuration
        {
            get { return myFaultDuration; }
            set { myFaultDuration = value; }
        }

        // Intended use is to create an empty object then populate it with the Add function.
        public TimeDependentCoincidenceCategoryList(String listName, int numCategories)
        {
            // Capacity is fixed here, and slots not filled by AddCatgeory stay null; a negative
            // count makes the array allocation throw.
            myListName = listName;
            myNumCategories = numCategories;
            myCoincidenceCategories = new TimeDependentCoincidenceCategory[numCategories];
            myCurrentIndex = 0;
        }

        // For Xml Serialiser
        public TimeDependentCoincidenceCategoryList()
        {
            myListName = "DefaultListName";
            // With capacity 0, AddCatgeory always returns false on a deserialised list; the
            // serializer assigns the public array field directly instead.
            myNumCategories = 0;
            myCoincidenceCategories = null;
            myCurrentIndex = 0;
        }
        
        /// <summary>
        /// Stores the entry in the next free slot and returns true. Once capacity is reached it
        /// returns false and stores nothing. A null entry is accepted and takes up a slot.
        /// </summary>
        public bool AddCatgeory(TimeDependentCoincidenceCategory categoryEntry)
        {
            bool flag = false;

            if (myCurrentIndex < myNumCategories)
            {
                flag = true;
                myCoincidenceCategories[myCurrentIndex] = categoryEntry;
                myCurrentIndex++;
            }

            return flag;
        }
    }
}

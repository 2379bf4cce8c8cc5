/*
 * Holds one named contact case: contact counts and durations for individuals and for groups,
 * attendance and gathering figures, and a time base mode. GetAllAccessScenarios builds nine fixed
 * presets, and only the last, named by OtherString, starts empty with every figure at zero. The
 * XML form and Equals both split on that name. A preset is saved as its name alone and matched by
 * name alone. The Other entry is saved with all its figures and matched on every one of them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Argon.Enumerations;

namespace Argon.Inputs
{
    public class AccessScenario
    {
        /// <summary>
        /// Name of the preset whose figures are not fixed. SaveToXmlFile, OpenFromXML and Equals
        /// all compare against this field's current value. It is a public static field, not a
        /// const, so assigning it at run time changes which name those methods treat as the Other
        /// entry. The last preset takes its name straight from this field, so it always follows
        /// along.
        /// </summary>
        public static string OtherString = "Other ...";
        /// <summary>
        /// Wrapper element name. SaveToXmlFile writes it and OpenFromXML requires it through
        /// ReadStartElement, so the two always agree.
        /// </summary>
        public const string ClassXmlID = "ContactScenario";

        /// <summary>
        /// A new Guid for each default-built instance. The copy constructor keeps it, but Update,
        /// Equals and the XML methods never touch it, so it is neither saved nor compared.
        /// </summary>
        private Guid myID;
        private string myName;
        private string myDescription;
        /// <summary>
        /// Despite its name, this is the backing field of ContactsPerPeriodIndividual.
        /// </summary>
        private double myContactsPerYearIndividual;
        private double myContactDurationSecsIndividual;
        private double myContactsPerPeriodGroup;
        private double myContactDurationSecsGroup;
        private TimeBaseModeEnum myTimeBaseMode;
        /// <summary>
        /// Backing field of AttendanceDurationHoursIndividual; the property name and the field name
        /// differ.
        /// </summary>
        private double myGatheringDurationIndividual;
        /// <summary>
        /// Backing field of NumAttendancesPerYearIndividual.
        /// </summary>
        private double myNumGatheringsIndividual;
        private double myGatheringDurationGroup;
        private double myNumGatheringsGroup;

        /// <summary>
        /// Starts with a fresh ID, a null name and description, every figure at 0.0 and mode
        /// NotAssigned. The presets in GetAllAccessScenarios keep these zeroes for any figure they
        /// do not set.
        /// </summary>
        public AccessScenario()
        {
            myID = Guid.NewGuid();
            myName = null;
            myDescription = null;
            myContactsPerYearIndividual = 0.0;
            myContactDurationSecsIndividual = 0.0;
            myContactsPerPeriodGroup = 0.0;
            myContactDurationSecsGroup = 0.0;
            myTimeBaseMode = TimeBaseModeEnum.NotAssigned;
            myGatheringDurationIndividual = 0.0;
            myNumGatheringsIndividual = 0.0;
            myGatheringDurationGroup = 0.0;
            myNumGatheringsGroup = 0.0;
        }

        /// <summary>
        /// Copies every field, including ID, so the copy keeps the same identity. Update copies the
        /// same values but leaves the target's own ID alone.
        /// </summary>
        public AccessScenario(AccessScenario copy)
        {
            myID = copy.myID;
            myName = copy.myName;
            myDescription = copy.myDescription;
            myContactsPerYearIndividual = copy.myContactsPerYearIndividual;
            myContactDurationSecsIndividual = copy.myContactDurationSecsIndividual;
            myContactsPerPeriodGroup = copy.myContactsPerPeriodGroup;
            myContactDurationSecsGroup = copy.myContactDurationSecsGroup;
            myTimeBaseMode = copy.myTimeBaseMode;
            myGatheringDurationIndividual = copy.myGatheringDurationIndividual;
            myNumGatheringsIndividual = copy.myNumGatheringsIndividual;
            myGatheringDurationGroup = copy.myGatheringDurationGroup;
            myNumGatheringsGroup = copy.myNumGatheringsGroup;
        }

        #region "Properties"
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
        public string Description
        {
            get { return myDescription; }
            set { myDescription = value; }
        }

        /// <summary>
        /// Reads and writes myContactsPerYearIndividual.
        /// </summary>
        public double ContactsPerPeriodIndividual
        {
            get { return myContactsPerYearIndividual; }
            set { myContactsPerYearIndividual = value; }
        }

        public double ContactDurationSecsIndividual
        {
            get { return myContactDurationSecsIndividual; }
            set { myContactDurationSecsIndividual = value; }
        }

        public double ContactDurationSecsGroup
        {
            get { return myContactDurationSecsGroup; }
            set { myContactDurationSecsGroup = value; }
        }

        public double ContactsPerPeriodGroup
        {
            get { return myContactsPerPeriodGroup; }
            set { myContactsPerPeriodGroup = value; }
        }

        public TimeBaseModeEnum TimeBaseMode
        {
            get { return myTimeBaseMode; }
            set { myTimeBaseMode = value; }
        }

        /// <summary>
        /// Reads and writes myGatheringDurationIndividual.
        /// </summary>
        public double AttendanceDurationHoursIndividual
        {
            get { return myGatheringDurationIndividual; }
            set { myGatheringDurationIndividual = value; }
        }

        /// <summary>
        /// Reads and writes myNumGatheringsIndividual.
        /// </summary>
        public double NumAttendancesPerYearIndividual
        {
            get { return myNumGatheringsIndividual; }
            set { myNumGatheringsIndividual = value; }
        }

        public double GatheringDurationGroup
        {
            get { return myGatheringDurationGroup; }
            set { myGatheringDurationGroup = value; }
        }

        public double NumGatheringsGroup
        {
            get { return myNumGatheringsGroup; }
            set { myNumGatheringsGroup = value; }
        }
        #endregion "Properties"

        /// <summary>
        /// Returns the name, which stays null for a default-built instance until Name is set.
        /// </summary>
        public override string ToString()
        {
            return myName;
        }
        /// <summary>
        /// Builds new objects in a new list on each call, so a caller can edit the entries without
        /// affecting later calls or GetAccessScenarioByName. Four presets use
        /// GatheringTimeDependent and set the attendance and gathering figures: Playing Field,
        /// School Playground and the two Aquatic Centre entries. Four use TimeIndependent and leave
        /// those four figures at 0.0. For example, Backyard keeps 416 and 312 contacts but zero for
        /// the attendance and gathering values. The Other entry comes last.
        /// </summary>
        public static List<AccessScenario> GetAllAccessScenarios()
        {
            List<AccessScenario> collection = new List<AccessScenario>();

            AccessScenario scenario = new AccessScenario();
            scenario.Name = "Playing Field";
            scenario.Description = "Towers/poles located <20m from a playing field where people are likely to contact on weekends.";
            scenario.ContactsPerPeriodIndividual = 2.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 1.0;
            scenario.ContactDurationSecsGroup = 4;
            scenario.AttendanceDurationHoursIndividual = 1.5;
            scenario.NumAttendancesPerYearIndividual = 40.0;
            scenario.GatheringDurationGroup = 6.0;
            scenario.NumGatheringsGroup = 60.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.GatheringTimeDependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "School Playground";
            scenario.Description = "Contact with items in a school playground (taps, fences, towers), where there is likely to be regular contact over 40 weeks of the year.";
            scenario.ContactsPerPeriodIndividual = 5.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 3.0;
            scenario.ContactDurationSecsGroup = 4.0;
            scenario.AttendanceDurationHoursIndividual = 1.0;
            scenario.NumAttendancesPerYearIndividual = 200.0;
            scenario.GatheringDurationGroup = 1.0;
            scenario.NumGatheringsGroup = 200.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.GatheringTimeDependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "Backyard";
            scenario.Description = "Contact with items in a backyard (taps, fences) where there is likely to be regular contact over a year.";
            scenario.ContactsPerPeriodIndividual = 416.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 312.0;
            scenario.ContactDurationSecsGroup = 4.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.TimeIndependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "Urban Interface";
            scenario.Description = "Transmission towers/poles within 100m of houses, where people visit occasionally.";
            scenario.ContactsPerPeriodIndividual = 100.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 75.0;
            scenario.ContactDurationSecsGroup = 4.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.TimeIndependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "Aquatic Centre (All Year)";
            scenario.Description = "Contact near public pools, beaches which are open and used by the public for 12 months of the year.";
            scenario.ContactsPerPeriodIndividual = 7.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 5.0;
            scenario.ContactDurationSecsGroup = 2.0;
            scenario.GatheringDurationGroup = 10.0;
            scenario.NumGatheringsGroup = 365.0;
            scenario.AttendanceDurationHoursIndividual = 2.0;
            scenario.NumAttendancesPerYearIndividual = 365.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.GatheringTimeDependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "Aquatic Centre (5 Months)";
            scenario.Description = "Contact near public pools, beaches which are open and used by the public for 5 months of the year.";
            scenario.ContactsPerPeriodIndividual = 7.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 5.0;
            scenario.ContactDurationSecsGroup = 2.0;
            scenario.GatheringDurationGroup = 10.0;
            scenario.NumGatheringsGroup = 150.0;
            scenario.AttendanceDurationHoursIndividual = 2.0;
            scenario.NumAttendancesPerYearIndividual = 150.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.GatheringTimeDependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "Remote";
            scenario.Description = "Towers/poles in a remote location (bush, away from tracks), where people are unlikely to visit";
            scenario.ContactsPerPeriodIndividual = 10.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 7;
            scenario.ContactDurationSecsGroup = 4.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.TimeIndependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            scenario.Name = "MEN";
            scenario.Description = "Multiple contacts with items associated with the MEN on a daily basis";
            scenario.ContactsPerPeriodIndividual = 2000.0;
            scenario.ContactDurationSecsIndividual = 4.0;
            scenario.ContactsPerPeriodGroup = 1500.0;
            scenario.ContactDurationSecsGroup = 4.0;
            scenario.TimeBaseMode = TimeBaseModeEnum.TimeIndependent;
            collection.Add(scenario);

            scenario = new AccessScenario();
            // The Other entry sets only its name, description and mode Common. Every figure stays
            // at the constructor's 0.0, ready to be filled in.
            scenario.Name = OtherString;
            scenario.Description = "Enter Contact data as required ";
            scenario.TimeBaseMode = TimeBaseModeEnum.Common;
            collection.Add(scenario);

            return collection;
        }

        /// <summary>
        /// Always writes the Name element first. TimeBaseMode is never written, so OpenFromXML has
        /// to restore it separately.
        /// </summary>
        public void SaveToXmlFile(XmlWriter writer)
        {
            writer.WriteStartElement(ClassXmlID);

            writer.WriteStartElement("Name");
            writer.WriteValue(myName);
            writer.WriteEndElement();
            // This uses ordinal, case-sensitive ==. Only an exact "Other ..." name writes the
            // eight figures and the description. A preset writes its name alone, and its figures
            // can be rebuilt from the name through GetAccessScenarioByName.
            if (myName == OtherString)
            {
                writer.WriteStartElement("Description");
                writer.WriteValue(myDescription);
                writer.WriteEndElement();

                writer.WriteStartElement("ContactsPerPeriodIndividual");
                writer.WriteValue(ContactsPerPeriodIndividual);
                writer.WriteEndElement();

                writer.WriteStartElement("ContactDurationSecsIndividual");
                writer.WriteValue(ContactDurationSecsIndividual);
                writer.WriteEndElement();

                writer.WriteStartElement("ContactsPerPeriodGroup");
                writer.WriteValue(ContactsPerPeriodGroup);
                writer.WriteEndElement();

                writer.WriteStartElement("ContactDurationSecsGroup");
                writer.WriteValue(ContactDurationSecsGroup);
                writer.WriteEndElement();

                writer.WriteStartElement("AttendanceDurationHoursIndividual");
                writer.WriteValue(AttendanceDurationHoursIndividual);
                writer.WriteEndElement();

                writer.WriteStartElement("NumAttendancesPerYearIndividual");
                writer.WriteValue(NumAttendancesPerYearIndividual);
                writer.WriteEndElement();

                writer.WriteStartElement("GatheringDurationGroup");
                writer.WriteValue(GatheringDurationGroup);
                writer.WriteEndElement();

                writer.WriteStartElement("NumGatheringsGroup");
                writer.WriteValue(NumGatheringsGroup);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Consumes the ContactScenario start tag, then reads child elements until the reader
        /// reports EOF. The reader should therefore be limited to this element, such as one from
        /// ReadSubtree; otherwise the loop would also consume whatever follows. Each
        /// ReadElementContentAs call moves past the element it reads. Values are parsed in the XML
        /// schema format that XmlWriter.WriteValue produces. Any figure missing from the file keeps
        /// this instance's current value.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                string name = reader.Name;
                switch (name)
                {
                    case "Name":
                        this.Name = reader.ReadElementContentAsString();
                        // The file holds no mode, so Common is set here for the Other entry, using
                        // the same ordinal comparison as SaveToXmlFile. For a preset name the mode
                        // is left unchanged, so a freshly constructed instance stays NotAssigned.
                        if (this.Name == OtherString)
                        {
                            TimeBaseMode = TimeBaseModeEnum.Common;
                        }
                        break;
                    case "Description":
                        this.Description = reader.ReadElementContentAsString();
                        break;
                    case "ContactsPerPeriodIndividual":
                        this.ContactsPerPeriodIndividual = reader.ReadElementContentAsDouble();
                        break;
                    case "ContactDurationSecsIndividual":
                        this.ContactDurationSecsIndividual = reader.ReadElementContentAsDouble();
                        break;
                    case "ContactsPerPeriodGroup":
                        this.ContactsPerPeriodGroup = reader.ReadElementContentAsDouble();
                        break;
                    case "ContactDurationSecsGroup":
                        this.ContactDurationSecsGroup = reader.ReadElementContentAsDouble();
                        break;
                    case "AttendanceDurationHoursIndividual":
                        this.AttendanceDurationHoursIndividual = reader.ReadElementContentAsDouble();
                        break;
                    case "NumAttendancesPerYearIndividual":
                        this.NumAttendancesPerYearIndividual = reader.ReadElementContentAsDouble();
                        break;
                  case "GatheringDurationGroup":
                        this.GatheringDurationGroup = reader.ReadElementContentAsDouble();
                        break;
                    case "NumGatheringsGroup":
                        this.NumGatheringsGroup = reader.ReadElementContentAsDouble();
                        break;
                    // Steps over end tags, text and unknown elements one node at a time, so the
                    // loop always advances.
                    default:
                        reader.Read();
                        break;
                }
            }
        }
        /// <summary>
        /// Copies every value except ID, so this object keeps its own identity while taking on the
        /// other scenario's content.
        /// </summary>
        public void Update(AccessScenario copy)
        {
            myName = copy.myName;
            myDescription = copy.myDescription;
            myContactsPerYearIndividual = copy.myContactsPerYearIndividual;
            myContactDurationSecsIndividual = copy.myContactDurationSecsIndividual;
            myContactsPerPeriodGroup = copy.myContactsPerPeriodGroup;
            myContactDurationSecsGroup = copy.myContactDurationSecsGroup;
            myTimeBaseMode = copy.myTimeBaseMode;
            myGatheringDurationIndividual = copy.myGatheringDurationIndividual;
            myNumGatheringsIndividual = copy.myNumGatheringsIndividual;
            myGatheringDurationGroup = copy.myGatheringDurationGroup;
            myNumGatheringsGroup = copy.myNumGatheringsGroup;
        }

        /// <summary>
        /// This is an overload taking AccessScenario. It does not override Object.Equals, so
        /// collection lookups that use default equality compare references instead.
        /// </summary>
        public bool Equals(AccessScenario copy)
        {
            bool matched = true;
            // Names are compared ignoring case, so "backyard" matches "Backyard". When the names
            // match but are not the Other name, the result is true whatever the figures are. For
            // example, two Backyard objects holding 416 and 500 contacts still count as equal.
            if (String.Compare(myName,copy.myName,true) != 0)
            {
                matched = false;
            }
            else if (String.Compare(myName,OtherString, true) == 0)
            {
                // Only for the Other entry are all values compared. The description is compared
                // ignoring case, and the doubles and mode must match exactly.
                if (String.Compare(myDescription, copy.myDescription, true) != 0 || 
                    myContactsPerYearIndividual != copy.myContactsPerYearIndividual ||
                    myContactDurationSecsIndividual != copy.myContactDurationSecsIndividual ||
                    myContactsPerPeriodGroup != copy.myContactsPerPeriodGroup ||
                    myContactDurationSecsGroup != copy.myContactDurationSecsGroup ||
                    myTimeBaseMode != copy.myTimeBaseMode ||
                    myGatheringDurationIndividual != copy.myGatheringDurationIndividual ||
                    myNumGatheringsIndividual != copy.myNumGatheringsIndividual ||
                    myGatheringDurationGroup != copy.myGatheringDurationGroup ||
                    myNumGatheringsGroup != copy.myNumGatheringsGroup)
                {
                    matched = false;
                }
            }
            return matched;
        }

        /// <summary>
        /// Scans a freshly built preset list and returns the first name matching
        /// case-insensitively, as a new object on each call. If no name matches, including when the
        /// name is null, it returns null.
        /// </summary>
        public static AccessScenario GetAccessScenarioByName(string name)
        {
            AccessScenario access = null;
            List<AccessScenario> accessList = GetAllAccessScenarios();
            foreach (AccessScenario scenario in accessList)
            {
                if(String.Compare(scenario.Name,name,true) == 0)
                {
                    access = scenario;
                    break;
                }
            }
            return access;
        }
    }
}

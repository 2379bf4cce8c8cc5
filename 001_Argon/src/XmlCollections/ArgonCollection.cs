/*
 * Keeps one current ArgonScenario, built on the input objects passed in, and reads and writes it
 * as an ArgonCollection XML document. That document holds a collection name and one scenario
 * element. A snapshot taken by UpdateLastSavedScenario is compared with the current scenario to
 * detect unsaved edits. The scenario list holds only the current scenario, and both loading and
 * saving work on that scenario alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Argon.Inputs;
using Argon.Enumerations;

namespace Argon.XmlCollections
{
    public class ArgonCollection
    {
        private const string FileExtension = "rba";
        private const string DefaultName = "Default Collection";

        public const string ClassXmlID = "ArgonCollection";
        
        /// <summary>
        /// Holds just the current scenario after construction; OpenFromXML does not change it.
        /// </summary>
        private List<ArgonScenario> myListScenarios;
        private ArgonScenario myCurrentScenario;
        /// <summary>
        /// Stays null until UpdateLastSavedScenario runs, and while it is null
        /// ModifiedScenariosDetected reports false.
        /// </summary>
        private ArgonScenario myLastSavedScenario;
        private string myName;

        public ArgonScenario CurrentScenario
        {
            get { return myCurrentScenario; }
            set { myCurrentScenario = value; }
        }
        public List<ArgonScenario> ListScenarios
        {
            get { return myListScenarios; }
            set { myListScenarios = value; }
        }

        public ArgonCollection(CoincidenceInputs coincidenceInputs, FibrillationInputs fibrillationInputs)
        {
            myName = DefaultName;
            myListScenarios = new List<ArgonScenario>();
            // The scenario shares the caller's input objects, so loading a file fills those same
            // objects in place.
            myCurrentScenario = new ArgonScenario(coincidenceInputs, fibrillationInputs);
            myListScenarios.Add(myCurrentScenario);
            myLastSavedScenario = null;
        }

        /// <summary>
        /// Reads children until EOF. Every ArgonScenario element is loaded into the same current
        /// scenario, so a second element overwrites values from the first. When there is no current
        /// scenario, the element is still stepped past.
        /// </summary>
        public void OpenFromXML(XmlReader reader)
        {
            reader.ReadStartElement(ClassXmlID);
            while (!reader.EOF)
            {
                string name = reader.Name;
                switch (name)
                {
                    case "CollectionName":
                        myName = reader.ReadElementContentAsString();
                        break;
                    case ArgonScenario.ClassXmlID:
                        XmlReader scenarioReader = reader.ReadSubtree();
                        if (myCurrentScenario != null)
                        {
                            myCurrentScenario.OpenFromXML(scenarioReader);
                        }
                        scenarioReader.Close();
                        // Once the subtree reader is closed, the outer reader sits on the
                        // scenario's end tag. For an empty element such as <ArgonScenario/>, it
                        // sits on the element itself. Either branch then moves past the element.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }

        public void UpdateCurrentScenarioFileTimeBaseMode(TimeBaseModeEnum timeBaseMode)
        {
            if (myCurrentScenario != null)
            {
                myCurrentScenario.CurrentTimeBaseMode = timeBaseMode;
            }
        }

        public void UpdateCurrentScenarioFileComment(string comments)
        {
            if (myCurrentScenario != null)
            {
                myCurrentScenario.Comments = comments;
            }
        }
        
        /// <summary>
        /// Writes the declaration, the ArgonCollection root, CollectionName and the current
        /// scenario. Any exception, including one from a null current scenario, becomes a false
        /// return instead of being thrown.
        /// </summary>
        public bool SaveCurrentScenario(string filePath)
        {
            bool success = false;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.Default;
                settings.NewLineOnAttributes = true;
                settings.NewLineChars = "\r\n";
                settings.NewLineHandling = NewLineHandling.Replace;

                XmlWriter writer = XmlWriter.Create(filePath, settings);
                writer.WriteStartDocument();
                writer.WriteStartElement(ClassXmlID);

                writer.WriteStartElement("CollectionName");
                writer.WriteValue(myName);
                writer.WriteEndElement();

                myCurrentScenario.SaveToXmlFile(writer);

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
                success = true;
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Returns true only when both a current scenario and a snapshot exist and
        /// ArgonScenario.Equals finds them different.
        /// </summary>
        public bool ModifiedScenariosDetected()
        {
            bool modified = false;
            if (myCurrentScenario != null &&
                myLastSavedScenario != null)
            {
                if (!myCurrentScenario.Equals(myLastSavedScenario))
                {
                    modified = true;
                }
            }
            return modified;
        }

        /// <summary>
        /// The copy constructor gives the snapshot its own input objects. Later edits to the
        /// current scenario's inputs therefore show up as modifications until this is called again.
        /// </summary>
        public void UpdateLastSavedScenario()
        {
            myLastSavedScenario = new ArgonScenario(myCurrentScenario);
        }
    }
}

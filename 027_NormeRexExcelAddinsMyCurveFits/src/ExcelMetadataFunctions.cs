using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ExcelFunctions
    {
        private ExcelFunction[] excelFunctionField;

        [XmlElement("ExcelFunction")]
        public ExcelFunction[] ExcelFunction
        {
            get { return excelFunctionField; }
            set { excelFunctionField = value; }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class ExcelFunction
    {
        private string descriptionField;

        private ExcelFunctionArguments argumentsField;

        private string idField;

        private string nameField;

        private string helpIdField;

        private string categoryField;

        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        public ExcelFunctionArguments Arguments
        {
            get { return argumentsField; }
            set { argumentsField = value; }
        }

        [XmlAttribute]
        public string Id
        {
            get { return idField; }
            set { idField = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        [XmlAttribute]
        public string HelpId
        {
            get { return helpIdField; }
            set { helpIdField = value; }
        }

        [XmlAttribute]
        public string Category
        {
            get { return categoryField; }
            set { categoryField = value; }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [XmlType(AnonymousType = true)]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ExcelFunctionArguments
    {
        private Argument[] argumentField;

        [XmlElement("Argument")]
        public Argument[] Argument
        {
            get { return argumentField; }
            set { argumentField = value; }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class Argument
    {
        private string idField;

        private string nameField;

        private string descriptionField;

        [XmlAttribute]
        public string Id
        {
            get { return idField; }
            set { idField = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        [XmlAttribute(DataType = "integer")]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }
    }
}

// Namespaces that the files name only in using lines (parts of a larger solution that are not
// here); declaring them lets those lines stand. No type is added.
namespace Argon.CalculatorDataStructures.InputData.FaultDataInput { }
namespace Argon.CalculatorDataStructures.InputData.HazScenarioInput { }
namespace Argon.Common.ConfigurationFiles { }
namespace Argon.Common.GUIs.Utility { }
namespace Argon.Controller { }
namespace Argon.DataTables { }
namespace Argon.DesignCurves.Utilities { }
namespace Argon.DesignCurves.Utility { }
namespace Argon.Entity { }
namespace Argon.Inputs.GroupSpecificInputs { }
namespace Argon.Inputs.IndividualSpecificInputs { }
namespace Argon.Integration { }
namespace Argon.Reports.Properties { }
namespace Argon.Types { }
namespace Argon.Utility.Classes { }
namespace CDSOccurrenceProbability { }
namespace Common { }
namespace CommonCalculator { }
namespace DevComponents.Editors { }
namespace Extreme.Numerics { }
namespace WeldaTo.Common { }

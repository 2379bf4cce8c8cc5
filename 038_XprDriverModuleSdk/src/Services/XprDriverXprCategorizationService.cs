/*
 * Defines the XPR-Driver version of the XPR categorization service. It provides a fallback label
 * and four actuator types, each of which adds a fixed XPR-Driver label string to an inherited base
 * class.
 */
using GeneralModuleCore.Services;

namespace XprDriverModuleSdk.Services;

public class XprDriverXprCategorizationService : AbstractXprCategorizationService, IXprCategorizationService {
    protected override string UnknownXpr => "XPR-Actuator (XPR-Driver)";

    /// <summary>
    /// The property is expression-bodied, so every read builds a new four-element array of fresh
    /// instances.
    /// </summary>
    protected override IXprType[] XprTypes => [
        new Xpr20ActuatorType(),
        new Xpr25ActuatorType(),
        new Xpr33ActuatorType(),
        new Xpr92pActuatorType()
    ];
}

public class Xpr20ActuatorType : AbstractXpr20, IXprType {
    public string GetXprType() {
        return "XPR-20 (XPR-Driver)";
    }
}

public class Xpr25ActuatorType : AbstractXpr25, IXprType {
    public string GetXprType() {
        return "XPR-25 (XPR-Driver)";
    }
}

public class Xpr33ActuatorType : AbstractXpr33, IXprType {
    public string GetXprType() {
        return "XPR-33 (XPR-Driver)";
    }
}

public class Xpr92pActuatorType : AbstractXpr92p, IXprType {
    public string GetXprType() {
        // The label writes the model as 9-2P with a hyphen, while the class name uses 92p.
        return "XPR-9-2P (XPR-Driver)";
    }
}

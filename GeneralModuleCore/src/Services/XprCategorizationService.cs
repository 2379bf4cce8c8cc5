using System.Linq;

namespace GeneralModuleCore.Services
{
    public interface IXprType
    {
        string GetXprType();

        bool IsSerialNumberMatch(string serialNumber);
    }

    public interface IXprCategorizationService
    {
        string CategorizeXpr(string serialNumber);
    }

    /// <summary>
    /// Names the first actuator type whose serial numbers match, else UnknownXpr. Serial numbers
    /// start with the model code, as lens serial numbers do.
    /// </summary>
    public abstract class AbstractXprCategorizationService
    {
        protected abstract string UnknownXpr { get; }

        protected abstract IXprType[] XprTypes { get; }

        public string CategorizeXpr(string serialNumber)
        {
            return XprTypes.FirstOrDefault(xprType => xprType.IsSerialNumberMatch(serialNumber))?.GetXprType() ?? UnknownXpr;
        }
    }

    public abstract class AbstractXpr20
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "XPR20");
    }

    public abstract class AbstractXpr25
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "XPR25");
    }

    public abstract class AbstractXpr33
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "XPR33");
    }

    public abstract class AbstractXpr92p
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "XPR92P");
    }
}

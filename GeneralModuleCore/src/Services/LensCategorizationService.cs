using System.Linq;

namespace GeneralModuleCore.Services
{
    public interface ILensType
    {
        string GetLensType();

        bool IsSerialNumberMatch(string serialNumber);
    }

    public interface ILensCategorizationService
    {
        string CategorizeLens(string serialNumber);
    }

    /// <summary>
    /// Names the first lens type whose serial numbers match, else UnknownLens.
    /// </summary>
    public abstract class AbstractLensCategorizationService
    {
        protected abstract string UnknownLens { get; }

        protected abstract ILensType[] LensTypes { get; }

        public string CategorizeLens(string serialNumber)
        {
            return LensTypes.FirstOrDefault(lensType => lensType.IsSerialNumberMatch(serialNumber))?.GetLensType() ?? UnknownLens;
        }
    }

    /// <summary>
    /// A product serial number starts with its model code (the type name without dashes), followed
    /// by a non-letter, e.g. "EL1030TC-0042" for an EL-10-30-TC.
    /// </summary>
    internal static class SerialNumberModelCode
    {
        public static bool IsMatch(string serialNumber, string modelCode)
        {
            return serialNumber != null && serialNumber.StartsWith(modelCode)
                   && (serialNumber.Length == modelCode.Length || !char.IsLetter(serialNumber[modelCode.Length]));
        }
    }

    public abstract class AbstractEl1030
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "EL1030");
    }

    public abstract class AbstractEl1030C
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "EL1030C");
    }

    public abstract class AbstractEl1030Tc
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "EL1030TC");
    }

    public abstract class AbstractEl1640Of
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "EL1640OF");
    }

    public abstract class AbstractEl1640Tc
    {
        public bool IsSerialNumberMatch(string serialNumber) => SerialNumberModelCode.IsMatch(serialNumber, "EL1640TC");
    }
}

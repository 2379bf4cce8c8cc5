using LorsaLix.Dtos;

namespace GeneralModuleCore.Device.Properties
{
    /// <summary>
    /// Properties shown for every electronic and product; the Id ties a value to its display key.
    /// </summary>
    public abstract class AbstractDeviceProperty : IProperty
    {
        protected AbstractDeviceProperty(string property)
        {
            Property = property;
        }

        public abstract int Id { get; }

        public string Property { get; }
    }

    public class ElectronicTypeProperty : AbstractDeviceProperty
    {
        public ElectronicTypeProperty(string property = null) : base(property)
        {
        }

        public override int Id => 1;
    }

    public class ElectronicSerialNumberProperty : AbstractDeviceProperty
    {
        public ElectronicSerialNumberProperty(string property = null) : base(property)
        {
        }

        public override int Id => 2;
    }

    public class ProductTypeProperty : AbstractDeviceProperty
    {
        public ProductTypeProperty(string property = null) : base(property)
        {
        }

        public override int Id => 3;
    }

    public class ProductSerialNumberProperty : AbstractDeviceProperty
    {
        public ProductSerialNumberProperty(string property = null) : base(property)
        {
        }

        public override int Id => 4;
    }

    public class DriverIcProperty : AbstractDeviceProperty
    {
        public DriverIcProperty(string property = null) : base(property)
        {
        }

        public override int Id => 5;
    }

    /// <summary>
    /// Board firmware version text. Its id is its own: 11 is taken by the modules' own version and
    /// channel properties, which share a module's property keys with this one.
    /// </summary>
    public class BoardVersionProperty : AbstractDeviceProperty
    {
        public BoardVersionProperty(string property = null) : base(property)
        {
        }

        public override int Id => 6;
    }
}

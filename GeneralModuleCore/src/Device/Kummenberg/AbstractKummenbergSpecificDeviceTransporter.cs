using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using GeneralModuleCore.Device.Errors;
using GeneralModuleCore.Device.Zendalin;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace GeneralModuleCore.Device.Kummenberg
{
    /// <summary>
    /// Adds the board's own register set: TRegisters values are register addresses, and the
    /// [Description] of each ("int" or "float") says how its value is coded. Register 8 holds the
    /// error flags that SpecificDeviceErrorList describes (an error is set when all bits of its code
    /// are set); writing 0 to it clears them.
    /// </summary>
    public abstract class AbstractKummenbergSpecificDeviceTransporter<TDriver, TIDriver, TRegisters>
        : AbstractZendalinDeviceTransporter<TDriver, TIDriver>
        where TDriver : TIDriver, new()
        where TIDriver : IKummenbergDeviceDriver
        where TRegisters : struct, Enum
    {
        private const int ErrorFlagsRegister = 8;

        protected abstract IEnumerable<IDeviceErrorState> SpecificDeviceErrorList { get; }

        /// <summary>
        /// Registers the board's data logger records; none unless a board names some.
        /// </summary>
        protected virtual ILoggerRegister<TLogged>[] GetLoggerRegisters<TLogged>() => Array.Empty<ILoggerRegister<TLogged>>();

        /// <summary>
        /// The errors now flagged by the board, or DeviceNotResponding when it does not answer.
        /// </summary>
        public IDeviceErrorState[] GetDeviceErrorStates()
        {
            int flags;
            try
            {
                flags = BinaryPrimitives.ReadInt32BigEndian(ReadRegisterWords(new[] { ErrorFlagsRegister })[0]);
            }
            catch (IOException)
            {
                return new IDeviceErrorState[] { new DeviceNotResponding() };
            }

            return SpecificDeviceErrorList.Where(error => (flags & error.Code) == error.Code).ToArray();
        }

        public void ResetErrorFlags()
        {
            WriteRegisterWords(new[] { (ErrorFlagsRegister, Encode(0)) });
        }

        protected int GetSingleRegisterValueInt(TRegisters register)
        {
            return Convert.ToInt32(GetMultipleRegistersValue(new[] { register }).Single().Value);
        }

        protected float GetSingleRegisterValueFloat(TRegisters register)
        {
            return Convert.ToSingle(GetMultipleRegistersValue(new[] { register }).Single().Value);
        }

        protected void SetRegisterValue(TRegisters register, int value)
        {
            SetMultipleRegistersValues(new[] { new KeyValuePair<TRegisters, ValueType>(register, value) });
        }

        protected void SetRegisterValue(TRegisters register, float value)
        {
            SetMultipleRegistersValues(new[] { new KeyValuePair<TRegisters, ValueType>(register, value) });
        }

        /// <summary>
        /// Reads all registers in one message; each value is an int or a float as its register says.
        /// </summary>
        protected IEnumerable<KeyValuePair<TRegisters, ValueType>> GetMultipleRegistersValue(TRegisters[] registers)
        {
            var words = ReadRegisterWords(registers.Select(register => Convert.ToInt32(register)).ToArray());
            return registers.Select((register, i) => new KeyValuePair<TRegisters, ValueType>(register,
                IsFloat(register) ? BinaryPrimitives.ReadSingleBigEndian(words[i]) : BinaryPrimitives.ReadInt32BigEndian(words[i]))).ToList();
        }

        /// <summary>
        /// Writes all registers in one message, so the board applies them together; each value is
        /// coded as its register says.
        /// </summary>
        protected void SetMultipleRegistersValues(KeyValuePair<TRegisters, ValueType>[] registers)
        {
            WriteRegisterWords(registers.Select(register => (Convert.ToInt32(register.Key),
                IsFloat(register.Key) ? Encode(Convert.ToSingle(register.Value)) : Encode(Convert.ToInt32(register.Value)))).ToArray());
        }

        private static bool IsFloat(TRegisters register)
        {
            var field = typeof(TRegisters).GetField(register.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description == "float";
        }

        private static byte[] Encode(int value)
        {
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, value);
            return word;
        }

        private static byte[] Encode(float value)
        {
            var word = new byte[4];
            BinaryPrimitives.WriteSingleBigEndian(word, value);
            return word;
        }
    }
}

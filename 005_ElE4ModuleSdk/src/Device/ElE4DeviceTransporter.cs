/*
 * Sends focal power and mode commands to the lens device as byte frames and turns its replies into
 * diopter values. The constructor sets a fresh driver, and each public operation builds an
 * optional payload and calls BuildMessageAndSend, which prefixes the command identifier bytes and
 * waits for a reply of the command's ResponseLength. The FirmwareType from the base class picks
 * the diopter scaling used in both directions.
 */
using ElE4ModuleSdk.Dtos;
using ElE4ModuleSdk.Utils;
using GeneralModuleCore.Device.ElE4;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Resources;
using LorsaLix.Device;
using System;

namespace ElE4ModuleSdk.Device
{
    public class ElE4DeviceTransporter : AbstractElE4GeneralTransporter<IElE4DeviceDriver>, IElE4DeviceTransporter
    {
        public ElE4DeviceTransporter()
        {
            Driver = new ElE4DeviceDriver();
        }

        public FocalPowerLimits GetMinimumMaximumFocalPower()
        {
            // The limits are read from the reply to a temperature-limit command that sends the
            // SDK's default limits.
            var firmwareType = (FirmwareTypeDescriptors) FirmwareType;

            var minTemperature = ValueConverters.EncodeTemperature(ElE4ModuleSdkConstants.DefaultTemperatureLimitMin);
            var maxTemperature = ValueConverters.EncodeTemperature(ElE4ModuleSdkConstants.DefaultTemperatureLimitMax);
            // Each limit goes out big-endian, maximum first, so the payload is four bytes.
            var data = new[]
            {
                (byte) (maxTemperature >> 8),
                (byte) (maxTemperature & 0xFF),
                (byte) (minTemperature >> 8),
                (byte) (minTemperature & 0xFF)
            };

            var answer = BuildMessageAndSend(ElE4ModuleSdkConstants.Commands.SetTemperatureLimits, data);
            var value = (short) ((answer[3] << 8) | (answer[4]));
            // Reply bytes 5 and 6 form the first argument and bytes 3 and 4 the second, each read
            // high byte first as a signed 16-bit value.
            return new FocalPowerLimits(
                ValueConverters.EncodeDiopters((short) ((answer[5] << 8) | (answer[6])), firmwareType),
                ValueConverters.EncodeDiopters(value, firmwareType)
            );
        }

        public void SetDiopter(float value)
        {
            var encodedFocalPower = ValueConverters.DecodeDiopters(value, (FirmwareTypeDescriptors) FirmwareType);
            // The encoded value is sent high byte first, padded with two zero bytes; an encoded
            // 0x1234 gives 0x12, 0x34, 0x00, 0x00.
            var data = new[]
            {
                (byte) (encodedFocalPower >> 8),
                (byte) (encodedFocalPower & 0xFF),
                (byte) 0x00,
                (byte) 0x00
            };

            BuildMessageAndSend(ElE4ModuleSdkConstants.Commands.SetFocalPower, data);
        }

        public void SetMode(EElE4Mode mode)
        {
            ElE4CommandType command;
            switch (mode)
            {
                case EElE4Mode.Current:
                    command = ElE4ModuleSdkConstants.Commands.SetCurrentMode;
                    break;
                case EElE4Mode.FocalPower:
                    command = ElE4ModuleSdkConstants.Commands.SetFocalPowerMode;
                    break;
                // An unlisted mode throws before anything is sent to the device.
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            BuildMessageAndSend(command);
        }

        public float GetDiopter()
        {
            var answer = BuildMessageAndSend(ElE4ModuleSdkConstants.Commands.GetFocalPower);
            // The focal power sits in reply bytes 2 and 3, high byte first, as a signed 16-bit
            // value.
            var resultCode = (short) ((answer[2] << 8) | (answer[3]));
            var firmwareType = (FirmwareTypeDescriptors) FirmwareType;
            return (float) ValueConverters.EncodeDiopters(resultCode, firmwareType);
        }
    
        private byte[] BuildMessageAndSend(ElE4CommandType command, byte[] dataPayloadAsBytes = null, bool withResponse = false)
        {
            // With a null payload only the identifier bytes are sent.
            var textMessageAsBytes = dataPayloadAsBytes == null ? 
                GeneralModuleCoreConstants.StringToByteArray(command.SendCommandIdentifier) : 
                Combine(GeneralModuleCoreConstants.StringToByteArray(command.SendCommandIdentifier), dataPayloadAsBytes);
            var response = Driver.SendCommandWithResponseLocked(textMessageAsBytes, command.ResponseLength);
            return response;
        }
        
        /// <summary>
        /// Returns a new array holding all of a followed by all of b; neither input is changed.
        /// </summary>
        private static byte[] Combine(byte[] a, byte[] b)
        {
            var imageBuffer = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, imageBuffer, 0, a.Length);
            Buffer.BlockCopy(b, 0, imageBuffer, a.Length, b.Length);
            return imageBuffer;
        }

        #region IElE4DeviceTransporter

        /// <summary>
        /// Forwards to the base class GetFirmwareType.
        /// </summary>
        byte IElE4DeviceTransporter.GetFirmwareType()
        {
            return GetFirmwareType();
        }

        #endregion

    }
}

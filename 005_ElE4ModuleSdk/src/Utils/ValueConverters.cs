namespace ElE4ModuleSdk.Utils
{
    public static class ValueConverters
    {
        /// <summary>
        ///     1/50 diopter things
        /// </summary>
        public static double DecodeSODScaling(int encodedScalingFactor)
        {
            // One step is 0.02, so code 50 gives 1.0.
            return encodedScalingFactor * 0.02;
        }

        public static int EncodeSODScaling(double scalingFactor)
        {
            // The cast truncates toward zero, so 0.03 encodes to 1 rather than rounding up.
            return (int) (scalingFactor / 0.02);
        }

        /// <summary>
        /// firmwareMaxCurrent is scaled by 1/100. With a max of 29300, code 0xFFF gives 293.0.
        /// </summary>
        public static double DecodeCurrent(int current, int firmwareMaxCurrent)
        {
            // Clamping to ±0xFFF keeps the result within ±firmwareMaxCurrent/100.
            if (current > 0xFFF) current = 0xFFF; //If overflow, set to maximum
            if (current < -0xFFF) current = -0xFFF; //If overflow, set to minimum

            return current / (double) 0xFFF * firmwareMaxCurrent / 100.0;
        }


        //-0xFFF to 0xFFF
        public static int EncodeCurrent(double current, int firmwareMaxCurrent)
        {
            // This is the inverse of DecodeCurrent. A zero firmwareMaxCurrent divides by zero in
            // floating point, and the cast of that result is not defined to clamp.
            var electronicCurrent = (int) (0xFFF * 100.0 * current / firmwareMaxCurrent);
            if (electronicCurrent > 0xFFF) electronicCurrent = 0xFFF;
            if (electronicCurrent < -0xFFF) electronicCurrent = -0xFFF;

            return (electronicCurrent);
        }

        public static short EncodeTemperature(double temperature)
        {
            // Sixteen steps per degree, masked to 13 bits. 20 °C gives 320 and 45 °C gives 720. A
            // negative value keeps its two's-complement low bits.
            return (short) ((uint) (temperature * 16) & 0x1FFF);
        }

        /// <summary>
        ///     One step of the temperature code is 0.0625 degrees
        /// </summary>
        public static double DecodeTemperature(int temperature)
        {
            // Only the low 12 bits are used, so encoded bit 12 is ignored when decoding.
            return SignExtension(temperature) * 0.0625;
        }

        /// <summary>
        ///     Convert 12-bit temp code and correct signage
        /// </summary>
        private static int SignExtension(int input)
        {
            // Use (input & 0xFFF)  to extract out the 12-bit temp code
            // Check if MSB (Bit 12 or 0x800) is true, 
            // if true, also use (sum | 0xFFFFF000)         to sign-extend the proper bits for sign fix
            var sum = input & 0xFFF;
            // Sign-extends from bit 11, so 0xFFF decodes to -1 and then to -0.0625 degrees.
            if ((input & 0x800) > 0) sum = (int) (sum | 0xFFFFF000);

            // Return solution
            return sum;
        }


        public static double DecodeDriftGain(double driftGain)
        {
            return driftGain / 100.0;
        }

        public static short EncodeDriftGain(double driftGain)
        {
            // Truncates, and the cast to short wraps above 327.67.
            return (short) (driftGain * 100.0);
        }

        /// <summary>
        /// Wert übergeben in Hz - intern arbeitet das E-Lab mit Millihertz
        /// </summary>
        public static int EncodeFrequency(double frequency)
        {
            var binaryFrequency = 0;
            // Converts Hz to mHz, so 1.5 Hz gives 1500. The cast happens before the checks below.
            binaryFrequency = ((int)(frequency*1000));
            // Zero and negative frequencies are raised to 1 mHz, because the device value must be
            // positive.
            if (binaryFrequency <= 0)
            {
                binaryFrequency = 1;
            }

            if (binaryFrequency > int.MaxValue)
            {
                binaryFrequency = int.MaxValue;
            }

            return binaryFrequency;
        }

        /// <summary>
        /// Convert binary frequency to a frequency given in Hz
        /// </summary>
        public static double DecodeFrequency(int frequencyAsBinary)
        {
            return frequencyAsBinary / 1000.0; // convert millihertz to Hertz
        }

        /// <summary>
        /// Turns a raw device code into diopters. One step is 1/200 diopter; firmware A adds a -5
        /// offset, so code 1000 gives 0 on A and 5 on others.
        /// </summary>
        public static double EncodeDiopters(int diopters, FirmwareTypeDescriptors activeFirmwareTypeDescriptor)
        {
            if (activeFirmwareTypeDescriptor == FirmwareTypeDescriptors.A) return diopters / 200.0 - 5;
            return diopters / 200.0; //for all other firmware types
        }

        public static int DecodeDiopters(double diopters, FirmwareTypeDescriptors activeFirmwareTypeDescriptor)
        {
            // This is the inverse of EncodeDiopters. It truncates, so 0.0049 diopters becomes 0.
            if (activeFirmwareTypeDescriptor == FirmwareTypeDescriptors.A) return (int) ((diopters + 5) * 200);
            return (int) (diopters * 200);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Argon.CalculatorDataStructures;
using Xunit;

namespace Argon.Tests
{
    /// <summary>
    /// Writes small plain fibrillation tables (the encrypted ones are not here) and loads them
    /// into a calculator through its raw-format loader. Voltages run from 10 V to 1000 V at 100
    /// points per decade; the probability is linear in voltage, so interpolation is exact.
    /// </summary>
    static class PlainTables
    {
        public static string Write(string folder, string name, double timeMin, double timeStep, int rows, Func<double, double, double> probability)
        {
            var text = new StringBuilder();
            for (int k = 0; k <= 200; k++)
            {
                text.Append(',').Append(Voltage(k).ToString("R", CultureInfo.InvariantCulture));
            }
            text.AppendLine();
            for (int r = 0; r < rows; r++)
            {
                double t = Math.Round(timeMin + r * timeStep, 6);
                text.Append(t.ToString("R", CultureInfo.InvariantCulture));
                for (int k = 0; k <= 200; k++)
                {
                    text.Append(',').Append(probability(Voltage(k), t).ToString("R", CultureInfo.InvariantCulture));
                }
                text.AppendLine();
            }
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text.ToString());
            return path;
        }

        static double Voltage(int k)
        {
            return 10.0 * Math.Pow(10.0, k / 100.0);
        }

        /// <summary>
        /// Main table 0.1-1.0 s with P = V t / 2000, T0 table 0.01-0.1 s with P = V / 1000 (both
        /// capped at 1), loaded in place of the decrypted tables.
        /// </summary>
        public static void Load(ArgonCalculatorFibrillation calculator)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ArgonTests");
            Directory.CreateDirectory(folder);
            string main = Write(folder, "main.csv", 0.1, 0.1, 10, (v, t) => Math.Min(1.0, v * t / 2000.0));
            string t0 = Write(folder, "t0.csv", 0.01, 0.01, 10, (v, t) => Math.Min(1.0, v / 1000.0));

            FibrillationProbabiltyResults data = null, dataT0 = null;
            CalculationSettings settings = calculator.CalculationSettings, settingsT0 = calculator.CalculationSettingsT0;
            Assert.True(calculator.LoadFibrillationProbabilityData(main, ref data, ref settings, true));
            Assert.True(calculator.LoadFibrillationProbabilityData(t0, ref dataT0, ref settingsT0, true));

            // The decrypting load would keep the tables in these fields.
            typeof(ArgonCalculatorFibrillation).GetField("myFibrillationData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(calculator, data);
            typeof(ArgonCalculatorFibrillation).GetField("myFibrillationDataT0", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(calculator, dataT0);
        }

        /// <summary>
        /// For a calculator that loads its tables from its data folder on every recalculation (as
        /// the main window's does): its folder becomes a temporary one holding files of the names it
        /// looks for (for the current inputs), and its store of decrypted files gets the plain
        /// tables under those names.
        /// </summary>
        public static void LoadThroughDataFolder(ArgonCalculator calculator)
        {
            ArgonCalculatorFibrillation fibrillation = calculator.CalculatorFibrillation;
            string folder = Path.Combine(Path.GetTempPath(), "ArgonTests");
            Directory.CreateDirectory(folder);
            string main = Write(folder, "main.csv", 0.1, 0.1, 10, (v, t) => Math.Min(1.0, v * t / 2000.0));
            string t0 = Write(folder, "t0.csv", 0.01, 0.01, 10, (v, t) => Math.Min(1.0, v / 1000.0));
            typeof(ArgonCalculatorFibrillation).GetField("myDataFileFolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fibrillation, folder);
            calculator.UpdateInputObjectsFromNames(false);
            calculator.LoadFibrillationData();
            string name = calculator.GetCurrentlyLoadedDataFilename();

            var store = (List<ArgonRawFibrillationData>)typeof(ArgonCalculatorFibrillation)
                .GetField("myListRawFibrillationData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fibrillation);
            foreach (var table in new[] { Tuple.Create(name, main), Tuple.Create("T0_" + name, t0) })
            {
                string path = folder + @"\" + table.Item1;
                File.WriteAllText(path, string.Empty);
                store.Add(new ArgonRawFibrillationData(path, File.ReadAllBytes(table.Item2)));
            }
        }
    }
}

using System;
using System.Linq;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix;

namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// Класс представления, который содержит логику чтения из запомнимающего устройства
    /// представления данных Xpr.
    /// </summary>
    /// <typeparam name="TModel">Тип модели, с которой работает представление.</typeparam>
    public abstract class XprEepromValuesReadViewExecutor<TModel> : AbstractWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
    {
        /// <summary>
        /// Возвращает номинальный ход в миллиметрах из запомнимающего устройства.
        /// </summary>
        /// <param name="getBytes">
        /// Функция, возвращающая массив данных с запомнимающего устройства. <br/>
        /// Input Parameters: <br/>
        /// start - Входной параметр, в котором указывается начало чтения из памяти. <br/>
        /// length - Входной параметр, в котором указывается длина читаемых данных.
        /// </param>
        /// <param name="isSingleChannel">
        /// Флаг, указывающий, является ли устройство одноканальным.
        /// </param>
        /// <returns>Номинальный ход в миллиметрах.</returns>
        protected float ReadNominalDisplacement(Func<int, int, byte[]> getBytes, bool isSingleChannel = false)
        {
            // The one-byte read happens even for single-channel devices, because arguments are
            // evaluated before the channel check. Raw 200 gives 0.005 * 200 = 1.0 mm.
            return GetValueFromEeprom(getBytes(4462, 1), isSingleChannel, value => 0.005f * value);
        }

        /// <summary>
        /// Возвращает время перехода номинального хода в секундах из запомнимающего устройства.
        /// </summary>
        /// <param name="getBytes">
        /// Функция, возвращающая массив данных с запомнимающего устройства. <br/>
        /// Input Parameters: <br/>
        /// start - Входной параметр, в котором указывается начало чтения из памяти. <br/>
        /// length - Входной параметр, в котором указывается длина читаемых данных.
        /// </param>
        /// <param name="isSingleChannel">
        /// Флаг, указывающий, является ли устройство одноканальным.
        /// </param>
        /// <returns>Время перехода номинального хода в секундах.</returns>
        protected float ReadNominalT75Transition(Func<int, int, byte[]> getBytes, bool isSingleChannel = false)
        {
            // The sum 500 + 10 * value stays an integer and is divided as float. One byte (0..255)
            // maps to 0.5..3.05 s, and raw 50 gives 1.0 s.
            return GetValueFromEeprom(getBytes(4461, 1), isSingleChannel, value => (500 + 10 * value) / 1000.0f);
        }

        /// <summary>
        /// Возвращает значения чувствительности в запомнимающем устройстве.
        /// </summary>
        /// <param name="getBytes">
        /// Функция, возвращающая массив данных с запомнимающего устройства. <br/>
        /// Input Parameters: <br/>
        /// start - Входной параметр, в котором указывается начало чтения из памяти. <br/>
        /// length - Входной параметр, в котором указывается длина читаемых данных.
        /// </param>
        /// <param name="channel">Канал Xpr-данных.</param>
        /// <param name="isSingleChannel">
        /// Флаг, указывающий, является ли устройство одноканальным.
        /// </param>
        /// <returns>Значение чувствительности в запомнимающем устройстве.</returns>
        protected float ReadXprSam(Func<int, int, byte[]> getBytes, ETwoChannel channel, bool isSingleChannel = false)
        {
            // The two bytes are reversed before conversion, unlike the resonance frequency read.
            // Any channel other than One reads the second block, which is six bytes further on.
            // Raw 1500 gives 1.5.
            return GetValueFromEeprom(
                getBytes(channel == ETwoChannel.One ? 4466 : 4472, 2)?.Reverse().ToArray(),
                isSingleChannel,
                value => 0.001f * value);
        }

        /// <summary>
        /// Возвращает резонансную частоту магнитной системы датчика.
        /// </summary>
        /// <param name="getBytes">
        /// Функция, возвращающая массив данных с запомнимающего устройства. <br/>
        /// Input Parameters: <br/>
        /// start - Входной параметр, в котором указывается начало чтения из памяти. <br/>
        /// length - Входной параметр, в котором указывается длина читаемых данных.
        /// </param>
        /// <param name="channel">Канал Xpr-данных.</param>
        /// <param name="isSingleChannel">
        /// Флаг, указывающий, является ли устройство одноканальным.
        /// </param>
        /// <returns>Резонансная частота магнитной системы датчика в запомнимающем устройстве.</returns>
        protected float ReadResonanceFrequency(Func<int, int, byte[]> getBytes, ETwoChannel channel, bool isSingleChannel = false)
        {
            // The bytes are passed in the order read, without reversal. Channel One reads from
            // 4468 and any other channel from 4474. Raw 25000 gives 0.004 * 25000 = 100.
            return GetValueFromEeprom(
                getBytes(channel == ETwoChannel.One ? 4468 : 4474, 2),
                isSingleChannel,
                value => 0.004f * value);
        }

        /// <summary>
        /// Returns the quality factor of the given channel, or NaN for single-channel devices or
        /// when nothing was read.
        /// </summary>
        protected float ReadQFactor(Func<int, int, byte[]> getBytes, ETwoChannel channel, bool isSingleChannel = false)
        {
            // The two bytes are reversed before conversion, as for sensitivity. Raw 250 gives 0.01
            // * 250 = 2.5.
            return GetValueFromEeprom(
                getBytes(channel == ETwoChannel.One ? 4470 : 4476, 2)?.Reverse().ToArray(),
                isSingleChannel,
                value => 0.01f * value);
        }

        /// <summary>
        /// Shared conversion for all readers. NaN marks "no value", so callers must test with
        /// float.IsNaN rather than ==.
        /// </summary>
        private float GetValueFromEeprom(byte[] bytes, bool isSingleChannel, Func<ushort, float> convertFunction)
        {
            // The single-channel check comes first, so such devices get NaN whatever bytes were
            // read.
            if (isSingleChannel)
            {
                return Single.NaN;
            }

            // A null read yields NaN instead of reaching the converter.
            if (bytes == null)
            {
                return Single.NaN;
            }

            // Byte order is settled by the caller before this point, since this call receives the
            // array exactly as prepared.
            var value = LorsaLixConstants.ConvertToUShort(bytes);
            return convertFunction(value);
        }
    }
}

/*
 * Names three sources a data series may come from.
 */
namespace EepromDecodersModule.EepromDecoders;

public enum EOriginOfDataSeries
{
    IndividualCharacterizationMeasurement,
    BatchCharacterizationMeasurement,
    ProductDefaultData
}

/*
 * Carries EEPROM entries as an immutable list of string key/value pairs; as a list rather than a
 * dictionary it keeps entry order, may hold the same key twice, and cannot be altered in place by
 * receivers.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace MrE2Module.Redux.Actions
{
    public class ImportEepromKeyValueFileAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public System.Collections.Immutable.ImmutableList<KeyValuePair<string, string>> EepromPairs { get; set; }

        public ImportEepromKeyValueFileAction(WidgetId widgetId, System.Collections.Immutable.ImmutableList<KeyValuePair<string, string>> eepromPairs)
        {
            WidgetId = widgetId;
            EepromPairs = eepromPairs;
        }
    }
}

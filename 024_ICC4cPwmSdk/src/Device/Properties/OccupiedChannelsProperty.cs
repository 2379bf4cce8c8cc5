/*
 * Exposes a property with id 11 whose value is the given channels as comma-separated numbers, or
 * null when no list is passed.
 */
using LorsaLix.Dtos;
using System.Collections.Generic;
using ICC4cPwmSdk.Dtos;
using System.Linq;

namespace ICC4cPwmSdk.Device.Properties
{
    public class OccupiedChannelsProperty : IProperty
    {
        public OccupiedChannelsProperty(List<EChannel> eChannels = null)
        {
            // Each channel becomes its integer value, so channels numbered 2 and 5 give "2, 5".
            Property = eChannels == null 
                ? null
                : string.Join(", ", eChannels.ConvertAll(channel => (int)channel));
        }

        public int Id
        {
            get { return 11; }
        }

        public string Property { get; }
    }
}

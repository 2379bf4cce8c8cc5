/*
 * Holds a producer name together with a connection id, both set at construction and writable
 * afterwards.
 */
namespace EvmeVo.Dtos;

public class GenTlProducersIdPair
{
    public GenTlProducersIdPair(string producerName, string connectionId)
    {
        ProducerName = producerName;
        ConnectionId = connectionId;
    }

    public string ProducerName { get; set; }

    public string ConnectionId { get; set; }
}

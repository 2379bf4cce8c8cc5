namespace GeneralModuleCore.Dtos
{
    /// <summary>
    /// A named command and the text that is sent for it.
    /// </summary>
    public class CommandType
    {
        public CommandType(string name, string sendCommandIdentifier)
        {
            Name = name;
            SendCommandIdentifier = sendCommandIdentifier;
        }

        public string Name { get; }

        public string SendCommandIdentifier { get; }
    }

    /// <summary>
    /// An ElE4 command: the reply has ResponseLength bytes and starts with ReplyPrefix.
    /// </summary>
    public class ElE4CommandType : CommandType
    {
        public ElE4CommandType(string name, string sendCommandIdentifier, int responseLength, string replyPrefix)
            : base(name, sendCommandIdentifier)
        {
            ResponseLength = responseLength;
            ReplyPrefix = replyPrefix;
        }

        public int ResponseLength { get; }

        public string ReplyPrefix { get; }
    }
}

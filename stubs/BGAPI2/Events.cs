// Stands in for the camera SDK BGAPI2's stream events, written from 023's GenICam driver.
namespace BGAPI2.Events
{
    public enum EventMode
    {
        POLLING,
        EVENT_HANDLER
    }

    public delegate void NewBufferEventHandler(object sender, NewBufferEventArgs e);

    public class NewBufferEventArgs : global::System.EventArgs
    {
        public NewBufferEventArgs(Buffer buffer)
        {
            BufferObj = buffer;
        }

        public Buffer BufferObj { get; }
    }
}

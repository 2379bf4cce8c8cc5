/*
 * RxAndTxOffset is 0 and the default; RxOffset 1, TxOffset 2.
 */
namespace NeoAPI
{
    public enum PtpTimestampOffsetMode
    {
        RxAndTxOffset, 
        RxOffset, 
        TxOffset, 
    }
}

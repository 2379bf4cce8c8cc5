/*
 * Signature for reading a T from a byte buffer at a given position.
 */
namespace Extreme;
internal delegate T BufferValueReader<T>(byte[] buffer, int position);

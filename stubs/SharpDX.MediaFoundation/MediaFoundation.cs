// Stands in for SharpDX.MediaFoundation (not served), written from 031's webcam listing: attributes and the
// enumeration of capture devices. Media Foundation does not exist here, so no capture device is found.
using System;
using System.Collections.Generic;

namespace SharpDX.MediaFoundation
{
    public class MediaAttributeKey
    {
        public MediaAttributeKey(Guid guid) => Guid = guid;

        public Guid Guid { get; }
    }

    public class MediaAttributeKey<T> : MediaAttributeKey
    {
        public MediaAttributeKey(Guid guid) : base(guid)
        {
        }
    }

    public static class CaptureDeviceAttributeKeys
    {
        public static readonly MediaAttributeKey<Guid> SourceType = new MediaAttributeKey<Guid>(Guid.NewGuid());
        public static readonly MediaAttributeKey<Guid> SourceTypeVideoCapture = new MediaAttributeKey<Guid>(Guid.NewGuid());
        public static readonly MediaAttributeKey<string> FriendlyName = new MediaAttributeKey<string>(Guid.NewGuid());
    }

    public class MediaAttributes
    {
        private readonly Dictionary<Guid, object> _values = new Dictionary<Guid, object>();

        public MediaAttributes(int initialSize = 0)
        {
        }

        public void Set<T>(Guid key, T value) => _values[key] = value;

        public T Get<T>(MediaAttributeKey<T> key) => _values.TryGetValue(key.Guid, out var value) ? (T)value : default;
    }

    /// <summary>A device found by an enumeration, with its attributes.</summary>
    public class Activate : MediaAttributes
    {
    }

    public static class MediaFactory
    {
        public static Activate[] EnumDeviceSources(MediaAttributes attributes) => new Activate[0];
    }
}

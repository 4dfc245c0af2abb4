/*
 * Per-bin serialization options and a lookup from bin names to serializers. The parameterless
 * GetSerializer asks for the bin named "default".
 */
using System.Collections.Generic;

namespace Pi.Serialization {
    /// <summary>
    /// 为序列化到的Bin指定设置.
    /// </summary>
    public class SerializerSettings {
        public StorageLocation Location;
        public bool Encrypt;
        public bool SaveReference;
    }

    internal class SerializerContainer {
        private Dictionary<string, ISerializer> _serializers = new Dictionary<string, ISerializer>();

        public SerializerContainer() { }

        /// <summary>
        /// 获取缺省的serializer
        /// </summary>        
        public ISerializer GetSerializer() {
            return GetSerializer("default");
        }

        /// <summary>
        /// 获取名称为bin的serializer.
        /// </summary>        
        public ISerializer GetSerializer(string bin) {
            // A bin with no registered serializer throws KeyNotFoundException.
            return _serializers[bin];
        }
 
        public ISerializer CreateSerializer(string bin, SerializerSettings settings) {
            return null;
        }
    }
}

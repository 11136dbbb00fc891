/*
 * Defines a per-location record of the last constant buffer applied, and a key pairing vertex and
 * pixel keys for equality and hashing.
 */
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    internal class ShaderLocation
    {
        internal int location;
        internal ConstantBuffer lastConstantBufferApplied;
        public ShaderLocation(int location)
        {
            this.location = location;
        }
    }

    internal struct ShaderProgramKey : IEquatable<ShaderProgramKey>
    {
        public int vertexKey;
        public int pixelKey;
        public override int GetHashCode()
        {
            // Mixes both keys in a long with shifts and an added constant, so swapping vertexKey
            // and pixelKey usually changes the hash; the cast keeps the low 32 bits.
            long hash = vertexKey + 0x9e3779b9;
            hash ^= pixelKey + 0x9e3779b9 + (hash << 6) + (hash >> 2);
            return (int)hash;
        }
        public override bool Equals(object obj)
        {
            if (obj is ShaderProgramKey)
            {
                ShaderProgramKey other = (ShaderProgramKey)obj;
                return Equals(other);
            }
            return false;
        }
        public bool Equals(ShaderProgramKey other)
        {
            return vertexKey == other.vertexKey && pixelKey == other.pixelKey;
        }
    }
}

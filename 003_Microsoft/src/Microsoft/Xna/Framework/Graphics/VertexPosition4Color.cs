/*
 * Defines a 16-byte vertex with a single Vector4 field, declared at offset 0 as a Vector4 Position
 * element with usage index 0, which IVertexType exposes to vertex buffer code.
 */
using System;

using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPosition4Color : IVertexType
    {
        /// <summary>
        /// This is the only field; sequential layout with Pack 1 places it at byte 0, as the
        /// declaration states.
        /// </summary>
        public Vector4 Position;
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.Position, 0)
        );

        public VertexPosition4Color(Vector4 position)
        {
            Position = position;
        }

        /// <summary>
        /// Always returns 0, so any two equal vertices hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return string.Format("{{Position:{0}}}", this.Position);
        }

        public static bool operator ==(VertexPosition4Color left, VertexPosition4Color right)
        {
            // Two vertices are equal only when all four components of Position match.
            return (left.Position == right.Position);
        }

        public static bool operator !=(VertexPosition4Color left, VertexPosition4Color right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }

            // Null or any other runtime type gives false before Position is compared.
            return (this.GetType() == obj.GetType()) && (this == ((VertexPosition4Color)obj));
        }

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get
            {
                return VertexDeclaration;
            }
        }
    }
}

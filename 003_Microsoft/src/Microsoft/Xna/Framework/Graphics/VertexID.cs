/*
 * Defines a 4-byte vertex carrying one float, declared at offset 0 as a single-float element with
 * TessellateFactor usage and index 0, so it can feed a vertex buffer through IVertexType.
 */
using System;
using System.Linq;

using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexID : IVertexType
    {
        /// <summary>
        /// Sequential layout with Pack 1 keeps this float at byte 0, matching the declared offset.
        /// </summary>
        public float Id;
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Single, VertexElementUsage.TessellateFactor, 0)
        );

        public VertexID(float id)
        {
            Id = id;
        }

        /// <summary>
        /// Returns 0 for every value, which stays consistent with == because equal values always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return string.Format("{{Id:{0}}}", Id);
        }

        public static bool operator ==(VertexID left, VertexID right)
        {
            return (left.Id == right.Id);
        }

        public static bool operator !=(VertexID left, VertexID right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            // Requires the exact same runtime type, then compares Id with float ==, so a NaN Id
            // never equals itself.
            return (this.GetType() == obj.GetType()) && (this == ((VertexID)obj));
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

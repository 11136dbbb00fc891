/*
 * Defines a 16-byte vertex holding one Vector4, declared at offset 0 as a Vector4 element with
 * Position usage and index 0, so vertex buffers can use it through IVertexType.
 */
using System;

using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct VertexPatchFloat : IVertexType
    {
        /// <summary>
        /// Pack 1 with sequential layout puts the four floats at bytes 0 to 15, matching the
        /// declaration.
        /// </summary>
        public Vector4 patch_parm;
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.Position, 0)
        );
        public VertexPatchFloat(Vector4 patchParm)
        {
            patch_parm = patchParm;
        }

        /// <summary>
        /// Returns 0 for every value, consistent with == because equal values share it.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return string.Format("{{patch_parm:{0}}}", this.patch_parm);
        }

        public static bool operator ==(VertexPatchFloat left, VertexPatchFloat right)
        {
            // Uses Vector4 equality, so both values must match in all four components.
            return (left.patch_parm == right.patch_parm);
        }

        public static bool operator !=(VertexPatchFloat left, VertexPatchFloat right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            // A boxed object must be this exact type before the fields are compared.
            return (this.GetType() == obj.GetType()) && (this == ((VertexPatchFloat)obj));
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

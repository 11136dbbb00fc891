/*
 * Holds a diffuse color vector and an alpha value as public fields.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Microsoft.Xna.Framework.Content
{
	class BasicEffect
	{
		public Vector3 DiffuseColor;
		public float Alpha;
	}
}

/*
 * Exposes one slice of a texture array as a texture of its own by building a shader resource view
 * over the parent array's resource that covers only that slice. It creates no resource of its own,
 * so disposing it releases just the view before the base cleanup runs.
 */
using TextureFilter = Microsoft.Xna.Framework.Graphics.TextureFilter;
#region Using SharpDX framework.

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.IO;
using SharpDX.IO.Win32;
using SharpDX.WIC;
using D3D11 = SharpDX.Direct3D11;
using FeatureLevel = SharpDX.Direct3D.FeatureLevel;
using Device = SharpDX.Direct3D11.Device;
using SharpDX.Direct3D;

#endregion

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Handles a slice of a texture array.
    /// </summary>
    internal sealed class ArraySliceTexture : Texture
    {
        /// <summary>
        /// Holds the array whose resource the view reads, so that array stays reachable while this
        /// slice exists.
        /// </summary>
        private Texture _parentTexture;

        internal ArraySliceTexture(TextureArray texture, int arraySize, int slice, SurfaceFormat format)
        {
            _parentTexture = texture;
            GraphicsDevice = texture.GraphicsDevice;
            var resourceArrayViewDesc = new ShaderResourceViewDescription
            {
                Format = SharpDXHelper.ToFormat(format),
                Dimension = ShaderResourceViewDimension.Texture2DArray,
                Texture2DArray = new ShaderResourceViewDescription.Texture2DArrayResource { MipLevels = 1, MostDetailedMip = 0, ArraySize = 1, FirstArraySlice = slice },
            };

            // The view covers mip 0 of the given slice only, so for slice 2 of a four-slice array,
            // shaders see just that one slice.
            _shaderResView = new ShaderResourceView(texture.GraphicsDevice._d3dDevice, texture.GetTexture(), resourceArrayViewDesc);
        }

        protected override void Dispose(bool disposing)
        {
            if (_shaderResView != null)
                if (!_shaderResView.IsDisposed)
                    _shaderResView.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns null because the slice owns no resource; its data lives in the parent array.
        /// </summary>
        internal override D3D11.Resource CreateTexture()
        {
            return null;
        }
    }
}

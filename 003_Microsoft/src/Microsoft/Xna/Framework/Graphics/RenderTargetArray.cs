/*
 * Creates a texture array that can be drawn into slice by slice or as a whole, along with its
 * depth-stencil storage. The constructor hands the texture to the TextureArray base, then builds
 * either one render target view per slice or, for cube views, a single view over all slices. Depth
 * comes from one of three places: the array itself when it is built in depth mode, a second
 * RenderTargetArray built in depth mode for cube views, or a separate multi-slice depth buffer.
 * Callers draw through GetRenderTargetView and GetDepthStencilView, and Dispose releases the views
 * and any depth array built separately.
 */
using System;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using D3D11 = SharpDX.Direct3D11;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Implements IRenderTarget so the array can be bound as a draw target; its width and height
    /// come from the base texture's fields.
    /// </summary>
    public class RenderTargetArray : TextureArray, IRenderTarget
    {
        /// <summary>
        /// Per-slice views, filled only for color arrays that are not cube views; index i draws
        /// into slice i.
        /// </summary>
        private SharpDX.Direct3D11.RenderTargetView[] _renderTargetViews;
        /// <summary>
        /// A single view over every slice, filled only for cube-view color arrays; when set, it
        /// takes precedence in GetRenderTargetView.
        /// </summary>
        private SharpDX.Direct3D11.RenderTargetView _renderTargetArrayView;

        /// <summary>
        /// Short form: no multisampling, contents discarded between uses, a color rather than depth
        /// target, an unknown shader view format and per-slice views.
        /// </summary>
        public RenderTargetArray(GraphicsDevice graphicsDevice,
            int arraySize,
            int width,
            int height,
            bool mipMap,
            SurfaceFormat preferredFormat,
            DepthFormat preferredDepthFormat)
            : this(
            graphicsDevice,
            arraySize,
            width,
            height,
            mipMap,
            preferredFormat,
            preferredDepthFormat,
            0,
            RenderTargetUsage.DiscardContents,
            false,SurfaceFormat.Unknown,false)
        {
        }

        /// <summary>
        /// Passes the opposing flags !isDepthStencil and isDepthStencil to the base, which decides
        /// how the resource is built; this constructor then only adds views on top of GetTexture().
        /// </summary>
        public RenderTargetArray(GraphicsDevice graphicsDevice,
            int arraySize,
            int width,
            int height,
            bool mipMap,
            SurfaceFormat preferredFormat,
            DepthFormat preferredDepthFormat,
            int preferredMultiSampleCount,
            RenderTargetUsage usage,
            bool isDepthStencil,
            SurfaceFormat srvFormat = SurfaceFormat.Unknown,
            bool isCubeView = false)
            : base(graphicsDevice, arraySize, width, height, mipMap, preferredFormat, !isDepthStencil, isDepthStencil, srvFormat, preferredDepthFormat)
        {
            ArraySize = arraySize;
            DepthStencilFormat = preferredDepthFormat;
            MultiSampleCount = preferredMultiSampleCount;
            RenderTargetUsage = usage;


            // Depth-mode arrays get no render target views, so both view fields stay null for
            // them.
            if (!isDepthStencil)
            {
                //Create render target views for each slice in the array
                if(!isCubeView)
                {
                    // One view per slice, each limited to that slice at mip 0; with arraySize 6
                    // this makes six views indexed 0 to 5.
                    _renderTargetViews = new SharpDX.Direct3D11.RenderTargetView[arraySize];
                    for (int i = 0; i < _renderTargetViews.Length; i++)
                    {
                        var renderTargetViewDescription = new SharpDX.Direct3D11.RenderTargetViewDescription
                        {
                            Dimension = RenderTargetViewDimension.Texture2DArray,
                            Format = SharpDXHelper.ToFormat(preferredFormat),
                            Texture2DArray =
                            {
                                ArraySize = 1,
                                FirstArraySlice = i,
                                MipSlice = 0
                            }
                        };

                        _renderTargetViews[i] = new SharpDX.Direct3D11.RenderTargetView(graphicsDevice._d3dDevice, this.GetTexture(), renderTargetViewDescription);
                    }
                }
                else
                {
                    // Cube views instead cover all slices from 0 at mip 0 with one view, so a
                    // single draw target spans the whole array.
                    var renderTargetViewDescription = new SharpDX.Direct3D11.RenderTargetViewDescription
                    {
                        Dimension = RenderTargetViewDimension.Texture2DArray,
                        Format = SharpDXHelper.ToFormat(preferredFormat),
                        Texture2DArray =
                        {
                            ArraySize = arraySize,
                            FirstArraySlice = 0,
                            MipSlice = 0
                        }
                    };

                    _renderTargetArrayView = new SharpDX.Direct3D11.RenderTargetView(graphicsDevice._d3dDevice, this.GetTexture(), renderTargetViewDescription);
                }
            }


            // Create our depth stencil
            if (preferredDepthFormat != DepthFormat.None)
            {
                // An array built in depth mode is its own depth texture, and this constructor
                // makes no separate depth view for it.
                if (isDepthStencil)
                {
                    DepthStencilTexture = this;
                }
                else if (isCubeView)
                {
                    // For cube views the depth storage is a second array built in depth mode. It
                    // has the same size and slice count, no mip chain and no multisampling, and
                    // uses preferredFormat as its shader view format. It is kept in
                    // DepthStencilTexture so that Dispose can release it.
                    DepthStencilTexture = new RenderTargetArray(
                        graphicsDevice,
                        arraySize,
                        width,
                        height,
                        false,
                        preferredFormat,
                        preferredDepthFormat,
                        0,
                        usage,
                        true,
                        preferredFormat,
                        true);

                    // Borrows the inner array's depth-stencil view instead of making a new buffer
                    // and view.
                    _depthStencilView = ((RenderTargetArray)DepthStencilTexture).GetDepthStencilView();
                }
                else
                {
                    // Count 1 with quality 0 is plain single sampling, kept when
                    // preferredMultiSampleCount is 0 or less.
                    var multisampleDesc = new SampleDescription(1, 0);

                    // If multi sample.
                    if (preferredMultiSampleCount > 0)
                    {
                        multisampleDesc.Count = preferredMultiSampleCount;
                        // A request for 4 becomes Count 4 with the standard pattern quality. A
                        // request for 1 also gets that quality, but it still counts as single
                        // sampled when the view dimension is chosen below.
                        multisampleDesc.Quality = (int)StandardMultisampleQualityLevels.StandardMultisamplePattern;
                    }

                    // One depth slice per color slice, at the same width and height, with a single
                    // mip, bound only as depth-stencil.
                    var depthDesc = new SharpDX.Direct3D11.Texture2DDescription()
                    {
                        Format = SharpDXHelper.ToFormat(preferredDepthFormat),
                        ArraySize = arraySize,
                        MipLevels = 1,

                        Width = this.width,

                        Height = this.height,
                        SampleDescription = multisampleDesc,
                        BindFlags = SharpDX.Direct3D11.BindFlags.DepthStencil,
                    };

                    // The using block releases only this wrapper; in Direct3D the view holds its
                    // own reference to the resource, so the buffer lasts as long as the view.
                    using (var depthBuffer = new SharpDX.Direct3D11.Texture2D(graphicsDevice._d3dDevice, depthDesc))
                    {
                        var viewDesc = new DepthStencilViewDescription()
                        {
                            Dimension = multisampleDesc.Count > 1 ? DepthStencilViewDimension.Texture2DMultisampledArray : DepthStencilViewDimension.Texture2DArray,
                            Format = SharpDXHelper.ToFormat(preferredDepthFormat),
                        };
                        // The view spans every slice; the two array descriptions share memory, so
                        // only the one of the view's dimension is set.
                        if (multisampleDesc.Count > 1)
                            viewDesc.Texture2DMSArray.ArraySize = arraySize;
                        else
                            viewDesc.Texture2DArray.ArraySize = arraySize;

                        _depthStencilView = new DepthStencilView(graphicsDevice._d3dDevice, depthBuffer, viewDesc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the format of the depth stencil for this render target, or DepthFormat.None if this is not a depth stencil target.
        /// </summary>
        public DepthFormat DepthStencilFormat { get; private set; }
        /// <summary>
        /// Gets the number of multisamples per pixel.
        /// </summary>
        public int MultiSampleCount { get; private set; }
        /// <summary>
        /// Gets the usage of a RenderTarget.
        /// </summary>
        public RenderTargetUsage RenderTargetUsage { get; private set; }

        #region IRenderTarget Members

        /// <summary>
        /// Both sizes read the base texture's width and height fields, which the depth buffer in
        /// the constructor also uses.
        /// </summary>
        int IRenderTarget.Width { get { return this.width; } }

        int IRenderTarget.Height { get { return this.height; } }



        /// <summary>
        /// The constructor sets this to the slice count. It is also publicly writable, but writing
        /// it changes only this value.
        /// </summary>
        public int ArraySize { get; set; }

        private TextureArray depthStencilTextureArray { get; set; }

        /// <summary>
        /// Returns this array in depth mode and the inner depth array for cube views. Otherwise it
        /// returns whatever the base holds, because the separate-buffer path never assigns
        /// DepthStencilTexture.
        /// </summary>
        public TextureArray GetDepthStencilTexture()
        {
            return DepthStencilTexture;
        }


        #endregion

        

        /// <summary>
        /// Disposes the texture.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated calls do nothing, including the base call.
            if (!IsDisposed)
            {
                // The views and the depth array are released only on an explicit dispose, not on
                // the finalizer path.
                if (disposing)
                {
                    // Dispose all our render target views.
                    if (_renderTargetArrayView != null)
                        if (!_renderTargetArrayView.IsDisposed)
                        {
                            _renderTargetArrayView.Dispose();
                            _renderTargetArrayView = null;
                        }

                    if (_renderTargetViews != null)
                    {
                        for (int i = 0; i < _renderTargetViews.Length; i++)
                        {
                            // Every per-slice view is released before the array reference is
                            // cleared.
                            if (!_renderTargetViews[i].IsDisposed)
                                _renderTargetViews[i].Dispose();
                        }

                        _renderTargetViews = null;
                    }



                    // Release reference to any depth stencil buffer we hold.
                    if (DepthStencilTexture != null)
                    {
                        if (!DepthStencilTexture.IsDisposed)
                        {
                            // A depth-mode array points at itself, so disposing it here would
                            // recurse; only a separately built depth array is disposed. The
                            // reference is cleared only when that texture was not already
                            // disposed.
                            if (DepthStencilTexture != this)
                                DepthStencilTexture.Dispose();

                            DepthStencilTexture = null;
                        }
                    }


                    // For cube views this is the inner array's view, which that array's own
                    // Dispose may already have released; the IsDisposed check then skips it.
                    if (_depthStencilView != null)
                        if (!_depthStencilView.IsDisposed)
                        {
                            _depthStencilView.Dispose();
                            _depthStencilView = null;
                        }
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// When the single all-slice view exists, every arraySlice returns that same view.
        /// Otherwise the index selects a per-slice view and must lie between 0 and ArraySize-1.
        /// Depth-mode arrays have neither view, so the per-slice lookup has no array to index.
        /// </summary>
        [CLSCompliant(false)]
        public RenderTargetView GetRenderTargetView(int arraySlice)
        {
            if (_renderTargetArrayView != null)
                return _renderTargetArrayView;
            else
                return _renderTargetViews[arraySlice];
        }

        /// <summary>
        /// Returns the depth view chosen in the constructor: the separate buffer's view, the inner
        /// array's view, or, for a depth-mode array, whatever the base set, since this constructor
        /// leaves it unset.
        /// </summary>
        [CLSCompliant(false)]
        public override DepthStencilView GetDepthStencilView()
        {
            return _depthStencilView;
        }
    }
}

/*
 * Wraps a Direct3D 11 occlusion predicate: Begin and End bracket draws on the device context to
 * record occlusion, SetPredication makes later draws depend on that result, and IsComplete polls
 * the GPU and caches the value PixelCount reports.
 */
#region Using Statements
using System;
#endregion

namespace Microsoft.Xna.Framework.Graphics
{
    public class OcclusionPredicate : GraphicsResource
    {
        private SharpDX.Direct3D11.Predicate _d3dPredicate;
        /// <summary>
        /// Written by each IsComplete poll through GetData's out parameter; PixelCount only reads
        /// it.
        /// </summary>
        private ulong _result;

        public OcclusionPredicate(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;

            var description = new SharpDX.Direct3D11.QueryDescription
            {
                Type = SharpDX.Direct3D11.QueryType.OcclusionPredicate,
                Flags = SharpDX.Direct3D11.QueryFlags.None,
            };

            _d3dPredicate = new SharpDX.Direct3D11.Predicate(graphicsDevice._d3dDevice, description);
        }

        public void SetPredication(bool predicateValue)
        {
            // Direct3D skips later draws whose predicate result matches predicateValue, until
            // UnSetPredication clears it.
            GraphicsDevice._d3dContext.SetPredication(_d3dPredicate, predicateValue);
        }

        public void UnSetPredication()
        {
            GraphicsDevice._d3dContext.SetPredication(null, false);
        }

        public void Begin()
        {
            GraphicsDevice._d3dContext.Begin(_d3dPredicate);
        }

        public void End()
        {
            GraphicsDevice._d3dContext.End(_d3dPredicate);
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check keeps a repeated Dispose from releasing the native predicate
            // twice.
            if (!IsDisposed)
                _d3dPredicate.Dispose();
            base.Dispose(disposing);
        }

        public bool IsComplete
        {
            get
            {
                // Locking the context serializes this poll with other code that locks the same
                // context object.
                lock (GraphicsDevice._d3dContext)
                {
                    return GraphicsDevice._d3dContext.GetData(_d3dPredicate, out _result);
                }
            }
        }

        public int PixelCount
        {
            // Not refreshed here, so poll IsComplete first; the ulong is cast to int.
            get { return (int)_result; }
        }
    }
}

using SharpDX.Direct3D11;
using System;
using D3D11 = SharpDX.Direct3D11;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A query allowing you to test wether a GPU operation is already finished yet. 
    /// Common use is to check the Timestamp of the Disjoint Query, to pace CPU and GPU.
    /// </summary>
    public class TimestampQuery : GraphicsResource
    {
        /// <summary>
        /// Chooses between a disjoint query, which fills Frequency and Disjoint, and a plain
        /// timestamp query, which fills TimeStamp.
        /// </summary>
        bool isDisjoint = false;

        private SharpDX.Direct3D11.Query _d3dQuery;
        private ulong _result;
        private QueryDataTimestampDisjoint _disjointResult;

        /// <summary>
        /// Constructor to create a disjoint timestamp query bound to a device.
        /// </summary>
        /// <param name="graphicsDevice">The Device.</param>
        public TimestampQuery(GraphicsDevice graphicsDevice) : this(graphicsDevice, true) { }

        /// <summary>
        /// Constructor to create a timestamp query bound to a device.
        /// </summary>
        /// <param name="graphicsDevice">The Device.</param>
        /// <param name="isDisjoint">Wether this query should be disjoint or not. GPUs often have to flush graphics pipelines and/or adjust clockspeeds during operation, causing timestamp queries to return completely random values.</param>
        public TimestampQuery(GraphicsDevice graphicsDevice, bool isDisjoint)
        {
            this.isDisjoint = isDisjoint;
            base.GraphicsDevice = graphicsDevice;
            _d3dQuery = new SharpDX.Direct3D11.Query(graphicsDevice._d3dDevice, new QueryDescription()
            {
                Type = isDisjoint ? QueryType.TimestampDisjoint : QueryType.Timestamp,
                Flags = QueryFlags.None
            });
        }

        /// <summary>
        /// Begins the query.
        /// </summary>
        public void Begin()
        {
            // Begin and End go through the immediate context of the query's own device, without
            // taking the lock that IsComplete uses.
            _d3dQuery.Device.ImmediateContext.Begin(_d3dQuery);
        }

        /// <summary>
        /// Ends the query.
        /// </summary>
        public void End()
        {
            _d3dQuery.Device.ImmediateContext.End(_d3dQuery);
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                _d3dQuery.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        /// Queries if the result of the operation is ready.
        /// Use Timestamp and Disjoint afterwards to check on the result.
        /// </summary>
        public bool IsComplete { 
            get 
            {
                // The device context is locked because GetData may be called from threads other
                // than the render thread.
                lock (GraphicsDevice._d3dContext)
                {
                    if (isDisjoint)
                    {
                        // Returns false until the GPU has finished; the cached result is written
                        // only by these calls, so the properties below are meaningful only after
                        // IsComplete has returned true.
                        return GraphicsDevice._d3dContext.GetData<QueryDataTimestampDisjoint>(_d3dQuery, SharpDX.Direct3D11.AsynchronousFlags.None, out _disjointResult);
                    }
                    else
                    {
                        // A plain timestamp fills _result only; Frequency and Disjoint stay at
                        // their defaults.
                        return GraphicsDevice._d3dContext.GetData<ulong>(_d3dQuery, out _result);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the frequency for the pair (this and previous disjoint query).
        /// </summary>
        public long Frequency
        {
            get
            {
                // Ticks per second for converting a timestamp difference, e.g. 1,000,000 ticks at
                // 1,000,000 Hz means 1 second.
                return _disjointResult.Frequency;               
            }
        }

        /// <summary>
        /// Retrieves if this disjoint query is disjoint. Modern GPUs will continuously change clockspeeds, as well as possibly flush pipelines, invalidating timestamp queries.
        /// </summary>
        public bool Disjoint
        {
            get
            {
                return _disjointResult.Disjoint;
            }
        }
        /// <summary>
        /// Retrieves the timestamp of the device for this query. The GPU or hypervisor may reset this value with every disjoint query.
        /// </summary>
        public ulong TimeStamp { get
        {
            // Raw GPU ticks, meaningful only as a difference within a non-disjoint interval.
            return _result;
        }}
    }
}

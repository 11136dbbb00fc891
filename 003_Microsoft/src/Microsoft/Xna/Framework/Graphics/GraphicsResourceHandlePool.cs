using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Xna.Framework.Graphics
{
    internal class GraphicsResourceHandlePool
    {
        ushort[] versions; // up to 64k locations per pool are possible
        Queue<ushort> freeIndices;

        public int Capacity
        {
            get;
            private set;
        }

        public int FreeIndices
        {
            get { return freeIndices.Count; }
        }

        /// <summary>
        /// Every slot starts free at version 1, and versions wrap past 65535 back to 1, so version
        /// 0 never matches.
        /// </summary>
        public GraphicsResourceHandlePool(ushort size)
        {
            Capacity = size;
            versions = new ushort[size];
            freeIndices = new Queue<ushort>(size);

            for (ushort i = 0; i < size; i++)
            {
                versions[i] = 1;
                freeIndices.Enqueue(i);
            }
        }

        /// <summary>
        /// Caller is responsible to free-up the handle after using it with a "Return"-call.
        /// </summary>
        /// <returns></returns>
        public GraphicsResourceHandle Rent()
        {
            lock (freeIndices)
            {
                // Queue.Dequeue throws InvalidOperationException once all Capacity slots are
                // rented.
                ushort index = freeIndices.Dequeue();
                ushort version = versions[index];

                return new GraphicsResourceHandle(index, version);
            }
        }

        /// <summary>
        /// Call this when the rented resource is released again.
        /// </summary>
        /// <param name="handle"></param>
        public void Return(GraphicsResourceHandle handle)
        {
            lock (freeIndices)
            {
                ushort index = handle.Index;

                // The version bump below makes handles rented before this Return fail IsValid and
                // Validate; after 65535 rents a stale one could match again.
                freeIndices.Enqueue(index);

                // update the version
                ushort version = versions[index];
                // only allow for 65535 rents of the same resource
                versions[index] =  (ushort)(version == ushort.MaxValue ? 1 : version + 1);
            }
        }

        /// <summary>
        /// Calls are compiled out unless DEBUG is defined, so release builds skip this check.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(GraphicsResourceHandle handle)
        {
            ushort index = handle.Index;
            ushort version = handle.Version;

            if (version != versions[index])
                throw new InvalidOperationException("Resource is invalid. Ensure it wasn't previously destroyed or use GrapicsResource.IsValidResourceHandle()");
        }

        public bool IsValid(GraphicsResourceHandle handle)
        {
            return handle.Version == versions[handle.Index];
        }
    }
}

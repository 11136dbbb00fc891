/*
 * Exposes one shared graphics context: the private constructor blocks other instances, and
 * getInstance hands out the object kept in a nested static class.
 */
namespace MonoGame.Framework.PSMobile
{
    public class GraphicsContext : Sce.PlayStation.Core.Graphics.GraphicsContext
    {
        private GraphicsContext() : base()
        {
        }

        public static GraphicsContext getInstance()
        {
            return InstanceHolder.instance;
        }

        private static class InstanceHolder
        {
            /// <summary>
            /// The runtime runs this static initializer once, so every getInstance call returns
            /// this same object.
            /// </summary>
            public static GraphicsContext instance = new GraphicsContext();
        }
    }
}

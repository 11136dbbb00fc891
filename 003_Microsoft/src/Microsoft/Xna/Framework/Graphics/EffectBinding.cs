/*
 * Pairs an effect parameter with float data and a size, and looks up parameters by name.
 */
namespace Microsoft.Xna.Framework.Graphics
{
    public struct EffectBinding
    {
        public float[] data;
        public int size;
        public EffectParameter parameter;

        public static int GetIndex(Effect source, string name) {
            for (int i = 0; i < source.Parameters.Count; i++) {
                if (source.Parameters[i].Name == name)
                    return i;
            }
            // No match yields int.MaxValue, not -1.
            return int.MaxValue;
        }
    }
}

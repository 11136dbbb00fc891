/*
 * Holds a byte array plus two plain integer fields, offset and size.
 */
namespace Microsoft.Xna.Framework.Audio
{
	public class AudioDataBuffer
	{
		public byte[] data;
		public int offset;
		public int size;
	}
}

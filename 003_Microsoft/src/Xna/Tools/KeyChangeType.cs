/*
 * Names the kind of change made to a key: none, delete, insert or update.
 */
namespace Xna.Tools
{
    public enum KeyChangeType
    {
        None = 0,
        Delete = 1,
        Insert = 2,
        Update = 3,
    }
}

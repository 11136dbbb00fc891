/*
 * Describes where a HUD sprite and its speed, gas and nitro needles sit, as read from XNA content.
 * The reader fills the four positions from the stream. The game can then take each needle's offset
 * from the HUD sprite, or copy the whole description with Clone.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace MonsterGameContentData
{
    public class gxHudDescription
    {
        public Vector2 HudSpritePosition { get; set; }

        public Vector2 SpeedNeedlePosition { get; set; }
        public Vector2 GasNeedlePosition { get; set; }
        public Vector2 NitroNeedlePosition { get; set; }

        /// <summary>
        /// Subtracting the sprite position gives the needle's offset from it; a sprite at (100, 50)
        /// and a needle at (130, 80) yield (30, 30).
        /// </summary>
        public Vector2 GetSpeedNeedleDisplacement()
        {
            return this.SpeedNeedlePosition - this.HudSpritePosition;
        }
        public Vector2 GetGasNeedleDisplacement()
        {
            return this.GasNeedlePosition - this.HudSpritePosition;
        }
        public Vector2 GetNitroNeedleDisplacement()
        {
            return this.NitroNeedlePosition - this.HudSpritePosition;
        }
        
        /// <summary>
        /// Vector2 is a value type, so the copy shares no state with this instance.
        /// </summary>
        public gxHudDescription Clone()
        {
            gxHudDescription HudCopy = new gxHudDescription();

            HudCopy.HudSpritePosition = this.HudSpritePosition;
            HudCopy.SpeedNeedlePosition = this.SpeedNeedlePosition;
            HudCopy.GasNeedlePosition = this.GasNeedlePosition;
            HudCopy.NitroNeedlePosition = this.NitroNeedlePosition;

            return HudCopy;
        }
    }

    /// <summary>
    /// Custom reader for loading HUD Description objects that can be used in the main XNA Game project 
    /// </summary>
    public class gxHudDescriptionReader : ContentTypeReader<gxHudDescription>
    {
        public gxHudDescriptionReader()
        {
        }

        /// <summary>
        /// Positions come off the stream in a fixed order: sprite, then speed, gas and nitro, so
        /// data laid out otherwise lands in the wrong fields.
        /// </summary>
        protected override gxHudDescription Read(ContentReader input, gxHudDescription existingInstance)
        {
            // A supplied instance is reused, and all four positions are overwritten.
            if (existingInstance == null)
            {
                existingInstance = new gxHudDescription();
            }

            //
            // Read the remaining data from the file 
            //

            existingInstance.HudSpritePosition = input.ReadVector2();

            existingInstance.SpeedNeedlePosition = input.ReadVector2();
            existingInstance.GasNeedlePosition = input.ReadVector2();
            existingInstance.NitroNeedlePosition = input.ReadVector2();

            return existingInstance;
        }
    }
}

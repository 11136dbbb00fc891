using System;
using Microsoft.Xna.Framework;

namespace Commons.Entities.Sprites
{
    /// <summary>A sprite that raises OnClick when a press is released over it.</summary>
    public class Button : Sprite
    {
        public event EventHandler OnClick;

        /// <summary>Brightens the button while the pointer is over it.</summary>
        public bool AutoHighlight { get; set; }

        /// <summary>Sound played on a click; none when empty.</summary>
        public string ClickSound { get; set; }

        public Button() { }

        public Button(string assetName) : base(assetName) { }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if ((Visible || WorkOnNotVisible) && InputHandler.IsReleasedNow()
                && Boundary.Contains(GameBase.GetScaledPoint(InputHandler.LastTouchPoint)))
                PerformClick();
        }

        public void PerformClick()
        {
            if (!string.IsNullOrEmpty(ClickSound))
                AudioService.PlaySound(ClickSound);
            OnClick?.Invoke(this, EventArgs.Empty);
        }

        protected override Color DrawColor
        {
            get
            {
                if (AutoHighlight && InputHandler.IsTouchedNow() && Boundary.Contains(GameBase.GetScaledPoint(InputHandler.GetTouchedPoint())))
                    return Color.LightYellow;
                return base.DrawColor;
            }
        }
    }
}

/*
 * Types the sprite, animation and highlight components share: a named animation (its frames'
 * texture names and the interval between them in milliseconds) and the settings its playback and
 * highlighting take.
 */
using System.Collections.Generic;

namespace iQualevia.Maths
{
    public class Animation
    {
        public Animation(string name, IList<string> frames, int animationInterval)
        {
            Name = name;
            Frames = frames;
            AnimationInterval = animationInterval;
        }

        public string Name { get; private set; }
        public IList<string> Frames { get; private set; }
        public int AnimationInterval { get; set; }
    }

    public enum AnimationDirection
    {
        Forward,
        Backward,
    }

    public enum Flipping
    {
        None,
        Horizontal,
        Vertical,
    }

    public enum HighlightState
    {
        None,
        In,
        Highlighted,
        Out,
    }

    public enum HighlightMode
    {
        Color,
        Texture,
    }

    public enum HighlightSource
    {
        Pointed,
        ClickedOrTapped,
        Holded,
    }

    public enum InterpolationFormula
    {
        Linear,
        Quadratic,
        Sine,
    }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Defines an object which allows curves of arbitrary types to be manuipulated and
    /// evaluated at arbitrary points along its length.
    /// </summary>
    public interface ICurve
    {
        /// <summary>
        /// Gets a value indicating wether the elements of this curve are all identical.
        /// </summary>
        bool IsConstant { get; }

        /// <summary>
        /// Gets or sets the collection of keys
        /// </summary>
        CurveKeyCollection Keys { get; set; }

        /// <summary>
        /// Gets or sets the loop behavior after the last key.
        /// </summary>
        CurveLoopType PostLoop { get; set; }

        /// <summary>
        /// Gets or sets the loop behavior before the first key
        /// </summary>
        CurveLoopType PreLoop { get; set; }

        /// <summary>
        /// Creates a copy of the curve.
        /// </summary>
        Curve Clone();

        /// <summary>
        /// Gets the value of the curve at an arbitrary position.
        /// </summary>
        /// <param name="position">Position on the curve, at which to evaluate the curve value. Normally between 0 and 1.</param>
        float Evaluate(float position);

        /// <summary>
        /// Computes the tangents of all keys.
        /// </summary>
        void ComputeTangents(CurveTangent tangentType);

        /// <summary>
        /// Computes the tangents of all keys.
        /// </summary>
        void ComputeTangents(CurveTangent tangentInType, CurveTangent tangentOutType);

        /// <summary>
        /// Computes the tangent at the speicified position using the specified tangent type.
        /// </summary>
        void ComputeTangent(int keyIndex, CurveTangent tangentType);

        /// <summary>
        /// Computes the tangent at the speicified position using the specified tangent types.
        /// </summary>
        void ComputeTangent(int keyIndex, CurveTangent tangentInType, CurveTangent tangentOutType);
    }
}

using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Defines a fax page resolution.
    /// </summary>
    [Serializable]
    public struct PageResolution
    {
        /// <summary>
        /// The default value of this struct is 0 by 0, which the constructor also accepts.
        /// </summary>
        private readonly int _Vertical;
        private readonly int _Horizontal;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageResolution"/> class.
        /// </summary>
        /// <param name="horizontal">The horizontal component of the new <see cref="PageResolution"/>.</param>
        /// <param name="vertical">The vertical component of the new <see cref="PageResolution"/>.</param>
        public PageResolution(int horizontal, int vertical)
        {
            // Zero is allowed; only negative values throw, naming the offending parameter.
            if (horizontal < 0)
            {
                throw new ArgumentOutOfRangeException("horizontal");
            }

            if (vertical < 0)
            {
                throw new ArgumentOutOfRangeException("vertical");
            }

            _Horizontal = horizontal;
            _Vertical = vertical;
        }

        /// <summary>
        /// Gets the vertical component of the new <see cref="PageResolution"/>.
        /// </summary>
        /// <value>The vertical component of the new <see cref="PageResolution"/>.</value>
        public int Vertical
        {
            get
            {
                return _Vertical;
            }
        }

        /// <summary>
        /// Gets the horizontal component of the new <see cref="PageResolution"/>.
        /// </summary>
        /// <value>The horizontal component of the new <see cref="PageResolution"/>.</value>
        public int Horizontal
        {
            get
            {
                return _Horizontal;
            }
        }
    }
}

namespace CaldaNex.UI.Text
{
    public interface ITextSizeFixer
    {
        /// <summary>
        /// Indicates whether the text is clipped by its bounds.
        /// </summary>
        bool IsTextOverflowing { get; }
        /// <summary>
        /// Callers can lower the size step by step until IsTextOverflowing turns false.
        /// </summary>
        void SetFontSize(int size);
    }
}

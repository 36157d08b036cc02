using System;

namespace CaldaNex
{
    /// <summary>
    /// A colour gradient set up in the editor and handed to a Gradient3.
    /// </summary>
    [Serializable]
    public class GradientKey
    {
    }
}

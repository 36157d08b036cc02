/*
 * Exposes the held views as a collection that cannot be changed through this interface.
 */
using System.Collections.Generic;
using CaldaNex.Data.Signals;
using CaldaNex.View;

namespace CaldaNex.Interfaces
{
    public interface IViewHolder
    {
        IReadOnlyCollection<BaseView> Views { get; }
    }
}

/*
 * Exposes an IBindingList so the object's contents can be data-bound.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace MELDADEX.APP.BO
{
    public interface IBindingableList
    {
        IBindingList List { get; }
    }
}

/*
 * Declares a Changed event carrying ListChangedEventArgs, which IViewListCreator inherits.
 */
using System;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    public interface IListChanged
    {
        event EventHandler<ListChangedEventArgs> Changed;
    }
}

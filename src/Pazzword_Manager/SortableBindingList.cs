/*
 * A BindingList with nothing added; it holds the vault's entry list.
 */
using System.ComponentModel;

namespace Pazzword_Manager
{
    class SortableBindingList<T> : BindingList<T>
    {
    }
}

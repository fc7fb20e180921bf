// Stand-in for WPF (not on Mono): only the type that BaseEntityObject's indexer names, so that the
// entity types load; no view runs through it.
namespace System.Windows.Data
{
    public class CollectionView
    {
    }
}

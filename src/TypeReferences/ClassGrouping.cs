/*
 * Grouping options for type lists, from None 0 through ByAddComponentMenu 3.
 */
namespace TypeReferences
{
    public enum ClassGrouping
    {
		None = 0,
        ByNamespace = 1,
        ByNamespaceFlat = 2,
        ByAddComponentMenu = 3
    }
}

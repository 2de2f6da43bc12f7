/*
 * A plain list of database kinds; as with any enum, the values follow declaration order, so
 * SQLServer is 0.
 */
namespace RallaNex.BrateBex.Models
{
    /// <summary>Database kind.</summary>
    public enum UsKDBType
    {
        SQLServer,
        MySQL,
        Unis
    }
}

/*
 * Chooses exact or substring matching of node values in FindNode.
 */
namespace Agile.Framework.Utility
{
    public enum SearchOption
    {
        Equal,
        Like
    }
}

/*
 * Decides whether a property value counts as unset, so that QueryManager can skip it.
 */
namespace Infra.Utils.ExpressionTree
{
    public interface IDefaultValueRule
    {
        bool IsDefault(object value);
    }
}

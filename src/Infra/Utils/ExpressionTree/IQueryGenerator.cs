/*
 * Builds a predicate lambda for one property and value; the write-only indexer sets which
 * comparison a property name uses.
 */
using System;
using System.Linq.Expressions;

namespace Infra.Utils.ExpressionTree
{
    public interface IQueryGenerator
    {
        MethodType this[string index] { set; }
        LambdaExpression Generate(Type type, string propertyname, object value);
    }
}

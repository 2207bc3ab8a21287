using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Infra.Utils.ExpressionTree
{
    /// <summary>
    /// Turns one property and its value into a single-parameter predicate lambda. The comparison
    /// kind is chosen per property name.
    /// </summary>
    public class QueryGenerator : IQueryGenerator
    {
        private static readonly Dictionary<MethodType, MethodInfo> _rule;

        Dictionary<String, MethodType> _dic;
        static QueryGenerator()
        {
            _rule = new Dictionary<MethodType, MethodInfo>();
            _rule.Add(MethodType.StringContain, typeof(String).GetMethod("Contains", new[] { typeof(String) }));

        }

        /// <summary>
        /// A property with no registered kind, or a generator with nothing registered, falls back
        /// to equality.
        /// </summary>
        public MethodType this[string index]
        {
            protected get {
                if (_dic == null || !_dic.ContainsKey(index)) return MethodType.Equal;
                return _dic[index];
            }
            set {
                if(_dic==null) _dic = new Dictionary<string, MethodType>();
                _dic[index] = value;
            }
        }

        public LambdaExpression Generate(Type type, string propertyname, object value)
        {
            var parameter = Expression.Parameter(type, "a");
            var member = Expression.PropertyOrField(parameter, propertyname);

            Expression exp;
            switch (this[propertyname])
            {
                case MethodType.Equal:
                    // The constant is typed to the member so that boxed values compare against the
                    // property's declared type.
                    exp = Expression.Equal(member, Expression.Constant(value, member.Type));
                    break;
                // Builds a.Prop.Contains(value) using String.Contains(string), so the property
                // must be a string. If no method is registered, it falls back to equality.
                case MethodType.StringContain:
                    if (_rule == null || !_rule.ContainsKey(MethodType.StringContain))
                    {
                        exp = Expression.Equal(member, Expression.Constant(value, member.Type));
                    }
                    else
                    {
                        exp = Expression.Call(member, _rule[MethodType.StringContain], Expression.Constant(value));
                    }
                    break;
                case MethodType.Greater:
                    exp = Expression.GreaterThan(member, Expression.Constant(value, member.Type));
                    break;
                // Any other kind builds equality.
                default:
                    exp = Expression.Equal(member, Expression.Constant(value, member.Type));
                    break;
            }
            return Expression.Lambda(exp, parameter);
        }
    }
}

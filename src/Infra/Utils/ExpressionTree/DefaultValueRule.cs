using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Infra.Utils.ExpressionTree
{
    /// <summary>
    /// Decides whether a property value counts as "not filled in", so that it adds no condition to
    /// the filter.
    /// </summary>
    public class DefaultValueRule : IDefaultValueRule
    {
        private static readonly List<Tuple<Type, object>> _dic;
        static DefaultValueRule()
        {
            _dic = new List<Tuple<Type, object>>();
            _dic.Add(new Tuple<Type, object>(typeof(byte), (byte)0));
            _dic.Add(new Tuple<Type, object>(typeof(short), (short)0));
            _dic.Add(new Tuple<Type, object>(typeof(int), 0));
            _dic.Add(new Tuple<Type, object>(typeof(long), 0L));
            _dic.Add(new Tuple<Type, object>(typeof(decimal), 0m));
            _dic.Add(new Tuple<Type, object>(typeof(double), 0d));
            _dic.Add(new Tuple<Type, object>(typeof(string), ""));
            _dic.Add(new Tuple<Type, object>(typeof(bool), false));
        }
        /// <summary>
        /// Null is default. A value whose type is not in the table is also treated as default, so
        /// properties of such types (for example DateTime) never become conditions.
        /// </summary>
        public bool IsDefault(object value)
        {
            var result = true;
            if (value != null)
            {
                var type = value.GetType();
                // Only a value differing from its type's zero or empty entry counts as filled in.
                // For example, int 5 becomes a condition, while 0 and "" do not.
                if (_dic.Any(a => a.Item1 == type && !a.Item2.Equals(value)))
                {
                    result = false;
                }
            }

            return result;
        }
    }
}

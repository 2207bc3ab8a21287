/*
 * Turns a sample object into compiled predicates, one for each property whose value the injected
 * rule does not treat as unset, each built by the injected query generator; AddFilter only
 * forwards a property's comparison kind to that generator.
 */
using Infra.Tools.RepositoryPattern;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Infra.Utils.ExpressionTree
{
    public class QueryManager : IQueryManager
    {
        readonly IDefaultValueRule _defaultValue;
        readonly IQueryGenerator _methodPattern;
        public QueryManager(IDefaultValueRule defaultvalue, IQueryGenerator methodpattern)
        {
            _defaultValue = defaultvalue;
            _methodPattern = methodpattern;
        }
        public void AddFilter(string propertyname, MethodType methodtype)
        {
            _methodPattern[propertyname] = methodtype;
        }
        public IEnumerable<Func<T, bool>> Get<T>(T item)
        {
            // Reads the properties of the runtime type, while the predicates are generated against
            // typeof(T).
            var properties = item.GetType().GetProperties();

            foreach (var prop in properties)
            {
                var value = prop.GetValue(item);
                if (_defaultValue.IsDefault(value)) continue;
                // The cast requires Generate to return a lambda of type Func<T,bool>.
                yield return (Func<T, bool>)_methodPattern.Generate(typeof(T), prop.Name, value).Compile();
            }
        }
    }
}

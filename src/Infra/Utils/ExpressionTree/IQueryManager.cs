/*
 * Declares the filter-manager contract and the comparison kinds that a property filter can use.
 */
using System;
using System.Collections.Generic;
using Infra.Tools.RepositoryPattern;
using System.Linq.Expressions;

namespace Infra.Utils.ExpressionTree
{
    public interface IQueryManager
    {
        void AddFilter(String propertyname, MethodType methodtype);
        /// <summary>
        /// In QueryManager this yields one predicate for each property whose value is not treated
        /// as unset.
        /// </summary>
        IEnumerable<Func<T, bool>> Get<T>(T item);
    }
    public enum MethodType
    {
        Equal=0,
        StringContain,          //name="user123"  入参:user12  
        Greater,
    }
}

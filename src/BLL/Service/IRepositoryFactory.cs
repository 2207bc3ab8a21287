/*
 * Factory for typed repositories: each overload returns an IRepository<T>, optionally for a given
 * connection string and with a log callback.
 */
using System;
using DAL.Database.Db;
using Infra.Tools.RepositoryPattern;

namespace BLL.Service
{
    public interface IRepositoryFactory
    {
        IRepository<T> Create<T>() where T : class,new();
        IRepository<T> Create<T>(String connectionstring) where T : class,new();
        IRepository<T> Create<T>(Action<String> log) where T : class,new();
        IRepository<T> Create<T>(String connectionstring, Action<String> log) where T : class,new();
    }
}

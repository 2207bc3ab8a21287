/*
 * Builds a new CustomRepository<T> on each call, for any class with a parameterless constructor,
 * around the context DbContextFactory.Create returns. The four overloads differ only in whether
 * they pass a connection string, a log callback, both or neither.
 */
using DAL.Database.Db;
using DAL.Database.EasierMVC.DB.EF;
using Infra.Tools.RepositoryPattern;
using System;

namespace BLL.Service.EasierMVC.EF
{
    public class RepositoryFactory : IRepositoryFactory
    {
        public IRepository<T> Create<T>() where T : class, new()
        {
            return new CustomRepository<T>(DbContextFactory.Create());
        }

        public IRepository<T> Create<T>(string connectionstring) where T : class, new()
        {
            return new CustomRepository<T>(DbContextFactory.Create(connectionstring));
        }

        public IRepository<T> Create<T>(Action<string> log) where T : class, new()
        {
            return new CustomRepository<T>(DbContextFactory.Create(log));
        }

        /// <summary>
        /// The connection string and log go to the context factory unchanged.
        /// </summary>
        public IRepository<T> Create<T>(string connectionstring, Action<string> log) where T : class, new()
        {
            return new CustomRepository<T>(DbContextFactory.Create(connectionstring,log));
        }
    }
}

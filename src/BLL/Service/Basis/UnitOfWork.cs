/*
 * Groups ITransactional services so that one SaveChanges call commits each of them in list order
 * and one Dispose releases each of them. Subclasses keep the factory and log to build those
 * services and add them to Container.
 */
using System;
using System.Collections.Generic;

namespace BLL.Service.Basis
{
    public abstract class UnitOfWork:IUnitOfWork
    {
        protected readonly IRepositoryFactory _factory;
        protected readonly Action<String> _log;
        private List<ITransactional> _container;

        /// <summary>
        /// The list is created on first access, so a unit of work that never registers a service
        /// never allocates one.
        /// </summary>
        protected List<ITransactional> Container
        {
            get { return this._container ?? (this._container = new List<ITransactional>()); }
        }
        protected UnitOfWork(IRepositoryFactory factory, Action<String> log)
        {
            this._factory = factory;
            this._log = log;
        }

        #region IUnitOfWork 成员
        public void SaveChanges()
        {
            // With no list yet there is nothing to save, so the call returns at once.
            if (this._container==null)
                return;
            foreach (var o in this._container)
            {
                o.SaveChanges();
            }
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // The same early return applies here: if Container was never touched, there are no
            // services to dispose.
            if (this._container == null)
                return;
            foreach (var o in this._container)
            {
                o.Dispose();
            }
        }

        #endregion
    }
}

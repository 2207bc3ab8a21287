/*
 * Generic service layer over a per-entity repository. IKernel<T> lists the read and write
 * operations. Kernel<T> gets one repository from the factory when it is built and forwards every
 * read to it. KernelService<T> fills in the writes, and each of them calls the matching repository
 * method and then SaveChanges on that same repository before returning, so every write commits on
 * its own. Disposing a kernel disposes the repository it created.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using DAL.Database.Db;
using Infra.Tools.RepositoryPattern;
using Infra.Utils.ExpressionTree;

namespace BLL.Service.Basis
{
    public interface IKernel<T> : IDisposable
    {
        Int32 Count { get; }
        IQueryable<T> All();
        IEnumerable<T> Filter(T entity, IQueryManager querymanager);
        IQueryable<T> Filter(Expression<Func<T, bool>> predicate);
        IQueryable<T> Filter(Expression<Func<T, bool>> filter, out int total, int index = 0, int size = 50);
        Boolean Contains(Expression<Func<T, bool>> predicate);
        T Find(T entity);
        T Find(params object[] keys);
        T Find(Expression<Func<T, bool>> predicate);
        T Insert(T entity);
        void Delete(T entity);
        void Delete(Expression<Func<T, bool>> predicate);
        void Update(T entity);
        void Update(Expression<Func<T, bool>> predicate, Action<T> action);
        T InsertIfNotExist(T entity);
        T InsertIfNotExist(Expression<Func<T, bool>> predicate, T entity);
        T InsertOrUpdate(Expression<Func<T, bool>> predicate, T entity, Action<T> action);
        void Restore(T entity);
    }

    /// <summary>
    /// The class constraint and new() constraint match what IRepositoryFactory.Create&lt;T&gt;
    /// requires, so any T accepted here can be passed to the factory.
    /// </summary>
    public abstract class Kernel<T> : IKernel<T> where T : class, new()
    {
        /// <summary>
        /// The constructor creates this once per kernel, and every read and write then uses it.
        /// Subclasses call it directly, and Dispose releases it.
        /// </summary>
        protected readonly IRepository<T> _repository;
        public virtual Int32 Count { get { return _repository.Count; } }

        /// <summary>
        /// The log callback is handed to the factory unchanged, so any logging the repository does
        /// goes through the caller's delegate.
        /// </summary>
        protected Kernel(IRepositoryFactory factory, Action<String> log)
        {
            this._repository = factory.Create<T>(log);
        }

        #region 查询操作
        public virtual IQueryable<T> All()
        {
            return _repository.All();
        }
        public IEnumerable<T> Filter(T entity, IQueryManager querymanager)
        {
            return _repository.Filter(entity, querymanager);
        }

        public virtual IQueryable<T> Filter(Expression<Func<T, bool>> predicate)
        {
            return _repository.Filter(predicate);
        }

        /// <summary>
        /// The paging values pass straight through to the repository. With the defaults, the call
        /// asks for index 0 and size 50, and total is whatever the repository writes back.
        /// </summary>
        public virtual IQueryable<T> Filter(Expression<Func<T, bool>> filter, out int total, int index = 0, int size = 50)
        {
            return _repository.Filter(filter, out total, index, size);
        }
        

        public virtual Boolean Contains(Expression<Func<T, bool>> predicate)
        {
            return _repository.Contains(predicate);
        }

        public virtual T Find(T entity)
        {
            return _repository
                .Find(entity);
        }

        /// <summary>
        /// The keys array goes to the repository as given, so the number and order of keys must be
        /// what the repository's Find expects for T.
        /// </summary>
        public virtual T Find(params object[] keys)
        {
            return _repository
                .Find(keys);
        }

        public virtual T Find(Expression<Func<T, bool>> predicate)
        {
            return _repository.Find(predicate);
        }
        #endregion
        #region 抽象方法
        /// <summary>
        /// The writes are abstract, so each subclass decides when SaveChanges runs: KernelService
        /// does it after every call, and TransactionalKernelService only when asked.
        /// </summary>
        public abstract T Insert(T entity);
        public abstract void Delete(T entity);
        public abstract void Delete(Expression<Func<T, bool>> predicate);
        public abstract void Update(T entity);
        public abstract void Update(Expression<Func<T, bool>> predicate, Action<T> action);
        public abstract T InsertIfNotExist(T entity);
        public abstract T InsertIfNotExist(Expression<Func<T, bool>> predicate, T entity);
        public abstract T InsertOrUpdate(Expression<Func<T, bool>> predicate, T entity, Action<T> action);
        public abstract void Restore(T entity);
        #endregion

        /// <summary>
        /// This skips disposal when the factory returned null, so a kernel whose repository was
        /// never created can still be disposed without an exception.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._repository != null)
                this._repository.Dispose();
        }
    }

    public class KernelService<T> : Kernel<T> where T : class, new()
    {
        public KernelService(IRepositoryFactory repositoryfactory, Action<String> log)
            : base(repositoryfactory, log)
        {
        }

        /// <summary>
        /// The value returned is what the repository's Insert gave back. It is captured before
        /// SaveChanges runs and returned after the save completes.
        /// </summary>
        public override T Insert(T entity)
        {
            var t = _repository
                .Insert(entity);
            _repository.SaveChanges();
            return t;
        }

        public override void Delete(T entity)
        {
            _repository.Delete(entity);
            _repository.SaveChanges();
        }
        public override void Delete(Expression<Func<T, bool>> predicate)
        {
            _repository.Delete(predicate);
            _repository.SaveChanges();
        }

        public override void Update(T entity)
        {
            _repository.Update(entity);
            _repository.SaveChanges();
        }

        public override void Restore(T entity)
        {
            _repository.Restore(entity);
            _repository.SaveChanges();
        }

        /// <summary>
        /// Whether the entity already exists is decided inside the repository. A save follows in
        /// every case, even when nothing was added.
        /// </summary>
        public override T InsertIfNotExist(T entity)
        {
            var t = _repository
                .InsertIfNotExist(entity);
            _repository.SaveChanges();
            return t;
        }

        public override T InsertIfNotExist(Expression<Func<T, bool>> predicate, T entity)
        {
            var t = _repository
                .InsertIfNotExist(predicate, entity);
            _repository.SaveChanges();
            return t;
        }

        /// <summary>
        /// The choice between updating and inserting happens inside the repository. This method
        /// only adds the save and hands back the repository's result.
        /// </summary>
        public override T InsertOrUpdate(Expression<Func<T, bool>> predicate, T entity, Action<T> action)
        {
            var t = _repository
                .InsertOrUpdate(predicate, entity, action);
            _repository.SaveChanges();
            return t;
        }


        /// <summary>
        /// One SaveChanges follows the repository call, so a predicate-based update is committed in
        /// a single save however many entities the predicate matches.
        /// </summary>
        public override void Update(Expression<Func<T, bool>> predicate, Action<T> action)
        {
            _repository.Update(predicate, action);
            _repository.SaveChanges();
        }
    }
}

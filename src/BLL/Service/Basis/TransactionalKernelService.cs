/*
 * Deferred-commit variant of the kernel: every write is forwarded to the repository with no save,
 * and nothing is committed until SaveChanges is called. Because it implements ITransactional, it
 * can be added to a UnitOfWork, which saves and disposes it along with other services.
 */
using System;
using System.Linq.Expressions;
using DAL.Database.Db;

namespace BLL.Service.Basis
{
    public class TransactionalKernelService<T> : Kernel<T>, ITransactional where T : class, new()
    {
        public TransactionalKernelService(IRepositoryFactory repositoryfactory, Action<String> log)
            : base(repositoryfactory, log)
        {
        }

        /// <summary>
        /// No save happens here, unlike KernelService.Insert. The insert waits on a later call to
        /// SaveChanges on this service or on a UnitOfWork that holds it.
        /// </summary>
        public override T Insert(T entity)
        {
            return _repository.Insert(entity);
        }

        public override void Delete(T entity)
        {
            _repository.Delete(entity);
        }
        public override void Delete(Expression<Func<T, bool>> predicate)
        {
            _repository.Delete(predicate);
        }

        public override void Update(T entity)
        {
            _repository.Update(entity);
        }

        public override void Update(Expression<Func<T, bool>> predicate, Action<T> action)
        {
            _repository.Update(predicate,action);
        }

        public override T InsertIfNotExist(T entity)
        {
            return _repository.InsertIfNotExist(entity);
        }

        public override T InsertIfNotExist(Expression<Func<T, bool>> predicate, T entity)
        {
            return _repository
                .InsertIfNotExist(predicate, entity);
        }

        public override T InsertOrUpdate(Expression<Func<T, bool>> predicate, T entity, Action<T> action)
        {
            return _repository
                .InsertOrUpdate(predicate, entity, action);
        }

        public override void Restore(T entity)
        {
            _repository.Restore(entity);
        }
        /// <summary>
        /// This is the only commit point in the class, so several writes made before it reach the
        /// repository's SaveChanges in one call.
        /// </summary>
        public void SaveChanges()
        {
            _repository.SaveChanges();
        }
    }
}

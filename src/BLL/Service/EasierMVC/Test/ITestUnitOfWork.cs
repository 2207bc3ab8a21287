/*
 * Declares a unit of work that exposes transactional services for the Person and Country test
 * entities.
 */
using BLL.Service.Basis;
using Data.Entity.Test;

namespace BLL.Service.EasierMVC.Test
{
    public interface ITestUnitOfWork : IUnitOfWork
    {
        TransactionalKernelService<Person> Person { get; }
        TransactionalKernelService<Country> Country { get; }
    }
}

/*
 * Two disposable contracts, each exposing one SaveChanges commit step.
 */
using System;

namespace BLL.Service.Basis
{
    public interface IUnitOfWork : IDisposable
    {
        void SaveChanges();
    }
    public interface ITransactional : IDisposable
    {
        void SaveChanges();
    }
}

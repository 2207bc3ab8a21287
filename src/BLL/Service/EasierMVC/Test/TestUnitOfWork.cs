/*
 * Supplies the test unit of work's Person and Country services, each built on first read from the
 * factory and log handed to the base UnitOfWork, then added once to the inherited Container.
 */
using BLL.Service.Basis;
using Data.Entity.Test;
using System;

namespace BLL.Service.EasierMVC.Test
{
    public class TestUnitOfWork : UnitOfWork, ITestUnitOfWork
    {
        public TestUnitOfWork(IRepositoryFactory factory, Action<string> log) : base(factory, log) { }

        private TransactionalKernelService<Person> _person = null;
        public TransactionalKernelService<Person> Person
        {
            get
            {
                // Later reads return this cached instance, so Container never gets a duplicate.
                if (_person == null)
                {
                    _person = new TransactionalKernelService<Person>(_factory, _log);
                    Container.Add(_person);
                }
                return _person;
            }
        }

        private TransactionalKernelService<Country> _country = null;
        public TransactionalKernelService<Country> Country
        {
            get
            {
                // Same pattern as Person: the service is created and registered only on first
                // read.
                if (_country == null)
                {
                    _country = new TransactionalKernelService<Country>(_factory, _log);
                    Container.Add(_country);
                }
                return _country;
            }
        }
    }
}

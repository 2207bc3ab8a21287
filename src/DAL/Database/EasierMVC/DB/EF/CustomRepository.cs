using Data.Entity.Basis;
using DAL.Database.Db.EF;
using Infra.Tools.RepositoryPattern;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.Database.EasierMVC.DB.EF {
     /// <summary>
     /// Soft-deletes entities implementing IDelete by setting the flag; other entities are
     /// physically removed from the set.
     /// </summary>
     public class CustomRepository<T> : Repository<T>, IRepository<T> where T: class, new() {
          /// <summary>
          /// T target
          /// </summary>
          /// <param name="db">Db ENtities from Database</param>
          public CustomRepository(DbContext db)
              : base(db) {
          }

          /// <summary>
          /// yan setting na T bilang parameter
          /// </summary>
          /// <param name="entity">T entity to be deleted and ma delete lang sa database kun wala syang IDelete Table </param>
          public override void Delete(T entity) {
               // Delete only changes tracked state; nothing reaches the database until SaveChanges
               // runs on the context.
               if(entity is IDelete) {
                    (entity as IDelete).IsDeleted = true;
               }
               else {
                    DbSet.Remove(entity); //yan para sa data na kung sa Enterprise na tools wala ang isdeleted
               }
          }

          /// <summary>
          /// yan na delete based sa parameter sa IQueryable
          /// </summary>
          /// <param name="predicate">Expression lambda para maging query</param>
          public override void Delete(Expression<Func<T, bool>> predicate) {
               // The filtered query runs while it is enumerated, so each match is flagged or
               // removed as it is read.
               IQueryable<T> list = Filter(predicate); //galing sa QUery
               foreach(var x in list) {
                    // Each row is checked on its own, so a mixed result handles flagged and plain
                    // rows differently.
                    if(x is IDelete) {
                         (x as IDelete).IsDeleted = true;
                    }
                    else {
                         DbSet.Remove(x); //yan para sa data na kung sa Enterprise na tools wala ang isdeleted
                    }
               }
          }

          /// <summary>
          /// restore method na kun hindi ma displayna sa query results ung na delete na row
          /// </summary>
          /// <param name="entity"></param>
          public override void Restore(T entity) {
               // Entities without IDelete are left untouched, since a physical removal cannot be
               // undone here.
               if(entity is IDelete) {
                    (entity as IDelete).IsDeleted = false;
               }
          }
     }
}

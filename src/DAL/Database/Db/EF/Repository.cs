/*
 * Gives EF6 access to one entity type through its DbSet. Reads query the DbSet directly, and the
 * key-based Find and the paged Filter take T's key property names from EF's metadata. Writes only
 * change the context's tracked state, so the caller decides when SaveChanges sends them.
 * Subclasses decide how Delete and Restore work. The repository owns its context: Dispose disposes
 * it, and any later call throws.
 */
using Infra.Tools.RepositoryPattern;
using Infra.Utils.ExpressionTree;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.Database.Db.EF {
     /// <summary>
     /// EF6 repository over one DbSet. Writes only change tracked state; nothing reaches the
     /// database until SaveChanges.
     /// </summary>
     public abstract class Repository<T> : IRepository<T> where T: class, new() {
          protected DbContext Context { get; private set; }
          protected DbSet<T> DbSet { get; private set; }

          protected Repository(DbContext db) {
               Context = db;
               DbSet = db.Set<T>();
          }

          /// <summary>
          /// The names of T's key properties, in EF's key order.
          /// </summary>
          private IEnumerable<string> KeyNames {
               get {
                    // Recomputed from the ObjectContext metadata on each access. For a composite
                    // key the names come in the order DbSet.Find expects its values.
                    return ((IObjectContextAdapter)Context).ObjectContext.CreateObjectSet<T>()
                         .EntitySet.ElementType.KeyMembers.Select(k => k.Name);
               }
          }

          /// <summary>
          /// Runs a COUNT query each time. It sees stored rows only, not entities that are added
          /// but not yet saved.
          /// </summary>
          public int Count { get { return DbSet.Count(); } }

          public IQueryable<T> All() {
               return DbSet;
          }

          public IEnumerable<T> Filter(T entity, IQueryManager querymanager) {
               // querymanager.Get turns the sample into the conditions that WhereAll applies. The
               // query tests show that properties left at their default values add no condition.
               return All().WhereAll(querymanager.Get(entity));
          }

          public IQueryable<T> Filter(Expression<Func<T, bool>> predicate) {
               return DbSet.Where(predicate);
          }

          public IQueryable<T> Filter(Expression<Func<T, bool>> filter, out int total, int index = 0, int size = 50) {
               IQueryable<T> query = DbSet.Where(filter);
               // The total counts every match, before the page is cut.
               total = query.Count();
               // EF6 pages only sorted input, so the rows are ordered by key.
               var parameter = Expression.Parameter(typeof(T), "a");
               var method = "OrderBy";
               foreach(var name in KeyNames) {
                    var key = Expression.Property(parameter, name);
                    // Builds Queryable.OrderBy(query, a => a.Key) and then ThenBy for each further
                    // key. The lambda is quoted because Queryable takes an expression, not a
                    // delegate. For a single key Id this gives Where(filter).OrderBy(a => a.Id).
                    query = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), method,
                         new[] { typeof(T), key.Type }, query.Expression, Expression.Quote(Expression.Lambda(key, parameter))));
                    method = "ThenBy";
               }
               // With index 1 and size 2 this skips 2 rows and takes up to 2. For 3 matches it
               // returns only the third.
               return query.Skip(index * size).Take(size);
          }

          public bool Contains(Expression<Func<T, bool>> predicate) {
               return DbSet.Any(predicate);
          }

          public T Find(T entity) {
               // Reads each key property of the sample by reflection, in key order. DbSet.Find
               // returns an entity the context already tracks without querying, so the same
               // instance comes back. Other properties of the sample are ignored.
               return DbSet.Find(KeyNames.Select(n => typeof(T).GetProperty(n).GetValue(entity)).ToArray());
          }

          public T Find(params object[] keys) {
               return DbSet.Find(keys);
          }

          public T Find(Expression<Func<T, bool>> predicate) {
               // Queries the database, so an entity that is inserted but not yet saved is not
               // found. Returns null when nothing matches.
               return DbSet.FirstOrDefault(predicate);
          }

          public T Insert(T entity) {
               // Marks the entity Added and returns the same instance. A database-generated Id is
               // filled in only by SaveChanges.
               return DbSet.Add(entity);
          }

          public abstract void Delete(T entity);
          public abstract void Delete(Expression<Func<T, bool>> predicate);
          public abstract void Restore(T entity);

          public void Update(T entity) {
               // Attaches an entity the context does not track, and marks every value as changed.
               Context.Entry(entity).State = EntityState.Modified;
          }

          public void Update(Expression<Func<T, bool>> predicate, Action<T> action) {
               // The matches are loaded first and the actions then change the tracked entities.
               // SaveChanges picks those changes up without any call to Update.
               foreach(var x in Filter(predicate).ToList()) {
                    action(x);
               }
          }

          public T InsertIfNotExist(T entity) {
               return Find(entity) ?? Insert(entity);
          }

          public T InsertIfNotExist(Expression<Func<T, bool>> predicate, T entity) {
               return Find(predicate) ?? Insert(entity);
          }

          /// <summary>
          /// When a match exists, the action changes it and the entity argument is dropped. When
          /// none exists, the entity is inserted and the action never runs.
          /// </summary>
          public T InsertOrUpdate(Expression<Func<T, bool>> predicate, T entity, Action<T> action) {
               var found = Find(predicate);
               if(found == null) {
                    return Insert(entity);
               }
               action(found);
               return found;
          }

          public void SaveChanges() {
               Context.SaveChanges();
          }

          public void Dispose() {
               // Later calls on this repository throw, because they need the disposed context.
               Context.Dispose();
          }
     }
}

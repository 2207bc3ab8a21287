/*
 * Implements IDelete, so the tests see deletes flag IsDeleted instead of removing the row.
 */
using Data.Entity.Basis;

namespace Data.Entity.Test {
     public class Person: IDelete {
          public int Id { get; set; }
          public string Name { get; set; }
          public bool IsDeleted { get; set; }
     }
}
